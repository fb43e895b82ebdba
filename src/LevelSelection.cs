/*
 * Drives the level select screen. On enable it reads "UnlockedLevel", seeding it to 1 on first
 * use, and makes the first that many level buttons' first child image transparent; Start shows
 * each level's saved stars. A level chosen by raycast click or by LoadLevel is written to "Level"
 * and the gameplay scene "Level1" loads only if that level is unlocked, otherwise the lock dialog
 * opens. Back and Escape switch the panels to vehicle selection, and unlocklevelbutton raises the
 * unlocked count by one.
 */
using UnityEngine;
using System.Collections;

public class LevelSelection : MonoBehaviour
{
    public GameObject[] Levels;
    public UnityEngine.UI.Button[] levelButton;
    public GameObject backButton;
    public GameObject loading;
    public UnityEngine.UI.ScrollRect scroll;
    public int pageNo;
    public int levelNum = 1;
    private RaycastHit hit;
    private Ray myRay;
    private int unlockLevelNum;
    public GameObject lockDialog;
    public GameObject lockDialogOkButton;
    public GameObject levelSelectionPanel;
    public GameObject vehicleSelectionPanel;
    public GameObject mainMenuScript;
    public GameObject levelSelectionScript;
    public GameObject vehicleSelectionScript;
    public GameObject banner;
    public GameObject[] VehicleList;
    public UnityEngine.UI.Text totalEarningTxt;
    public GameObject player;
    public string levelstarpref;

    public GameObject[] stars;

    void Start()
    {
        levelstars();
    }

    public void levelstars()
    {
        // The loop assumes levelButton has at least 20 entries.
        for (int k = 0; k < 20; k++)
        {
            // Each level's stars are stored under the level number as a key, as "<level> <stars>";
            // "3 2" shows the first two star children of button 3.
            string localstarpref = PlayerPrefs.GetString((k + 1).ToString());

            string[] words = localstarpref.Split(' ');

            // An empty string means no record, so the level keeps its star children as they are.
            if (localstarpref == "")
                continue;

            for (int i = 0; i < int.Parse(words[1]); i++)
            {
                levelButton[k].transform.GetChild(1).GetChild(i).gameObject.SetActive(true);
            }


        }
    }

    void OnEnable()
    {
        totalEarningTxt.text = " $ " + PlayerPrefs.GetInt("TotalEarning") + "";

        if (PlayerPrefs.GetInt("UnlockedLevel") == 0)
        {
            PlayerPrefs.SetInt("UnlockedLevel", 1);
            // Level 1 starts with a record of zero stars.
            PlayerPrefs.SetString("1", "1 0");
            unlockLevelNum = PlayerPrefs.GetInt("UnlockedLevel");
        }
        else
        {
            unlockLevelNum = PlayerPrefs.GetInt("UnlockedLevel");
        }

        // The page and selected level are reset each time the panel opens.
        pageNo = 1;
        levelNum = 1;

        unlockLevels(unlockLevelNum);
        setLevelDefault();
    }

    void Update()
    {
        totalEarningTxt.text = " $ " + PlayerPrefs.GetInt("TotalEarning") + "";

        // Escape returns to vehicle selection on any frame it is held.
        if (Input.GetKey(KeyCode.Escape))
        {
            vehicleSelectionScript.SetActive(true);
            levelSelectionScript.SetActive(false);
            vehicleSelectionPanel.SetActive(true);
            levelSelectionPanel.SetActive(false);
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKey(KeyCode.Home) || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
            {
                PlayerPrefs.SetInt("unityad", 0);
                return;
            }
        }


        myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(myRay, out hit))
        {
            if (Input.GetMouseButtonUp(0))
            {
                buttonUpFunction(hit);
            }
        }
    }

    void buttonUpFunction(RaycastHit mhit)
    {
        for (int i = 0; i < levelButton.Length; i++)
        {
            // Button index i stands for level i + 1. setLevelDefault writes 1 first, then the
            // chosen level overwrites it.
            if (mhit.collider.gameObject == levelButton[i].gameObject)
            {
                setLevelDefault();
                levelNum = i + 1;
                PlayerPrefs.SetInt("Level", levelNum);
                nextButtonFunction();
            }
        }

        if (mhit.collider.gameObject == lockDialogOkButton.gameObject)
        {
            lockDialog.SetActive(false);
        }
    }

    public void nextButtonFunction()
    {
        banner.SetActive(false);
        // A level loads only if its number is no higher than the unlocked count: with 4 unlocked,
        // level 5 opens the lock dialog.
        if (unlockLevelNum >= levelNum)
        {
            loading.SetActive(true);
            Application.LoadLevel("Level1");
        }
        else
        {
            lockDialog.SetActive(true);
        }
    }

    void unlockLevels(int num)
    {
        // The bound on the array length keeps a count larger than the button list in range.
        for (int i = 0; i < num && i < levelButton.Length; i++)
        {
            // Alpha 0 makes the first child image of each unlocked button fully transparent.
            levelButton[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color32(255, 255, 255, 0);
        }
    }

    void setLevelDefault()
    {
        PlayerPrefs.SetInt("Level", 1);
    }

    public void LoadLevel(string levelName)
    {
        setLevelDefault();
        string levelDigits;

        // The level number comes from the last one or two characters of the name: "Level12" (7
        // characters) gives 12 and "Level5" (6 characters) gives 5. int.Parse throws if those
        // characters are not digits.
        if (levelName.Length > 6)
        {
            levelDigits = "" + levelName[levelName.Length - 2] + levelName[levelName.Length - 1];
        }
        else
        {
            levelDigits = "" + levelName[levelName.Length - 1];
        }

        levelNum = int.Parse(levelDigits);

        PlayerPrefs.SetInt("Level", levelNum);

        if (unlockLevelNum >= levelNum)
        {
            lockDialog.SetActive(false);
        }
        else
        {
            // nextButtonFunction makes the same check right after, so this only sets the dialog
            // state first.
            lockDialog.SetActive(true);
        }
        nextButtonFunction();
    }


    public void OkButtonClick()
    {
        lockDialog.SetActive(false);
    }

    public void MoreAppsButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio&hl=en");
    }

    public void BackButton()
    {

        loading.SetActive(true);
        VehicleList[0].SetActive(true);
        banner.SetActive(false);
        // Started by name; after one second it switches to the vehicle selection panels and hides
        // the loading object.
        StartCoroutine("WaitforBack");

    }

    IEnumerator WaitforBack()
    {
        yield return new WaitForSeconds(1);
        mainMenuScript.SetActive(false);
        vehicleSelectionScript.SetActive(true);
        player.SetActive(true);
        levelSelectionScript.SetActive(false);
        vehicleSelectionPanel.SetActive(true);
        levelSelectionPanel.SetActive(false);
        loading.SetActive(false);
        StopCoroutine(WaitforBack());
    }

    public void unlocklevelbutton()
    {
        if (PlayerPrefs.GetInt("Purchasing") == 1)
        {
            // Both branches add one unlocked level and refresh the buttons; without "Purchasing"
            // the rewarded ad is also shown, after the new count is stored.
            PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
            PlayerPrefs.SetInt("unlockleveladd", 1);
            unlockLevelNum = PlayerPrefs.GetInt("UnlockedLevel");
            unlockLevels(unlockLevelNum);
        }
        else
        {
            PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
            AdsHandler.Instance.ShowRewardedAd();
            PlayerPrefs.SetInt("unlockleveladd", 1);
            unlockLevelNum = PlayerPrefs.GetInt("UnlockedLevel");
            unlockLevels(unlockLevelNum);
        }
    }

}
