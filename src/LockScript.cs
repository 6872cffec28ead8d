using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Level lock state. unlockCost and lvlnm are indexed by level number 0 to 9 and are static so
/// LvlMgmt and Lvltransition can read them.
/// </summary>
public class LockScript : MonoBehaviour
{
    //Make Variable Public static
    public static LockScript ls;

    //Public Variable
    public GameObject[] locklvl;
    public Sprite[] sp;
    public GameObject LvlTex;

    //Num Of Scene Available
    public int maxLock;

    //For Scene Lock and Gem deduction
    public static int[] unlockCost;
    public static string[] lvlnm;

    private void Awake()
    {
        if (ls == null)
        {
            ls = this;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Level 0 is free. Both arrays share indices, so they must keep the same length.
        unlockCost = new []{0, 50,100, 200, 250, 350, 400, 500,700,900 };
        lvlnm = new[] {"Classic", "Morden","Jungle","Mine", "City", "Night", "Desert","Under Water","Sea", "Candy Land" };
        UnlockLvl();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape returns to the previous build index.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
        }
    }

    private void UnlockLvl()
    {
        // A "BG"+i value of 1 means unlocked and removes that lock object. The loop reaches
        // maxLock + 1, so locklvl needs maxLock + 2 entries.
        for (int i = 1; i <= maxLock + 1; i++)
        {
            if (PlayerPrefs.HasKey("BG" + i))
            {
                int Lock = PlayerPrefs.GetInt("BG" + i);
                if(Lock == 1)
                {
                    Destroy(locklvl[i]);
                    locklvl[i] = null;
                }
            }
        }
    }
}
