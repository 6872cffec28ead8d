/*
 * Runs the play scene: it counts flight time as distance, scores pipes and gems, keeps the high
 * score and gem total in PlayerPrefs, and plays sounds through one AudioSource. Other scripts
 * reach it through the static gcs and call setScore, setDimond and BirdDied. After BirdDied sets
 * isGameOver, Update schedules a screenshot at half a second and shows it with the game-over panel
 * at one second, and Escape returns to scene 1. Start requests ads, hides the game-over panel and
 * applies the stored sound setting.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GCScript : MonoBehaviour {

    //Main Objects
    public static GCScript gcs;
    public GameObject gameOvertxt;
    public float scrollspeed = -1.5f;
    public GameObject Bg;
    public GameObject Btn;
    public GameObject Gamenm;
    public RawImage raw;

    //Sound
    public AudioSource As;
    /// <summary>
    /// By the calls here: 0 score, 1 gem, 2 flap, 3 game over.
    /// </summary>
    public AudioClip[] sounds;

    public bool isGameOver;

    //texts for score and dimond count
    public Text scoretxt;
    public Text disText;
    public Text dimText;
    public Text HighScoreTxt;
    public Text newRecTxt;

    //hold value for score dim count and highscore count
    private int score;
    private int highScore;
    private int dimCount;

    //For calculating and managing distance
    private float endTime;
    private float newRecStartTime;
    private float distance;

    //screenshot objects
    public Camera cam; 
    Texture2D screen;
    private bool isRender = false;

    //share screen shot path
    private string path = string.Empty;

    //for highscore
    private bool isHighScore = false;

    private RawImage child;
    private bool isGameOverSound = false;
    private void Awake()
    {
        // A second controller destroys its own GameObject, leaving the first as gcs.
        if (gcs == null)
        {
            gcs = this;
        }
        else if (gcs != null)
        {
            Destroy(gameObject);
        }
    }
    
    // Use this for initialization
    void Start ()
    {
        isHighScore = false;

        endTime = 0;

        checkPlayerPrefs();
        DisableObj();
        checkIsSoundPlay();
    }

    // Update is called once per frame
    void Update ()
    {
        if (isGameOver && Input.GetKeyDown(KeyCode.Escape))
        {
            // Cancels pending Capture and CaputureScreen calls before leaving the scene.
            CancelInvoke();
            SceneManager.LoadScene(1);
        }
        // isRender keeps the two delayed calls from being scheduled again on later frames.
        if (isGameOver && isRender==false)
        {
            Gamenm.SetActive(true);
            newRecTxt.gameObject.SetActive(false);
            Invoke("Capture", .5f);
            Invoke("CaputureScreen", 1f);
            isRender = true;
        }
        else if (!isGameOver && BirdController.isFly)
        {
            endTime += Time.deltaTime;
            // Rounds to hundredths, e.g. 3.14159 becomes Round(314.159) / 100 = 3.14.
            distance = (Mathf.Round(endTime * 100)) / 100;
            disText.text = " " + distance;

            //New Record
            if (isHighScore)
            {
                newRecStartTime += Time.deltaTime;

                // The record text shows until newRecStartTime passes half a second, then it is
                // hidden and isHighScore is cleared.
                if (newRecStartTime > .5f)
                {
                    newRecTxt.gameObject.SetActive(false);
                    isHighScore = false;
                }
                else
                {
                    newRecTxt.gameObject.SetActive(true);
                }
            }

        }
    }

    //For Managing Game Score
    public void setScore()
    {
        // Pipes passed after BirdDied add nothing.
        if (isGameOver)
        {
            return;
        }

        score++;
        As.PlayOneShot(sounds[0]);
        
        if (score > highScore)
        {
            highScore = score;
            isHighScore = true;
            HighScoreTxt.text = "HighScore : " + highScore;

            // Saved right away, so the record survives the app closing before the run ends.
            PlayerPrefs.SetInt("HighScore", highScore);
            PlayerPrefs.Save();
        }
        
        scoretxt.text = ("Score : " + score);
    }

    //For Managing Gem
    public void setDimond()
    {
        if (isGameOver)
        {
            return;
        }
        As.PlayOneShot(sounds[1]);

        dimCount++;
        dimText.text = (dimCount + "");
        // Written but not saved here; a later PlayerPrefs.Save, such as the one in setScore,
        // persists it.
        PlayerPrefs.SetInt("Dimond", dimCount);
    }

    //For Genreate Gameover Comment
    public void BirdDied()
    {
        isGameOver = true;

        // Collisions can follow one another, so the flag plays the game-over sound once per run;
        // DisableObj resets it.
        if(isGameOverSound == false)
        {
            As.PlayOneShot(sounds[3]);
            isGameOverSound = true;
        }
    }

    public void TapToContinue()
    {
        AdMgmt.Am.ShowIntrestialAd();
        SceneManager.LoadScene(1);
    }

    //Custome Methods 
    private void checkPlayerPrefs()
    {
        raw.gameObject.SetActive(false);
        if (PlayerPrefs.HasKey("HighScore"))
        {
            // The keys are missing on the first run, so the fields keep 0 and the texts keep their
            // scene values.
            highScore = PlayerPrefs.GetInt("HighScore");
            HighScoreTxt.text = "High Score : " + highScore;
        }

        if (PlayerPrefs.HasKey("Dimond"))
        {
            dimCount = PlayerPrefs.GetInt("Dimond");
            dimText.text = dimCount + "";
        }
    }
    private void Capture()
    {
        ScreenCapture.CaptureScreenshot("Screenshot.png");
    }
    private void DisableObj()
    {
       AdMgmt.Am.RequestBanner();
       AdMgmt.Am.RequestIntrestial();
        isGameOverSound = false;
        Bg.SetActive(false);
        Btn.SetActive(false);
    }
    private void EnableObj()
    {
        Bg.SetActive(true);
        Btn.SetActive(true);
        gameOvertxt.SetActive(true);
    }
    private void CaputureScreen()
    {
        EnableObj();
        // LoadImage resizes the texture to the loaded image, so the 256 by 128 size is replaced.
        Texture2D screen = new Texture2D(256, 128);
        // Reads the file Capture asked for half a second earlier; this path is also what
        // ShareImage sends.
        path = Application.persistentDataPath + "/Screenshot.png";
        byte[] bytes = File.ReadAllBytes(path);
        screen.LoadImage(bytes);
        child = raw.gameObject.transform.GetChild(0).GetComponent<RawImage>();

        child.texture = screen;
        raw.gameObject.SetActive(true);
    }

    public void ShareImage()
    {
        // Uses Android Java classes, so it is skipped in the editor; path is empty until
        // CaputureScreen has run.
        if (!Application.isEditor)
        {
            //create instance of the Intent class
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

            //create instance of the Intent
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

            //set the action to send
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            //Uri class
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

            //uri object to the image stored in phone, with its file scheme
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);

            //put image
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            //set type
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            //Instanstiate the class Unity palyer
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            //static reference to the currentActivity 
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            //call the activity on our currentActivity object
            currentActivity.Call("startActivity", intentObject);
        }
    }

    private void checkIsSoundPlay()
    {
        // GetInt returns 0 for a missing key, so sound stays muted until SoundStat is set to 1.
        int Sound = PlayerPrefs.GetInt("SoundStat");

        if (Sound == 1)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0f;
        }
    }
}
