// The jobs of the game, each driven through the example host's commands as a player would, then the
// rules and branches they rest on. The engine's state is static, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor runs before every test. Output is
/// captured afresh, and Host.Start clears prefs, time scale, volume and the quit flag and loads
/// Splash again.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Holds everything printed during one test, so Printed can count the lines written by the
    /// engine and the service classes.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Host.Start();
    }

    /// <summary>
    /// Unlike Host.Main, which prints an error and goes on, an exception from a command fails the
    /// test here.
    /// </summary>
    static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Host.Do(command);
    }

    /// <summary>
    /// Reads activeInHierarchy, so an object under a hidden parent counts as hidden. A name with no
    /// object throws.
    /// </summary>
    static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    static T Script<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();
    static HudCameraScript Hud => Script<HudCameraScript>("HudCameraScript");
    static string Text(string name) => Host.Find(name).GetComponent<Text>()?.text ?? Host.Find(name).GetComponent<TextMesh>().text;
    /// <summary>
    /// Counts whole lines equal to the text, allowing a trailing \r so Windows line endings match.
    /// The text is escaped, so dots and brackets match literally.
    /// </summary>
    int Printed(string line) => Regex.Matches(output.ToString(), "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    /// <summary>
    /// 2.1 s is 67 frames, past the two-second splash. NextBtnFun then heads for level selection,
    /// and 1.1 s (35 frames) lets its loading step finish.
    /// </summary>
    static void ToLevels() => Do("wait 2.1", "call VehicleSelection.NextBtnFun", "wait 1.1");

    static void Play(int level)
    {
        // Level 1 needs no unlock. For higher levels, UnlockedLevel is stored before the menu
        // reads it, and the button index is the level minus one.
        if (level > 1)
            PlayerPrefs.SetInt("UnlockedLevel", level);
        ToLevels();
        Do("tap levelButton" + (level - 1), "wait 0.1");
    }

    static void Complete(int level)
    {
        Play(level);
        // Setting the HUD's endPosition to true and running 3 frames is how these tests finish a
        // level as completed.
        Do("set HudCameraScript.endPosition true", "wait 0.1");
    }

    [Fact]
    public void SplashLogsAndLoadsMainMenuAfterTwoSeconds()
    {
        // 1.9 s rounds to 61 frames, about 1.906 s, and 0.2 s adds 6 more for 67 frames, about
        // 2.094 s, so the switch to the menu falls between the two checks.
        Do("wait 1.9");
        Assert.Equal("Splash", Engine.sceneName);
        Do("wait 0.2");
        Assert.Equal("Main Menu", Engine.sceneName);
        Assert.Equal(1, Printed("analytics Splash"));
    }

    [Fact]
    public void BrowsingStepsThroughVehiclesWithWrapAround()
    {
        PlayerPrefs.SetInt("TotalEarning", 70);
        Do("wait 2.1");
        Assert.Equal(" $ 70", Text("totalEarningTxt"));
        Assert.True(Shown("VehicleList0") && Shown("Car_Specs0") && Shown("rightButton"));
        Assert.False(Shown("leftButton") || Shown("lockedImage") || Shown("buyBtn"));
        // From vehicle 0, RightFun shows vehicle 1, which is not owned, so the lock image and buy
        // button appear.
        Do("call RightFun", "wait 0.1");
        Assert.True(Shown("VehicleList1") && Shown("Car_Specs1") && Shown("leftButton") && Shown("rightButton"));
        Assert.True(Shown("lockedImage") && Shown("buyBtn"));
        Assert.False(Shown("VehicleList0") || Shown("Car_Specs0"));
        // Two LeftFun calls from vehicle 1 go to 0 and then wrap to 2, the last one, where the
        // right button hides.
        Do("call LeftFun", "call LeftFun", "wait 0.1");
        Assert.True(Shown("VehicleList2") && Shown("leftButton"));
        Assert.False(Shown("rightButton") || Shown("VehicleList0"));
    }

    [Fact]
    public void BuyingAVehicleDeductsItsPriceOrShowsInsufficientCash()
    {
        PlayerPrefs.SetInt("TotalEarning", 400);
        // From index 0, LeftFun wraps to the third vehicle, priced 600 by the host, more than the
        // 400 held, so the insufficient-cash panel shows.
        Do("wait 2.1", "call LeftFun", "wait 0.1", "call NextBtnFun");
        Assert.True(Shown("insuficientCash"));
        // A second LeftFun reaches the second vehicle at 300, which 400 covers, so the unlock
        // dialog opens instead.
        Do("call CashOKBtnFun", "call LeftFun", "wait 0.1", "call NextBtnFun");
        Assert.False(Shown("insuficientCash"));
        Assert.True(Shown("unlockDialog"));
        // Declining, asking again and then confirming leaves 400 - 300 = 100 and stores Vehicle2
        // as owned.
        Do("call UnlockNoBtn", "call NextBtnFun", "call UnlockYesFun", "wait 0.1");
        Assert.False(Shown("unlockDialog") || Shown("lockedImage"));
        Assert.Equal(100, PlayerPrefs.GetInt("TotalEarning"));
        Assert.Equal(1, PlayerPrefs.GetInt("Vehicle2"));
    }

    [Fact]
    public void ColourBodyAndPanelButtonsCustomiseTheVehicle()
    {
        Do("wait 2.1", "call greencolor", "call Redbody");
        var vehicles = Script<VehicleSelection>("vehicleSelectionScript");
        // Color32(62, 230, 62, 255) converts each byte divided by 255, the colour greencolor is
        // expected to give material 0.
        Assert.Equal((Color)new Color32(62, 230, 62, 255), vehicles.materials[0].color);
        Assert.Equal(1, PlayerPrefs.GetInt("texture"));
        Assert.Same(vehicles.manmaterial[1], Script<Renderer>("man1").material);
        Assert.Same(vehicles.manmaterial[1], Script<Renderer>("man2").material);
        Do("call bodytexurepanel");
        Assert.True(Shown("bodytexurepanelbg") && !Shown("ColorPanel"));
        Do("call colorchoosefn");
        Assert.True(Shown("ColorPanel") && !Shown("bodytexurepanelbg"));
    }

    [Fact]
    public void SoundIsStoredAndReadBackByMenuAndLevel()
    {
        Do("wait 2.1", "call TurnSoundon");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Shown("soundOffButton") && !Shown("soundOnButton"));
        // The volume is put back to 1 by hand before each check, so only the stored "Sound" value
        // can set it to 0 again, first in the level and then back in the menu.
        AudioListener.volume = 1;
        Do("call NextBtnFun", "wait 1.1", "tap levelButton0");
        Assert.Equal(0, AudioListener.volume);
        AudioListener.volume = 1;
        Do("call Menu", "wait 0.1");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Shown("soundOffButton") && !Shown("soundOnButton"));
        Do("call TurnSoundOff");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void SteeringChoiceReachesTheCarController()
    {
        Do("wait 2.1", "call Tilt");
        Assert.Equal(1, PlayerPrefs.GetInt("Control"));
        Assert.True(Shown("tilthighlight") && !Shown("touchhighlight"));
        // The level reads the stored Control value and passes it to RCC_Settings. Touch stores 0,
        // and the next level clears the flag.
        Do("call NextBtnFun", "wait 1.1", "tap levelButton0", "wait 0.1");
        Assert.True(RCC_Settings.instance.useAccelerometerForSteering);
        Do("call Menu", "wait 0.1", "call Touch", "call NextBtnFun", "wait 1.1", "tap levelButton0", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("Control"));
        Assert.False(RCC_Settings.instance.useAccelerometerForSteering);
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        Do("wait 2.1", "key Escape");
        Assert.True(Shown("exitDialog"));
        // The exit dialog opens without the banner.
        Assert.False(Shown("banner"));
        Do("call ExitDialogNoButton");
        Assert.False(Shown("exitDialog"));
        Do("key Escape", "call ExitDialogYesButton");
        Assert.True(Application.quitting);
        Assert.Equal(1, Printed("quit"));
    }

    [Fact]
    public void StoreLinksOpenTheirPages()
    {
        PlayerPrefs.SetInt("UnlockedLevel", 3);
        // The main menu, level selection, results rating and Facebook buttons together open five
        // pages, exactly one of them the Facebook page checked below.
        Do("wait 2.1", "call MoreAppsButton", "call RateUsButton", "call NextBtnFun", "wait 1.1", "call LevelSelection.MoreAppsButton");
        Do("tap levelButton2", "wait 0.1", "set HudCameraScript.endPosition true", "wait 0.1", "call Rateusyes", "tap faceBookButton");
        Assert.Equal(5, output.ToString().Split('\n').Count(l => l.StartsWith("open https://")));
        Assert.Equal(1, Printed("open https://www.facebook.com/examplestudiogames"));
    }

    [Fact]
    public void FreeCashAsksForARewardedAd()
    {
        Do("wait 2.1", "call showAd");
        Assert.True(Shown("freecashobj"));
        // AdsHandler here prints the request and grants nothing, so freeCash is created but stays
        // 0, while FreeCashAdds counts the one request.
        Do("call watchnow");
        Assert.Equal(1, Printed("ad rewarded"));
        Assert.Equal(0, PlayerPrefs.GetInt("freeCash"));
        Assert.Equal(1, PlayerPrefs.GetInt("FreeCashAdds"));
        Assert.True(PlayerPrefs.all.ContainsKey("freeCash"));
        Do("call freecashno");
        Assert.False(Shown("freecashobj"));
    }

    [Fact]
    public void NextGoesToLevelSelectionAndBackToTheMainMenu()
    {
        PlayerPrefs.SetInt("Vehicle2", 1);
        // With Vehicle2 owned, two LeftFun calls from index 0 wrap to index 2 and land on index 1,
        // which is stored below as Vehicle 2.
        Do("wait 2.1", "call LeftFun", "call LeftFun", "call Yellowbody", "wait 0.1", "call NextBtnFun");
        Assert.True(Shown("loading") && Shown("banner"));
        // 0.9 s is 29 frames and 0.2 s 6 more, so the panel switch lands between about 0.906 and
        // 1.094 s after Next.
        Do("wait 0.9");
        Assert.False(Shown("levelSelectionPanel"));
        Do("wait 0.2");
        Assert.Equal(2, PlayerPrefs.GetInt("Vehicle"));
        Assert.Equal(2, PlayerPrefs.GetInt("texture"));
        Assert.True(Shown("levelSelectionPanel") && !Shown("vehicleSelectionPanel") && !Shown("loading"));
        Assert.Equal(1, Printed("ad load"));
        // Escape is held for the frame that follows BackButtonFun.
        Do("key Escape", "call BackButtonFun");
        Assert.True(Shown("loading"));
        Do("wait 1.1");
        Assert.True(Shown("mainMenuPanel") && !Shown("vehicleSelectionPanel") && !Shown("loading"));
    }

    [Fact]
    public void LevelSelectionShowsUnlocksStarsAndCash()
    {
        // Level 3's entry "3 2" lights two of its stars. Level 1's entry "1 0" is written on the
        // visit, and a lock alpha of 0 marks an unlocked button.
        PlayerPrefs.SetString("3", "3 2");
        PlayerPrefs.SetInt("TotalEarning", 40);
        ToLevels();
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.Equal("1 0", PlayerPrefs.GetString("1"));
        Assert.Equal(0, Script<Image>("lock0").color.a);
        Assert.Equal(1, Script<Image>("lock1").color.a);
        Assert.True(Shown("star2_0") && Shown("star2_1"));
        Assert.False(Shown("star2_2") || Shown("star0_0"));
        Assert.Equal(" $ 40", Text("totalEarningTxt"));
    }

    [Fact]
    public void LevelButtonsStartUnlockedLevelsAndLockTheRest()
    {
        ToLevels();
        // With only level 1 unlocked, tapping level 2 stores Level 2 but opens the lock dialog and
        // stays in the menu.
        Do("tap levelButton1");
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        Assert.True(Shown("lockDialog"));
        Assert.Equal("Main Menu", Engine.sceneName);
        Do("tap lockDialogOkButton");
        Assert.False(Shown("lockDialog"));
        // The call command passes "Level1" to the one-parameter LoadLevel.
        Do("call LevelSelection.LoadLevel Level1");
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Assert.Equal("Level1", Engine.sceneName);
    }

    [Fact]
    public void BackFromLevelSelectionReturnsToVehicleSelection()
    {
        ToLevels();
        // After 0.9 s (29 frames) loading still shows over level selection, and 0.2 s more
        // completes the switch back.
        Do("call LevelSelection.BackButton", "wait 0.9");
        Assert.True(Shown("loading") && Shown("levelSelectionPanel"));
        Do("wait 0.2");
        Assert.True(Shown("vehicleSelectionPanel") && Shown("vehicleSelectionScript") && !Shown("loading"));
        Assert.False(Shown("levelSelectionPanel"));
        Do("call NextBtnFun", "wait 1.1", "key Escape");
        Assert.True(Shown("vehicleSelectionPanel") && !Shown("levelSelectionPanel"));
    }

    [Fact]
    public void UnlockingALevelByAdUnlocksOneMore()
    {
        ToLevels();
        // One rewarded-ad unlock raises UnlockedLevel from 1 to 2 and makes lock1 transparent.
        Do("call unlocklevelbutton");
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("unlockleveladd"));
        Assert.Equal(0, Script<Image>("lock1").color.a);
        Assert.Equal(1, Printed("ad rewarded"));
    }

    [Fact]
    public void LevelSetsUpTheChosenLoaderAndCountsDown()
    {
        PlayerPrefs.SetInt("Vehicle2", 1);
        // RightFun selects index 1, so LoaderList1 is shown at spawnPoint0, x 10, as the host
        // placed it.
        Do("wait 2.1", "call RightFun");
        ToLevels();
        Do("tap levelButton0", "wait 0.1");
        Assert.True(Shown("LoaderList1") && !Shown("LoaderList0"));
        Assert.Equal(10, Host.Find("LoaderList1").transform.position.x);
        // Of the twenty parking points and animals, level 1 shows only parkingPoint0 and animal0.
        Assert.True(Shown("parkingPoint0") && !Shown("parkingPoint1") && Shown("animal0") && !Shown("animal1"));
        Assert.Same(Hud.levelStrips[0], Script<Image>("levelStrip").sprite);
        Assert.Equal(1, Printed("animate Level Strip"));
        Assert.True(Shown("help") && Shown("skipBtn"));
        // Three frames after the tap the clock reads 199 s with two lives. 3 s more (96 frames)
        // takes it to 196 and closes help.
        Assert.Equal(" x 2", Text("lifesRemaining"));
        Assert.Equal(" 199 Sec", Text("timeRemaning"));
        Do("wait 3");
        Assert.False(Shown("help"));
        Assert.Equal(" 196 Sec", Text("timeRemaning"));
    }

    [Fact]
    public void ReachingTheParkingPointCompletesTheLevel()
    {
        Play(1);
        // 32 frames after Play's 3, the timer reads 198, stored as Time along with 150 earned.
        Do("wait 1", "set HudCameraScript.endPosition true");
        Assert.Equal("Game Over", Engine.sceneName);
        Assert.Equal(150, PlayerPrefs.GetInt("Earning"));
        Assert.Equal(198, PlayerPrefs.GetInt("Time"));
        Assert.Equal("LevelComplete", PlayerPrefs.GetString("GameOver"));
    }

    [Fact]
    public void TimeUpAndCrashEndTheLevelWithNoEarning()
    {
        Play(1);
        // With 0.5 s left, the time runs out within the 32 frames of "wait 1".
        Do("set HudCameraScript.mytime 0.5", "wait 1");
        Assert.Equal("Game Over", Engine.sceneName);
        Assert.Equal("TimeUp", PlayerPrefs.GetString("GameOver"));
        Assert.True(Shown("timeUp") && !Shown("crash"));
        Assert.Equal(1, Printed("analytics TimeUp = 1"));
        // Restart reloads Level1 after 2.1 s. The first consumeLife keeps the level going and the
        // second ends it as a crash with nothing earned, so the game-over clip has played for both
        // endings.
        Do("tap restartButton", "wait 2.1", "call consumeLife", "wait 0.1");
        Assert.Equal("Level1", Engine.sceneName);
        Do("call consumeLife", "wait 0.1");
        Assert.Equal("Crash", PlayerPrefs.GetString("GameOver"));
        Assert.Equal(0, PlayerPrefs.GetInt("Earning"));
        Assert.Equal(0, PlayerPrefs.GetInt("Time"));
        Assert.True(Shown("crash"));
        Assert.Equal(2, Printed("play gameOverClip"));
    }

    [Fact]
    public void PauseStopsTheClockUntilResumeRestartOrMenu()
    {
        Play(1);
        Do("call PauseButton");
        var left = Hud.mytime;
        // While paused, mytime does not change over 32 frames. After resume it falls again.
        Do("wait 1");
        Assert.Equal(left, Hud.mytime);
        Assert.True(Shown("pauseMenu"));
        Do("call resumeFunction", "wait 1");
        Assert.True(Hud.mytime < left);
        Assert.False(Shown("pauseMenu"));
        Do("call PauseButton", "call restart");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("Loading"));
        Do("wait 2.1");
        // Two "scene Level1" lines: the first load and the restart.
        Assert.Equal(2, Printed("scene Level1"));
        Do("call PauseButton", "call Menu");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Main Menu", Engine.sceneName);
    }

    [Fact]
    public void SkippingALevelEndsItAfterARewardedAd()
    {
        Play(1);
        Do("call skipLevelButtonClick");
        Assert.True(Shown("SkipLevelDialog") && Hud.isPause);
        Do("call skipLevelNoButton");
        Assert.False(Shown("SkipLevelDialog") || Hud.isPause);
        Do("call skipLevelButtonClick", "call skipLevelyesButton");
        Assert.Equal(1, Printed("ad rewarded"));
        Assert.Equal("LevelSkipped", PlayerPrefs.GetString("GameOver"));
        Assert.Equal("Game Over", Engine.sceneName);
        // Three frames into the results, the skipped level 1 has unlocked level 2.
        Do("wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.True(Shown("levelSkippedDialog") && Shown("NextButtonSkip") && !Shown("buttons"));
        Assert.Equal("You Have Skip Level No 1", Text("skippedLevelText"));
        Do("call MainMenuFun");
        // Completing level 1 for real adds 150 to TotalEarning. A second skip of level 1 keeps
        // UnlockedLevel at 2 and adds nothing to the 150.
        Complete(1);
        Do("call MainMenuFun");
        Play(1);
        Do("call skipLevelButtonClick", "call skipLevelyesButton", "wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.Equal(150, PlayerPrefs.GetInt("TotalEarning"));
    }

    [Fact]
    public void SwitchingTheCameraStepsThroughSixViews()
    {
        Play(1);
        var follow = Script<SmoothFollowCSharp>("OutSideCamera");
        // The first switch gives distance 30 and height 7. After 3 frames, LateUpdate puts the
        // camera at Vehicle's origin plus (0, 7, -30).
        Do("call switchCameraFunction", "wait 0.1");
        Assert.Equal((30f, 7f), (follow.distance, follow.height));
        Assert.Equal(-30, follow.transform.position.z);
        Assert.Equal(7, follow.transform.position.y);
        Do("call switchCameraFunction");
        Assert.Equal((23f, 10f), (follow.distance, follow.height));
        // Six switches in all bring cameraPosition back to 1.
        Do("call switchCameraFunction", "call switchCameraFunction", "call switchCameraFunction", "call switchCameraFunction");
        Assert.Equal(1, Hud.cameraPosition);
    }

    [Fact]
    public void HelpPanelsPauseOpenAndClose()
    {
        Play(1);
        Do("call HelpButtonClick");
        Assert.True(Shown("ObjectiveDialog") && Hud.isPause);
        Do("call OkButtonClick");
        Assert.False(Shown("ObjectiveDialog") || Hud.isPause);
        Assert.True(Shown("steering"));
        Do("call excavatorHelp");
        Assert.True(Shown("ExcavatorhelpScreenPanel"));
        Do("call excavatorHelpOkayButton", "call helpdumpfn");
        Assert.False(Shown("ExcavatorhelpScreenPanel") || Shown("helpdumptruck"));
    }

    [Fact]
    public void BusStopBrakesTheDrivenLoader()
    {
        Play(1);
        // The default vehicle, index 0, drives LoaderList0, so only that loader brakes.
        Do("call BusStopFunction");
        Assert.True(Script<DriveScript>("LoaderList0").braking);
        Assert.False(Script<DriveScript>("LoaderList1").braking);
    }

    [Fact]
    public void ResultsAddTheEarningAndUnlockTheNextLevel()
    {
        PlayerPrefs.SetInt("TotalEarning", 300);
        Complete(1);
        // 300 already held plus 150 earned gives 450.
        Assert.Equal(450, PlayerPrefs.GetInt("TotalEarning"));
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.Equal("1", Text("levelTxt"));
        Assert.Equal(" $ 150", Text("earningTxt"));
        Assert.Equal(" " + PlayerPrefs.GetInt("Time") + " Sec", Text("timeTxt"));
        Assert.True(Shown("levelComplete") && Shown("nextButton"));
        Assert.Equal(1, Printed("play levelCompleteClip"));
        Assert.Equal(1, Printed("analytics LevelComplete = 1"));
    }

    [Fact]
    public void ResultsButtonsRestartGoOnOrReturnToTheMenu()
    {
        Complete(1);
        // Restart prints a second "scene Level1". After nextButton, Level is still 1 at 1.9 s (61
        // frames) and 2 at 2.1 s, loaded into the one Level1 scene the host builds for every
        // level.
        Do("tap restartButton", "wait 2.1");
        Assert.Equal(2, Printed("scene Level1"));
        Do("set HudCameraScript.endPosition true", "wait 0.1", "tap nextButton", "wait 1.9");
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Do("wait 0.2");
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        Assert.Equal("Level1", Engine.sceneName);
        // NextFun from level 2 goes to 3. Four ad loads have printed by then.
        Do("set HudCameraScript.endPosition true", "wait 0.1", "call NextFun", "wait 2.1");
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Assert.Equal(4, Printed("ad load"));
        Do("set HudCameraScript.endPosition true", "wait 0.1", "tap mainMenuButton");
        Assert.Equal("Main Menu", Engine.sceneName);
        Complete(1);
        Do("call MainMenuFun");
        Assert.Equal("Main Menu", Engine.sceneName);
    }

    [Fact]
    public void RatingDialogShowsOnceAfterEveryThirdLevel()
    {
        Complete(3);
        // Completing level 3 brings the rating dialog and stores RateUs as 1.
        Assert.True(Shown("dialog") && !Shown("bgonoff"));
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        Do("tap dialogYesButton", "wait 1");
        // 1 s (32 frames) lets the iTween move finish with the dialog at y -5.
        Assert.Equal(-5, Host.Find("dialog").transform.position.y);
        Do("call rateuslater");
        Assert.True(!Shown("dialog") && Shown("bgonoff"));
        Do("call rateusnow");
        Assert.True(Shown("rateusnew"));
        Do("call rateusno");
        Assert.True(!Shown("rateusnew") && Shown("bgonoff"));
        // With RateUs stored, another completion of level 3 shows no dialog.
        Do("tap restartButton", "wait 2.1", "set HudCameraScript.endPosition true", "wait 0.1");
        Assert.False(Shown("dialog"));
    }

    [Fact]
    public void AndroidBackClearsTheAdFlag()
    {
        PlayerPrefs.SetInt("unityad", 1);
        ToLevels();
        // Home in level selection and Menu on the results both clear unityad.
        Do("key Home");
        Assert.Equal(0, PlayerPrefs.GetInt("unityad"));
        Do("tap levelButton0", "wait 0.1", "set HudCameraScript.endPosition true", "wait 0.1");
        PlayerPrefs.SetInt("unityad", 1);
        Do("key Menu");
        Assert.Equal(0, PlayerPrefs.GetInt("unityad"));
    }

    [Fact]
    public void LevelSelectionReadsTwoDigitNamesAndIgnoresHiddenButtons()
    {
        PlayerPrefs.SetInt("UnlockedLevel", 12);
        // With level selection hidden, levelButton0 is inactive in the hierarchy, so the tap hits
        // nothing.
        Do("wait 2.1", "tap levelButton0");
        Assert.Equal("Main Menu", Engine.sceneName);
        // Level13 is above the 12 unlocked and opens the lock dialog. Level12 is read as 12 from
        // two digits and loads the shared Level1 scene.
        Do("call NextBtnFun", "wait 1.1", "call LevelSelection.LoadLevel Level13");
        Assert.True(Shown("lockDialog"));
        Do("call OkButtonClick", "call LevelSelection.LoadLevel Level12");
        Assert.Equal(12, PlayerPrefs.GetInt("Level"));
        Assert.Equal("Level1", Engine.sceneName);
    }

    [Fact]
    public void PurchasingTakesThePathsWithoutRewardedAds()
    {
        PlayerPrefs.SetInt("Purchasing", 1);
        ToLevels();
        // With Purchasing set, the unlock, restart and skip paths all run without printing any ad
        // line.
        Do("call unlocklevelbutton");
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
        Do("tap levelButton1", "wait 0.1", "set HudCameraScript.endPosition true", "wait 0.1", "tap restartButton", "wait 2.1");
        Assert.Equal(2, Printed("scene Level1"));
        Do("call skipLevelButtonClick", "call skipLevelyesButton");
        Assert.Equal("LevelSkipped", PlayerPrefs.GetString("GameOver"));
        Assert.Equal(0, Printed("ad rewarded") + Printed("ad load"));
    }

    [Fact]
    public void OnlyTheHighestUnlockedLevelUnlocksTheNext()
    {
        PlayerPrefs.SetInt("UnlockedLevel", 3);
        ToLevels();
        // Completing level 1 while 3 are unlocked leaves UnlockedLevel at 3.
        Do("tap levelButton0", "wait 0.1", "set HudCameraScript.endPosition true", "wait 0.1");
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockedLevel"));
    }

    [Fact]
    public void LastLevelOffersNoNextLevelAndNoSkip()
    {
        Play(20);
        // Level 20 hides skip. After completion nextButton stays hidden, the tap misses it, and
        // NextFun leaves the game on the results for 67 frames.
        Assert.False(Shown("skipBtn"));
        Do("set HudCameraScript.endPosition true", "wait 0.1");
        Assert.True(Shown("levelComplete") && !Shown("nextButton"));
        Do("tap nextButton", "call NextFun", "wait 2.1");
        Assert.Equal(20, PlayerPrefs.GetInt("Level"));
        Assert.Equal("Game Over", Engine.sceneName);
    }

    [Fact]
    public void LevelSevenShowsItsStripWithoutAnimating()
    {
        Play(7);
        // Level 7 prints no strip animation and still starts with two lives.
        Assert.Equal(0, Printed("animate Level Strip"));
        Assert.Equal(" x 2", Text("lifesRemaining"));
    }
}
