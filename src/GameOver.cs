/*
 * Shows the results screen after a level, reading the outcome that the gameplay scene stored in
 * PlayerPrefs ("GameOver", "Level", "Time", "Earning"). Start adds the level's earning to the
 * saved total, fills the text meshes, plays a sound, shows the panel for the outcome, may unlock
 * the next level, and logs the screen to analytics. Update raycasts from the mouse each frame and
 * sends a released click on a collider to buttonFunctions; the public methods serve the same
 * actions from UI buttons. Scene changes wait two seconds in a coroutine so the loading object
 * shows before "Level1" or "Main Menu" loads.
 */
using UnityEngine;
using System.Collections;

public class GameOver : MonoBehaviour
{

    public GameObject crash;
    public GameObject timeUp;
    public GameObject levelComplete;
    public GameObject buttons;
    public GameObject restartButton;
    public GameObject mainMenuButton;
    public GameObject nextButton;
    public GameObject loading;
    public GameObject earningTxt;
    public GameObject totalEarningTxt;
    public GameObject timeTxt;
    public GameObject levelTxt;
    public GameObject dialog;
    public GameObject dialogYesButton;
    public GameObject rateusnew;

    public AudioClip levelCompleteClip;
    public AudioClip gameOverClip;

    public GameObject faceBookButton;
    private AudioSource mAudioSource1;
    private AudioSource mAudioSource2;
    /// <summary>
    /// Saved total plus this run's earning, written back to "TotalEarning" in Start.
    /// </summary>
    public int totalEarning;

    private RaycastHit hit;

    private Ray myRay;

    public UnityEngine.UI.Text skippedLevelText;
    public GameObject levelSkippedDialog;
    public GameObject NextButtonSkip;
    public GameObject bgonoff;

    void Awake()
    {

    }

    void Start()
    {
        // The earning is added each time this scene starts; for example a saved total of 300 and
        // an earning of 150 give 450.
        totalEarning = PlayerPrefs.GetInt("TotalEarning") + PlayerPrefs.GetInt("Earning");
        PlayerPrefs.SetInt("TotalEarning", totalEarning);

        levelTxt.transform.GetComponent<TextMesh>().text = "" + PlayerPrefs.GetInt("Level");
        timeTxt.transform.GetComponent<TextMesh>().text = " " + PlayerPrefs.GetInt("Time") + " Sec";
        earningTxt.transform.GetComponent<TextMesh>().text = " $ " + PlayerPrefs.GetInt("Earning");


        // Exactly one of these four blocks runs, since "GameOver" holds a single string; any other
        // value shows no outcome panel.
        if (PlayerPrefs.GetString("GameOver") == "TimeUp")
        {
            mAudioSource1 = gameObject.AddComponent<AudioSource>();
            mAudioSource1.clip = gameOverClip;
            mAudioSource1.Play();
            timeUp.SetActive(true);
            GoogleAnalytics.instance.LogScreen("TimeUp = " + PlayerPrefs.GetInt("Level"));
        }

        if (PlayerPrefs.GetString("GameOver") == "Crash")
        {
            mAudioSource1 = gameObject.AddComponent<AudioSource>();
            mAudioSource1.clip = gameOverClip;
            mAudioSource1.Play();
            crash.SetActive(true);
            GoogleAnalytics.instance.LogScreen("Crash = " + PlayerPrefs.GetInt("Level"));
        }

        if (PlayerPrefs.GetString("GameOver") == "LevelComplete")
        {
            // Progress advances only when the finished level is the highest unlocked one: with
            // "UnlockedLevel" 5, finishing level 5 makes it 6, while replaying level 3 leaves it
            // at 5.
            if (PlayerPrefs.GetInt("UnlockedLevel") == PlayerPrefs.GetInt("Level"))
            {
                PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
            }

            mAudioSource2 = gameObject.AddComponent<AudioSource>();
            mAudioSource2.clip = levelCompleteClip;
            mAudioSource2.Play();
            // Every third level (3, 6, ... 18) offers the rating dialog while "RateUs" is 0, and
            // setting "RateUs" here offers it only once. The background is hidden until the dialog
            // is closed.
            if (PlayerPrefs.GetInt("Level") % 3 == 0 && PlayerPrefs.GetInt("RateUs") == 0)
            {
                bgonoff.SetActive(false);
                dialog.SetActive(true);
                PlayerPrefs.SetInt("RateUs", 1);
            }

            // Level 20 is treated as the last level, so it gets the completion panel without a
            // Next button.
            if (PlayerPrefs.GetInt("Level") < 20)
            {
                nextButton.SetActive(true);
                levelComplete.SetActive(true);
            }

            if (PlayerPrefs.GetInt("Level") == 20)
            {
                levelComplete.SetActive(true);
                nextButton.SetActive(false);
            }

            GoogleAnalytics.instance.LogScreen("LevelComplete = " + PlayerPrefs.GetInt("Level"));
        }

        if (PlayerPrefs.GetString("GameOver") == "LevelSkipped")
        {
            // A skip below level 20 unlocks the next level, like completion, only when the skipped
            // level is the highest unlocked one.
            if (PlayerPrefs.GetInt("Level") < 20)
            {
                buttons.SetActive(false);
                skippedLevelText.text = "You Have Skip Level No " + PlayerPrefs.GetInt("Level");
                if (PlayerPrefs.GetInt("UnlockedLevel") == PlayerPrefs.GetInt("Level"))
                {
                    PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
                }
                levelSkippedDialog.SetActive(true);
                NextButtonSkip.SetActive(true);
            }
            GoogleAnalytics.instance.LogScreen("LevelSkipped = " + PlayerPrefs.GetInt("Level"));
        }

    }


    void Update()
    {
        myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        // A release only counts when the ray from the pointer hits a collider at that moment; the
        // hit collider decides which button acts.
        if (Physics.Raycast(myRay, out hit))
        {
            if (Input.GetMouseButtonUp(0))
            {
                buttonFunctions(hit);
            }
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, Home, Escape or Menu reset the "unityad" flag to 0.
            if (Input.GetKey(KeyCode.Home) || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
            {
                PlayerPrefs.SetInt("unityad", 0);
                return;
            }
        }
    }

    /// <summary>
    /// Each check compares the hit object with one button, so one click fires at most the button it
    /// landed on.
    /// </summary>
    void buttonFunctions(RaycastHit mhit)
    {
        if (mhit.collider.gameObject == restartButton.gameObject)
        {
            loading.SetActive(true);
            // With "Purchasing" set to 1, the restart coroutine skips the ad load before reloading
            // the level.
            if (PlayerPrefs.GetInt("Purchasing") == 1)
            {
                StartCoroutine(waitforLevelLoad11());
            }
            else
            {
                StartCoroutine(waitforLevelLoad());
            }
        }

        if (mhit.collider.gameObject == mainMenuButton.gameObject)
        {
            loading.SetActive(true);
            Application.LoadLevel("Main Menu");
        }

        // The level check matches the one in NextFun, so no level past 20 is ever requested.
        if (mhit.collider.gameObject == nextButton.gameObject && PlayerPrefs.GetInt("Level") < 20)
        {
            loading.SetActive(true);
            if (PlayerPrefs.GetInt("Purchasing") == 1)
            {
                StartCoroutine(waitforNextLevel11());
            }
            else
            {
                StartCoroutine(waitforNextLevel());
            }
        }


        if (mhit.collider.gameObject == dialogYesButton.gameObject)
        {
            // Slides the rating dialog to y = -5 over one second instead of disabling it.
            iTween.MoveTo(dialog, iTween.Hash("y", -5f, "easeType", iTween.EaseType.easeInBack, "loopType", iTween.LoopType.none, "time", 1f));
        }

        if (mhit.collider.gameObject == faceBookButton.gameObject)
        {
            Application.OpenURL("https://www.facebook.com/examplestudiogames");
            // Opening the social page also counts as answered, so the rating dialog is not offered
            // again.
            PlayerPrefs.SetInt("RateUs", 1);
            iTween.MoveTo(dialog, iTween.Hash("y", -5f, "easeType", iTween.EaseType.easeInBack, "loopType", iTween.LoopType.none, "time", 1f));
        }
    }

    /// <summary>
    /// The rating flow has two stages: the first dialog either closes (later) or opens rateusnew
    /// (now), and rateusnew closes on yes or no. Every exit turns the background back on.
    /// </summary>
    public void Rateusyes()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        // A yes stores "RateUs" = 1 so the every-third-level prompt in Start stays off.
        PlayerPrefs.SetInt("RateUs", 1);
        rateusnew.SetActive(false);
        bgonoff.SetActive(true);
    }
    public void rateusno()
    {
        rateusnew.SetActive(false);
        bgonoff.SetActive(true);
    }
    public void rateuslater()
    {
        dialog.SetActive(false);
        bgonoff.SetActive(true);
    }
    public void rateusnow()
    {
        dialog.SetActive(false);
        rateusnew.SetActive(true);
    }
    /// <summary>
    /// The two-second wait gives the loading object time to show. The same "Level1" scene serves
    /// every level; it reads the number from "Level".
    /// </summary>
    IEnumerator waitforLevelLoad()
    {
        yield return new WaitForSeconds(2);
        AdsHandler.Instance.LoadAd();
        Application.LoadLevel("Level1");
        StopCoroutine(waitforLevelLoad());
    }
    IEnumerator waitforLevelLoad11()
    {
        yield return new WaitForSeconds(2);
        Application.LoadLevel("Level1");
        StopCoroutine(waitforLevelLoad());
    }
    IEnumerator waitforNextLevel()
    {
        yield return new WaitForSeconds(2);
        // "Level" is raised before the scene loads so the gameplay scene's Start sets up the next
        // level.
        PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
        AdsHandler.Instance.LoadAd();
        Application.LoadLevel("Level1");
        StopCoroutine(waitforNextLevel());
    }
    IEnumerator waitforNextLevel11()
    {
        yield return new WaitForSeconds(2);
        AdsHandler.Instance.LoadAd();
        PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
        Application.LoadLevel("Level1");
        StopCoroutine(waitforNextLevel11());
    }
    /// <summary>
    /// UI button versions of the main menu and next actions handled by raycast in buttonFunctions.
    /// </summary>
    public void MainMenuFun()
    {
        loading.SetActive(true);
        Application.LoadLevel("Main Menu");
    }
    public void NextFun()
    {
        if (PlayerPrefs.GetInt("Level") < 20)
        {
            loading.SetActive(true);
            if (PlayerPrefs.GetInt("Purchasing") == 1)
            {
                StartCoroutine(waitforNextLevel11());
            }
            else
            {
                StartCoroutine(waitforNextLevel());
            }
        }
    }
}
