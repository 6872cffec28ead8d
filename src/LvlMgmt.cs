/*
 * Level-select buttons share this script and act by their GameObject name. BG0 to BG9 set static
 * indices for the bird sprite, background and ground, then load scene 2. Lock opens a popup for
 * the page shown by Lvltransition.sceneCount and compares the stored gem total with
 * LockScript.unlockCost; Yes subtracts the cost, marks the level's BG key as 1 and removes its
 * lock overlay. Gems live under the Dimond key, and unlocks under BG1 to BG9.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LvlMgmt : MonoBehaviour {
    public static LvlMgmt lm; 

    //Make Variable Public Static
    public static int spriteCount;
    public static int bgCount;
    public static int grndCount;

    //Popup 
    public TextMesh uLockCostTxt;
    public Text AvlD;
    public GameObject UnlockBlank;
    public GameObject yesBtn;
    public GameObject noBtn;
    public GameObject canBtn;

    //For Managing Gem
    private static int chLvl;
    private static Dictionary<string, int> ev;
    private int maxScene;

    //AS
    public AudioSource BtnSound;
    public AudioClip PlayBtnSound;

    private void Awake()
    {
        if(lm == null)
        {
            lm = this;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Levels BG1 to BG9 have lock keys; BG0 has none.
        maxScene = 9;
        CheckUnlock();
        AvlD.text =("" + GetStoredDimond());
    }

    private void OnMouseDown()
    {
        int Lock = 0;
        string Objnm = gameObject.name;
        PlaySound();

        switch (Objnm)
        {
            case "BG0":
                bgCount = 0; spriteCount = 0; grndCount = 0;
                SceneManager.LoadScene(2);
                break;
            case "BG1":
                bgCount = 0; spriteCount = 1; grndCount = 0;
                SceneManager.LoadScene(2);
                break;
            case "BG2":
                // From here the background index lags the sprite by one, and from BG3 the ground
                // lags by two: BG3 uses bird 3, background 2, ground 1.
                spriteCount = 2; bgCount = 1; grndCount = 0;
                SceneManager.LoadScene(2);
                break;
            case "BG3":
                spriteCount = 3; bgCount = 2; grndCount = 1;
                SceneManager.LoadScene(2);
                break;
            case "BG4":
                spriteCount = 4; bgCount = 3; grndCount = 2;
                SceneManager.LoadScene(2);
                break;
            case "BG5":
                spriteCount = 5; bgCount = 4; grndCount = 3;
                SceneManager.LoadScene(2);
                break;
            case "BG6":
                spriteCount = 6; bgCount = 5; grndCount = 4;
                SceneManager.LoadScene(2);
                break;
            case "BG7":
                spriteCount = 7; bgCount = 6; grndCount = 5;
                SceneManager.LoadScene(2);
                break;
            case "BG8":
                spriteCount = 8; bgCount = 7; grndCount = 6;
                SceneManager.LoadScene(2);
                break;
            case "BG9":
                spriteCount = 9; bgCount = 8; grndCount = 7;
                SceneManager.LoadScene(2);
                break;
            case "Lock":
                UnlockBlank.SetActive(true);
                int lvlno = Lvltransition.sceneCount;
                // The popup picture comes from LockScript.sp at the same index as the level.
                LockScript.ls.LvlTex.GetComponent<SpriteRenderer>().sprite = LockScript.ls.sp[lvlno];
                chLvl = lvlno;
                Lock = LockLvl(lvlno);
                // Example: page 3 costs 200; with 150 gems the test fails, the text reads You Need
                // : 50 Gems ! and only Cancel is shown.
                if (IsOpenLvl("BG" + lvlno, Lock, LockScript.unlockCost[lvlno]))
                {
                    uLockCostTxt.text = ("Unlock Cost : " + LockScript.unlockCost[lvlno]);
                    EnableYesNo();
                }
                else
                {
                    int TempD = (LockScript.unlockCost[lvlno] - GetStoredDimond());
                    uLockCostTxt.text = ("You Need : " + TempD + " Gems !");
                    EnableRewCan();
                }
                break;
            case "No":
                // No and Cancel only close the popup; nothing is spent.
                PlayerPrefs.Save();
                UnlockBlank.SetActive(false);
                break;
            case "Yes":
                string LvlNm = "BG" + chLvl;
                OpenLvl(LvlNm, chLvl,GetStoredDimond(),LockScript.unlockCost[chLvl]);
                AvlD.text = ("" + GetStoredDimond());
                PlayerPrefs.Save();
                UnlockBlank.SetActive(false);
                break;
            case "Cancel":
                PlayerPrefs.Save();
                UnlockBlank.SetActive(false);
                break;
            default:

                break;
        }
    }

    //Custom Method
    private int GetStoredDimond()
    {
        int dim;
        // A missing key counts as zero gems.
        if (PlayerPrefs.HasKey("Dimond"))
        {
            dim = PlayerPrefs.GetInt("Dimond");
        }
        else
        {
            dim = 0;
        }

        return dim;
    }
    private int LockLvl(int lvlno)
    {
        // Indexed by level number, so slot 0 stays 0; it also creates a 0 entry for each level
        // without a key.
        int[] lvllock = new int[maxScene + 1];
        for (int i = 1; i <= maxScene; i++)
        {
            if (PlayerPrefs.HasKey("BG" + i))
            {
                lvllock[i] = PlayerPrefs.GetInt("BG" + i);
            }
            else
            {
                PlayerPrefs.SetInt("BG" + i, 0);
            }
        }
        return lvllock[lvlno];
    }
    private bool IsOpenLvl(string lvlnm, int isLock, int dimond)
    {
        bool isAvl;
        int templock = 0;
        int storedDim = GetStoredDimond();

        if (PlayerPrefs.HasKey(lvlnm))
        {
            templock = PlayerPrefs.GetInt(lvlnm);
        }

        // A level is offered only while its key is 0 or missing and the gem total covers the cost.
        if (templock == 0)
        {
            if (storedDim >= dimond)
            {
                isAvl = true;
            }
            else
            {
                isAvl = false;
            }
           
        }
        else
        {
            isAvl = false;
        }

        return isAvl;
    }
    private void CheckUnlock()
    {
        // Runs at start so every level from 1 to 9 has a BG key, created as 0 when absent.
        int[] lvllock = new int[maxScene + 1];
        for (int i = 1; i <= maxScene; i++)
        {
            if (PlayerPrefs.HasKey("BG" + i))
            {
                lvllock[i] = PlayerPrefs.GetInt("BG" + i);
            }
            else
            {
                PlayerPrefs.SetInt("BG" + i, 0);
            }
        }

    }
    private void EnableYesNo()
    {
        yesBtn.SetActive(true);
        noBtn.SetActive(true);
        canBtn.SetActive(false);
    }
    private void EnableRewCan()
    {
        yesBtn.SetActive(false);
        noBtn.SetActive(false);
        canBtn.SetActive(true);
    }
    private void OpenLvl(string LvlNm,int lvl,int TotD,int ReqD)
    {
        // Example: 260 gems and a cost of 200 leave 60; the lock overlay is found by chLvl, which
        // equals lvl here.
        TotD = TotD - ReqD;

        PlayerPrefs.SetInt("Dimond", TotD); //Store Current Dimond
        // Marking the key 1 also lets LockScript remove the overlay on later visits.
        PlayerPrefs.SetInt(LvlNm, 1);
        Destroy(LockScript.ls.locklvl[chLvl]);
    }

    private void PlaySound()
    {
        BtnSound.PlayOneShot(PlayBtnSound);
    }
}
