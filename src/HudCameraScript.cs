/*
 * Runs one level inside the shared gameplay scene, set up from PlayerPrefs values chosen
 * elsewhere. Start picks the vehicle from "Vehicle", places it at the spawn point for "Level", and
 * shows only that level's parking point and animal, then loads the time and lives for the level.
 * Each frame gameCalculation counts the time down and ends the level as complete, time up or crash
 * by writing the outcome to PlayerPrefs and loading "Game Over". The isPause flag stops the
 * countdown, and the pause menu also sets Time.timeScale to 0, so menu, restart and resume put it
 * back to 1. Camera distance, skip, help and dialog methods are driven by UI buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HudCameraScript : MonoBehaviour
{
    static int pauseButtonClick = 0;
    public Camera HudCamera;
    public UnityEngine.UI.Image levelStrip;
    public Sprite[] levelStrips;
    public GameObject objectiveDialog;
    public GameObject pauseMenu;

    public GameObject Vehicle;
    public GameObject OutSideCamera;
    public GameObject[] InSideCameras;
    public GameObject steering;

    [HideInInspector]
    public GameObject CameraTarget;

    [HideInInspector]
    public bool isPause;
    [HideInInspector]
    public bool gameOver;
    [HideInInspector]
    public int cameraPosition = 1;
    [HideInInspector]
    public bool startPosition;
    [HideInInspector]
    public bool endPosition;
    [HideInInspector]
    public float mytime;
    [HideInInspector]
    public float timeBarValue;
    [HideInInspector]
    public float totalTime;
    [HideInInspector]
    public int lifes;
    [HideInInspector]
    public int earning;
    [HideInInspector]
    public DriveScript driveScript;

    public GameObject vehicleControls;

    private RaycastHit hit;
    private Ray myRay;
    private Ray ray;
    public Touch touch;

    private bool consumeLifeFlag;

    public GameObject touchRaceScriptHolder;

    public UnityEngine.UI.Text timeRemaning;
    public UnityEngine.UI.Text lifesRemaining;

    public GameObject ObjectiveDialog;
    public UnityEngine.UI.Text objectiveText;

    public AudioClip click;

    public GameObject ExcavatorhelpScreenPanel;
    private bool isLevelSeven;

    public GameObject skipBtn;
    public GameObject SkipLevelDialog;

    public GameObject Loading;
    public GameObject parkingPoint;
    private List<GameObject> parkingPoints = new List<GameObject>();

    public GameObject loaderspawnobj;
    public List<GameObject> Loaderspawnpoints = new List<GameObject>();

    public List<GameObject> Animal = new List<GameObject>();

    public GameObject Loader;
    public GameObject[] LoaderList;
    public GameObject help;
    public GameObject helpdumptruck;
    public int levelpref;
    public SmoothFollowCSharp smoothFollowScript;
    public GameObject Animalobj;

    void Awake()
    {
        // "Sound" 0 means sound on and 1 means muted; any other value leaves the volume unchanged.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            AudioListener.volume = 1;
        }
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            AudioListener.volume = 0;
        }
    }

    void Start()
    {
        levelpref = PlayerPrefs.GetInt("Level");

        if (PlayerPrefs.GetInt("Level") == 1)
        {
            help.SetActive(true);
            // Called by name after three seconds to hide the first-level help.
            Invoke("helpfn", 3f);
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (PlayerPrefs.GetInt("Level") < 20)
        {
            skipBtn.SetActive(true);
        }
        else
        {
            skipBtn.SetActive(false);
        }


        // "Vehicle" is 1-based: a value of 1 picks LoaderList[0], so it must lie between 1 and the
        // list length.
        Loader = LoaderList[PlayerPrefs.GetInt("Vehicle") - 1];
        Loader.SetActive(true);
        driveScript = Loader.GetComponent<DriveScript>();

        Animalobj = GameObject.FindGameObjectWithTag("animal");

        // Each child of the object tagged "animal" belongs to one level; all are hidden first so
        // only the current level's animal appears below.
        for (int i = 0; i < Animalobj.transform.childCount; i++)
        {
            Animal.Add(Animalobj.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < Animal.Count; i++)
        {
            Animal[i].SetActive(false);
        }

        for (int i = 0; i < loaderspawnobj.transform.childCount; i++)
        {
            Loaderspawnpoints.Add(loaderspawnobj.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < parkingPoint.transform.childCount; i++)
        {
            parkingPoints.Add(parkingPoint.transform.GetChild(i).gameObject);
        }

        int levelnum = PlayerPrefs.GetInt("Level");
        // Spawn points, parking points and animals are all indexed by Level - 1, so each parent
        // needs at least as many children as the level number.
        Loader.transform.position = Loaderspawnpoints[levelnum - 1].transform.position;
        Loader.transform.rotation = Loaderspawnpoints[levelnum - 1].transform.rotation;

        for (int i = 0; i < parkingPoints.Count; i++)
        {
            parkingPoints[i].SetActive(false);
        }
        parkingPoints[levelnum - 1].SetActive(true);

        Animal[PlayerPrefs.GetInt("Level") - 1].SetActive(true);

        // Must run before totalTime is copied, or the time fraction would be computed against 0.
        setLevelValues();

        totalTime = mytime;
        timeBarValue = 1f;
        consumeLifeFlag = true;

        // The cast drops the fraction, so 199.7 seconds shows as 199.
        timeRemaning.text = " " + (int)mytime + " Sec";

        levelStrip.sprite = levelStrips[PlayerPrefs.GetInt("Level") - 1];

        if (PlayerPrefs.GetInt("Level") != 7)
        {
            levelStrip.GetComponent<Animation>().Play("Level Strip");
        }

        if (PlayerPrefs.GetInt("Level") == 7)
        {
            isLevelSeven = true;
        }

        smoothFollowScript = (SmoothFollowCSharp)OutSideCamera.GetComponent("SmoothFollowCSharp");

        if (PlayerPrefs.GetInt("Control") == 0)
        {
            // "Control" 0 steers without the accelerometer and 1 steers with it.
            RCC_Settings.instance.useAccelerometerForSteering = false;
        }

        if (PlayerPrefs.GetInt("Control") == 1)
        {
            RCC_Settings.instance.useAccelerometerForSteering = true;
        }
    }

    public void helpfn()
    {
        help.SetActive(false);
    }

    public void skipLevelButtonClick()
    {
        // Only the countdown stops here; timeScale stays at 1 while the skip dialog is open.
        isPause = true;
        SkipLevelDialog.SetActive(true);
    }

    public void switchCameraFunction()
    {
        CameraTarget = GameObject.FindWithTag("MainCamera"); //camera
        // Each call applies one preset and moves to the next step, for example step 1 sets
        // distance 30 and height 7 and moves to 2. Step 6 applies the same preset as step 1 and
        // wraps back to 1.
        switch (cameraPosition)
        {
            case 1:
                {
                    smoothFollowScript.distance = 30;
                    smoothFollowScript.height = 7f;
                    cameraPosition++;
                    break;
                }
            case 4:
                {
                    smoothFollowScript.distance = 22f;
                    smoothFollowScript.height = 15f;
                    cameraPosition++;
                    break;
                }

            case 2:
                {
                    smoothFollowScript.distance = 23f;
                    smoothFollowScript.height = 10f;
                    cameraPosition++;
                    break;
                }
            case 3:
                {
                    smoothFollowScript.distance = 27f;
                    smoothFollowScript.height = 8f;

                    cameraPosition++;
                    break;
                }

            case 5:
                {
                    smoothFollowScript.distance = 35f;
                    smoothFollowScript.height = 8.5f;
                    cameraPosition++;

                    break;
                }

            case 6:
                {
                    smoothFollowScript.distance = 30f;
                    smoothFollowScript.height = 7f;
                    cameraPosition = 1;

                    break;
                }
        }
    }

    /// <summary>
    /// Both branches end the level as skipped, with no earning and no time. The non-purchasing one
    /// requests a rewarded ad, then loads the results scene straight after the call.
    /// </summary>
    public void skipLevelyesButton()
    {
        PlayerPrefs.SetInt("Earning", 0);
        PlayerPrefs.SetInt("Time", 0);
        if (PlayerPrefs.GetInt("Purchasing") == 1)
        {
            PlayerPrefs.SetString("GameOver", "LevelSkipped");
            Application.LoadLevel("Game Over");
        }
        else
        {
            AdsHandler.Instance.ShowRewardedAd();

            PlayerPrefs.SetString("GameOver", "LevelSkipped");
            Application.LoadLevel("Game Over");
        }
    }
    public void skipLevelNoButton()
    {
        SkipLevelDialog.SetActive(false);
        // Resuming also resets timeScale to 1.
        resumeFunction();
    }

    void Update()
    {

        // The countdown runs before the labels update, so the text always shows this frame's
        // values.
        gameCalculation();
        timeRemaning.text = " " + (int)mytime + " Sec";
        lifesRemaining.text = " x " + lifes;
    }

    public void excavatorHelp()
    {
        ExcavatorhelpScreenPanel.SetActive(true);
    }
    public void helpdumpfn()
    {
        helpdumptruck.SetActive(false);
    }
    public void excavatorHelpOkayButton()
    {
        ExcavatorhelpScreenPanel.SetActive(false);
    }
    public void PauseButton()
    {

        pauseFunction();
    }
    public void gameCalculation()
    {
        if (!isPause)
        {
            // While paused the countdown freezes; under the pause menu deltaTime is 0 as well
            // because timeScale is 0.
            mytime = mytime - Time.deltaTime;

            if (!gameOver)
            {
                // With totalTime 200 and about 100 seconds left this gives roughly 0.5.
                // Subtracting deltaTime once more makes the fraction reach 0 about a frame before
                // mytime does.
                timeBarValue = (mytime - Time.deltaTime) / totalTime;
            }
        }

        // endPosition is set from outside; completion stores a fixed earning of 150 and the whole
        // seconds left.
        if (endPosition && !gameOver)
        {
            PlayerPrefs.SetInt("Earning", 150);
            PlayerPrefs.SetInt("Time", (int)mytime);
            PlayerPrefs.SetString("GameOver", "LevelComplete");
            Application.LoadLevel("Game Over");
        }

        // Running out of time or lives records the outcome with no earning and loads the results
        // scene as well.
        if (timeBarValue <= 0f)
        {
            gameOver = true;
            PlayerPrefs.SetInt("Earning", 0);
            PlayerPrefs.SetInt("Time", 0);
            PlayerPrefs.SetString("GameOver", "TimeUp");
            Application.LoadLevel("Game Over");
        }

        // A level set up with 0 lives ends as a crash on the first frame.
        if (lifes <= 0)
        {
            gameOver = true;
            PlayerPrefs.SetInt("Earning", 0);
            PlayerPrefs.SetInt("Time", 0);
            PlayerPrefs.SetString("GameOver", "Crash");
            Application.LoadLevel("Game Over");
        }

        // Bands by seconds left: 800 to 900 gives 150, 700 to 799 gives 120, 600 to 699 gives 90.
        // A time between bands, such as 799.5, or below 600 matches none and keeps the previous
        // value.
        if (mytime <= 900 && mytime >= 800)
        {
            earning = 150;
        }
        if (mytime <= 799 && mytime >= 700)
        {
            earning = 120;

        }
        if (mytime <= 699 && mytime >= 600)
        {
            earning = 90;

        }
    }

    /// <summary>
    /// Closes the objective dialog, shows the steering control and restarts the countdown;
    /// HelpButtonClick reverses it.
    /// </summary>
    public void OkButtonClick()
    {
        steering.SetActive(true);
        isPause = false;
        ObjectiveDialog.SetActive(false);
    }

    public void HelpButtonClick()
    {
        ObjectiveDialog.SetActive(true);
        isPause = true;
    }

    public void restart()
    {
        // WaitForSeconds runs on scaled time, so if timeScale stayed 0 from the pause menu the
        // wait would never end.
        Time.timeScale = 1f;
        Loading.SetActive(true);
        if (PlayerPrefs.GetInt("Purchasing") == 1)
        {
            StartCoroutine(wait11());
        }
        else
        {
            StartCoroutine(wait());
        }
    }

    public void playBreakSound()
    {

    }

    public void consumeLife()
    {
        // No lower limit here; gameCalculation treats any count at or below 0 as a crash on its
        // next run.
        lifes = lifes - 1;

        lifesRemaining.GetComponent<Animation>().Play("Life Text");
    }

    public void setConsumeLifeFlag()
    {
        consumeLifeFlag = true;
    }

    public void BusStopFunction()
    {
        // Brake handling belongs to the vehicle's DriveScript.
        driveScript.applyBreak();
    }

    public void pauseFunction()
    {
        isPause = true;
        // Freezing timeScale stops physics and deltaTime while the pause menu is shown.
        Time.timeScale = 0.0f;
        pauseMenu.SetActive(true);

    }

    public void Menu()
    {
        // timeScale stays the same when a scene loads, so it is reset before going to the menu.
        Time.timeScale = 1f;
        Application.LoadLevel("Main Menu");
    }

    public void resumeFunction()
    {
        isPause = false;
        pauseMenu.SetActive(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Sets starting seconds and lives for the current "Level": levels 1 to 4 get 200 seconds, 5 to
    /// 14 get 300 and 15 to 20 get 400; lives fall from 2 to 1 from level 16, with 4 on level 2 and
    /// 5 on level 0. A level outside 0 to 20 matches no case and leaves both values unchanged.
    /// </summary>
    void setLevelValues()
    {
        switch (PlayerPrefs.GetInt("Level"))
        {
            case 0:
                {
                    mytime = 90f;
                    lifes = 5;
                    break;
                }

            case 1:
                {
                    mytime = 200f;
                    lifes = 2;
                    break;
                }
            case 2:
                {
                    mytime = 200f;
                    lifes = 4;
                    break;
                }

            case 3:
                {
                    mytime = 200f;
                    lifes = 2;
                    break;
                }

            case 4:
                {
                    mytime = 200f;
                    lifes = 2;
                    break;
                }

            case 5:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 6:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 7:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 8:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 9:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 10:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 11:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 12:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 13:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 14:
                {
                    mytime = 300f;
                    lifes = 2;
                    break;
                }

            case 15:
                {
                    mytime = 400f;
                    lifes = 2;
                    break;
                }
            case 16:
                {
                    mytime = 400f;
                    lifes = 1;
                    break;
                }

            case 17:
                {
                    mytime = 400f;
                    lifes = 1;
                    break;
                }

            case 18:
                {
                    mytime = 400f;
                    lifes = 1;
                    break;
                }

            case 19:
                {
                    mytime = 400f;
                    lifes = 1;
                    break;
                }

            case 20:
                {
                    mytime = 400f;
                    lifes = 1;
                    break;
                }
        }
    }

    /// <summary>
    /// Reloads the gameplay scene after two seconds; "Level" is unchanged, so the same level starts
    /// again.
    /// </summary>
    IEnumerator wait()
    {
        yield return new WaitForSeconds(2);
        AdsHandler.Instance.LoadAd();
        Application.LoadLevel("Level1");
        StopCoroutine(wait());
    }

    /// <summary>
    /// Used when "Purchasing" is 1; it does the same steps as wait.
    /// </summary>
    IEnumerator wait11()
    {
        yield return new WaitForSeconds(2);
        AdsHandler.Instance.LoadAd();
        Application.LoadLevel("Level1");
        StopCoroutine(wait());
    }
}
