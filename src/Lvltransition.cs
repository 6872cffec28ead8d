/*
 * Pages through the level strip: the arrows change the static sceneCount, from 0 to 9, which
 * LvlMgmt reads for the unlock popup. Each change slides the strip 15.29 units per page and tries
 * to show an interstitial. Update hides the left arrow on the first page and the right arrow on
 * the last, and keeps the level names in step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Lvltransition : MonoBehaviour
{
    //scene management
    public static int sceneCount;
    private int maxScene;
    private float scenePos;
    private Vector2 endPos;
    private Vector3 RDefaultScale;
    private Vector3 LDefaultScale;

    //objects
    public GameObject left;
    public GameObject right;
    public GameObject slider;

    //AS
    public AudioClip AcPlyBtnSound;
    public AudioSource AsPlaySound;

    //Name
    public TextMesh LvlName;
    public TextMesh PopupLvlNm;

    void Start()
    {
        // CheckSound also requests a new banner and interstitial on each call, so every arrow
        // click and Escape reloads them.
        CheckSound();
        sceneCount = 0;
        maxScene = 9;
        RDefaultScale = right.transform.localScale;
        LDefaultScale = left.transform.localScale;
    }
	
	// Update is called once per frame
	void Update ()
    {
        //Exit
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PlaySound(CheckSound());
            SceneManager.LoadScene(0);
        }
        else if (sceneCount == maxScene)
        {
            // The scale saved in Start is put back before hiding, so an arrow hidden while
            // enlarged by OnMouseDown comes back at normal size.
            right.transform.localScale = RDefaultScale;
            right.SetActive(false);
            setLvlNameHeading();
        }
        else if(sceneCount == 0)
        {
            left.transform.localScale = LDefaultScale;
            left.SetActive(false);
            setLvlNameHeading();
        }
        else
        {
            right.SetActive(true);
            left.SetActive(true);
            setLvlNameHeading();
        }
	}

    private void OnMouseDown()
    {
        string ObjNm = gameObject.name;
        gameObject.transform.localScale += new Vector3(0.05f, 0.05f, 0.05f);
       
        switch(ObjNm)
        {
            case "RightArrow":
                // Staying within 0 to 9 relies on Update hiding the arrow at each end.
                sceneCount++;
                SceneTransection(sceneCount);
                break;
            case "LeftArrow":
                sceneCount--;
                SceneTransection(sceneCount);
                break;
        }
    }

    private void OnMouseUp()
    {
        gameObject.transform.localScale -= new Vector3(0.05f, 0.05f, 0.05f);
    }

    //Custom Method
    private void SceneTransection(int count)
    {
        PlaySound(CheckSound());
        scenePos = 15.29f;
        // Example: page 3 puts the strip at x = -45.87.
        scenePos *= sceneCount;
        endPos = new Vector2(-scenePos, 0);
        slider.transform.localPosition = new Vector2(-scenePos, 0);
        AdMgmt.Am.ShowIntrestialAd();
    }
    private void setLvlNameHeading()
    {
        // Indexes sceneCount into the ten names set by LockScript.Start.
        LvlName.text = LockScript.lvlnm[sceneCount];
        PopupLvlNm.text = ("Unlock Level : " + LockScript.lvlnm[sceneCount]);
    }
    private bool CheckSound()
    {
        AdMgmt.Am.RequestBanner();
        AdMgmt.Am.RequestIntrestial();
        int Sound = PlayerPrefs.GetInt("SoundStat");

        if(Sound == 1)
        {
            AudioListener.volume = 1f;
            return true;
        }
        else
        {
            AudioListener.volume = 0f;
            return false;
        }
    }

    private void PlaySound(bool isOn)
    {
        AsPlaySound.PlayOneShot(AcPlyBtnSound);
    }

    public void BackBtnPress()
    {
        SceneManager.LoadScene(0);
    }
}
