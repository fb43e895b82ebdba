using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Drives the vehicle picker: browsing, locks and buying, colour and body texture, sound and
/// steering options, and the move to the main menu or level selection.
/// </summary>
public class VehicleSelection : MonoBehaviour {

	//camera component.
	private Camera mainCamera;
	
	//if the selected vehicle is locked.
	private bool isLocked;
	
	//text for the total cash we have accumulated.
	public Text totalEarningTxt;
	
	//cameras distance from the approaching vehicle.
	public Vector3 cameraOffset;
	
	//lock icon to show for locked vehicle.
	public GameObject lockedImage;
	
	//the current vehicle in the scene.
	public int activeObjectIdx;
	
	//button to swipe vehicle to the right/ende.
	public GameObject rightButton;
	
	//button to swipe vehicle to the left/start.
	public GameObject leftButton;
	
	//the vehicles in the scene list.
	public GameObject[] vehicleList;
	
	//price of the speacial vehicle.
	public int Vehicle2Price;
	public int Vehicle3Price;
	
	//dialog to display when the locked vehicle is to be unlocked.
	public GameObject unlockDialog;
	
	//dialog to display when you dont have enough cash.
	public GameObject insuficientCash;
	
	//gameobjectsto display the cars specs.
	public Transform[] Car_Specs;
	
	//panels to attach with the buttons.
	public GameObject vehcicleselectionPanel;
	public GameObject mainMenuPanel;
	public GameObject levelSelectionPanel;
	public GameObject loading;
	
	public GameObject mainMenuScript;
	public GameObject levelSelectionScript;
	public GameObject vehicleSelectionScript;
	
	//banner shown while loading.
	public GameObject banner;
	
	//button to demonstrate the buy option.
	public GameObject buyBtn;
	
    public GameObject ColorPanel;
    public Material[] materials;
    public Material[] manmaterial;
    public GameObject bodytexurepanelbg;
    public GameObject soundOnButton;
    public GameObject soundOffButton;
    public GameObject tilthighlight;
    public GameObject touchhighlight;
    public GameObject exitDialog;
    public GameObject freecashobj;

    bool selectScreen = true;

    void Awake () {
		mainCamera = Camera.main;
	}
	
	void Start () 
	{
		// A missing "Sound" key reads as 0, so sound starts on; 1 means muted.
		if(PlayerPrefs.GetInt("Sound")==0)
		{
			AudioListener.volume=1f;
			soundOnButton.SetActive(true);
			soundOffButton.SetActive(false);
		}
		if(PlayerPrefs.GetInt("Sound")==1)
		{
			AudioListener.volume=0;
			soundOffButton.SetActive(true);
			soundOnButton.SetActive(false);
		}
        // A missing "Control" key reads as 0, which selects touch; 1 selects tilt.
        if(PlayerPrefs.GetInt("Control")==0)
        {
            touchhighlight.SetActive(true);
            tilthighlight.SetActive(false);
        }
        if(PlayerPrefs.GetInt("Control")==1)
        {
            touchhighlight.SetActive(false);
            tilthighlight.SetActive(true);
        }
      
	}
	
	/// <summary>
	/// The first vehicle is marked owned on every enable, so the index 0 branch in setLocks never
	/// locks it.
	/// </summary>
	void OnEnable()
	{
		totalEarningTxt.text = " $ "+PlayerPrefs.GetInt("TotalEarning")+ ""; 
		
		isLocked = false;
		PlayerPrefs.SetInt("Vehicle1",1);
		PlayerPrefs.SetInt("texture",activeObjectIdx);
	}
	
	void Update () 
	{

        // The cash text and the lock state are rebuilt every frame, so isLocked always matches the
        // vehicle now shown.
        totalEarningTxt.text = " $ " + PlayerPrefs.GetInt("TotalEarning") + "";
		setLeftRightButtons(activeObjectIdx,0,vehicleList.Length-1);
		
		setLocks();
		// On Android the back button arrives as Escape, and GetKey stays true while it is held.
		if (Input.GetKey (KeyCode.Escape)) {
			exitDialog.SetActive (true);
			banner.SetActive (false);
		}
    }

    //method for left arrow button.
    public void LeftFun()
    {
        // Browsing wraps around: with 3 vehicles, left from 0 goes to 2 and right from 2 goes to
        // 0.
        activeObjectIdx--;

        if (activeObjectIdx < 0)
        {
            activeObjectIdx = vehicleList.Length - 1;
        }
        setAllGameObjectFalse(vehicleList);
        setGameObjectActive(vehicleList, activeObjectIdx);
    }

    //method for the right arrow button.
    public void RightFun()
    {
        activeObjectIdx++;
        if (activeObjectIdx >= vehicleList.Length)
        {
            activeObjectIdx = 0;
        }
        setAllGameObjectFalse(vehicleList);
        setGameObjectActive(vehicleList, activeObjectIdx);
    }

    //activates and deactivates the left and right arrow buttons.
    void setLeftRightButtons(int number, int min, int max)
	{
		// With a single vehicle, min equals max, so the last check wins and only the left button
		// shows.
		if(number != min && number != max)
		{
			rightButton.SetActive(true);
			leftButton.SetActive(true);
		}
		
		if(number==min)
		{
			leftButton.SetActive(false);
			rightButton.SetActive(true);
		}
		
		if(number==max)
		{
			rightButton.SetActive(false);
			leftButton.SetActive(true);
		}
    }
    //These methods are called from the buttons of the exit game dialog.
    public void ExitDialogYesButton()
    {
        Application.Quit();
    }
    public void ExitDialogNoButton()
    {
        exitDialog.SetActive(false);
    }
    //This is called when the moreapps button is clicked to navigate to right appstore url.
    public void MoreAppsButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=YOUR_DEVELOPER_ID&hl=en");
    }
    //This is called when the rateus button is clicked to navigate to right appstore url.
    public void RateUsButton()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
    }
    //This is called when the freecash button is clicked to show ads to gain freemoney.
    public void showAd()
    {
        freecashobj.SetActive(true);

    }
    public void watchnow()
    {
        // The free cash flags are written as soon as the ad is requested.
        AdsHandler.Instance.ShowRewardedAd();
        PlayerPrefs.SetInt("freeCash", 0);
        PlayerPrefs.SetInt("FreeCashAdds", 1);
    }
    public void freecashno()
    {
        freecashobj.SetActive(false);
    }
    public void TurnSoundon()
    {
        // This method mutes: stored value 1 means muted, matching Start.
        PlayerPrefs.SetInt("Sound", 1);
        AudioListener.volume = 0;
        soundOffButton.SetActive(true);
        soundOnButton.SetActive(false);
    }

    public void TurnSoundOff()
    {
        PlayerPrefs.SetInt("Sound", 0);
        AudioListener.volume = 1;
        soundOnButton.SetActive(true);
        soundOffButton.SetActive(false);
    }
    public void Tilt()
    {
        PlayerPrefs.SetInt("Control",1);
     
        tilthighlight.SetActive(true);
        touchhighlight.SetActive(false);
    }

    public void Touch()
    {
        PlayerPrefs.SetInt("Control", 0);
        touchhighlight.SetActive(true);
        tilthighlight.SetActive(false);
    }

    //this method shows the unlock dialog when the locked vehicle is selected.
    void showDialogs()
	{
		// Only vehicles 1 and 2 can be bought, and only with enough cash while not yet owned;
		// every other case shows the insufficient cash dialog.
		if (activeObjectIdx == 1 && PlayerPrefs.GetInt("TotalEarning") >= Vehicle2Price && PlayerPrefs.GetInt("Vehicle2") == 0)
		{
			unlockDialog.SetActive(true);
		}
		else if(activeObjectIdx == 2 && PlayerPrefs.GetInt("TotalEarning") >= Vehicle3Price && PlayerPrefs.GetInt("Vehicle3") == 0)
		{
			unlockDialog.SetActive(true);
		}
		else
		{
			insuficientCash.SetActive(true);
		}
	}
	
	void unlockFunction()
	{

        // Cash is checked again here because the dialog may have stayed open while the balance
        // changed.
        if (activeObjectIdx == 1 && PlayerPrefs.GetInt("TotalEarning") >= Vehicle2Price)
        {
            // The price is deducted before the vehicle is marked owned. With 500 cash and a price
            // of 300, 200 is left.
            PlayerPrefs.SetInt("TotalEarning", (PlayerPrefs.GetInt("TotalEarning") - Vehicle2Price));
            PlayerPrefs.SetInt("Vehicle2", 1);
            buyBtn.SetActive(false);
            isLocked = true;
        }

        if (activeObjectIdx == 2 && PlayerPrefs.GetInt("TotalEarning") >= Vehicle3Price)
        {
            PlayerPrefs.SetInt("TotalEarning", (PlayerPrefs.GetInt("TotalEarning") - Vehicle3Price));
            PlayerPrefs.SetInt("Vehicle3", 1);
            buyBtn.SetActive(false);
            isLocked = true;
        }
    }
	//this method checks whether the vehicle is locked or not and displays the locked icon based on index.
	void setLocks()
	{
		// All lock UI is cleared first, so at most one branch below turns it back on.
		buyBtn.SetActive(false);
		lockedImage.SetActive(false);
		isLocked=false;
		if(activeObjectIdx==0 && PlayerPrefs.GetInt("Vehicle1") == 0)
		{
			buyBtn.SetActive(true);
			lockedImage.SetActive(true);
			isLocked=true;
		}
		
		if(activeObjectIdx == 1 && PlayerPrefs.GetInt("Vehicle2")==0)
		{
			buyBtn.SetActive(true);
			lockedImage.SetActive(true);
			isLocked=true;
		}
		
		if(activeObjectIdx == 2 && PlayerPrefs.GetInt("Vehicle3")==0)
		{
			buyBtn.SetActive(true);
			lockedImage.SetActive(true);
			isLocked=true;
		}
	}
	
	void setAllGameObjectFalse(GameObject[] mlist)
	{
		for(int i =0;i<mlist.Length;i++)
		{
			mlist[i].gameObject.SetActive(false);
			// Car_Specs is indexed in parallel with vehicleList and needs at least as many
			// entries.
			Car_Specs[i].gameObject.SetActive(false);
			
		}
	}
    public void bluecolor()
    {
        
        // Only the active vehicle's material is recoloured, so materials needs more entries than
        // activeObjectIdx.
        materials[activeObjectIdx].color = new Color32(59, 218, 224,255);
    }
    public void greencolor()
    {
        
        materials[activeObjectIdx].color = new Color32(62, 230, 62,255);
    }
    public void redcolor()
    {
        
        materials[activeObjectIdx].color = new Color32(194, 0, 0,255);
    }
    public void whitecolor()
    {
       
        materials[activeObjectIdx].color = new Color32(178, 179, 180,255);
    }
    public void yellowcolor()
    {
        
        materials[activeObjectIdx].color = new Color32(199, 174, 0, 255);
    }
    public void Blackbody()
    {
        // The stored texture index matches the manmaterial slot used below.
        PlayerPrefs.SetInt("texture", 0);
        // Objects tagged "1" and "2" must both exist in the scene, otherwise FindGameObjectWithTag
        // returns null and the call throws.
        GameObject.FindGameObjectWithTag("1").GetComponent<Renderer>().material = manmaterial[0];
        GameObject.FindGameObjectWithTag("2").GetComponent<Renderer>().material = manmaterial[0];
    }

    public void Redbody()
    {
        PlayerPrefs.SetInt("texture", 1);
        GameObject.FindGameObjectWithTag("1").GetComponent<Renderer>().material = manmaterial[1];
        GameObject.FindGameObjectWithTag("2").GetComponent<Renderer>().material = manmaterial[1];
    }

    public void Yellowbody()
    {
        PlayerPrefs.SetInt("texture", 2);
        GameObject.FindGameObjectWithTag("1").GetComponent<Renderer>().material = manmaterial[2];
        GameObject.FindGameObjectWithTag("2").GetComponent<Renderer>().material = manmaterial[2];
    }

    public void Greenbody()
    {
        PlayerPrefs.SetInt("texture", 3);
        GameObject.FindGameObjectWithTag("1").GetComponent<Renderer>().material = manmaterial[3];
        GameObject.FindGameObjectWithTag("2").GetComponent<Renderer>().material = manmaterial[3];
    }
 
	void setGameObjectActive(GameObject[] mlist,int n)
	{
		Car_Specs[n].gameObject.SetActive(true);
		mlist[n].gameObject.SetActive(true);
	}
	
	//called when the user has clicked on the back button.
	public void BackButtonFun()
	{
		// Only the vehicles up to the active index are hidden here.
		for(int i =0;i<=activeObjectIdx;i++)
		{
			vehicleList[i].SetActive(false);
		}
		loading.SetActive(true);
		banner.SetActive(true);
		
		StartCoroutine(waitforback());
	}
	
	//called when the user has clicked on the ok button of the insufficient cash dialog.
	public void CashOKBtnFun()
	{
		insuficientCash.SetActive(false);
	}
	
	//called when the user has clicked on the ok button of the unlock dialog.
	public void UnlockYesFun()
	{
		unlockFunction();
		
		//asign the updated value of the total cash.
		totalEarningTxt.text = " "+PlayerPrefs.GetInt("TotalEarning")+" $";
		
		unlockDialog.SetActive(false);
	}
	
	//called when the user has clicked on the cancel button of the unlock dialog.
	public void UnlockNoBtn()
	{
		unlockDialog.SetActive(false);
	}
	
	//shows the color panel and hides the body texture panel.
	public void colorchoosefn()
	{
		ColorPanel.SetActive(true);
		bodytexurepanelbg.SetActive(false);
	}
	public void bodytexurepanel()
	{
		bodytexurepanelbg.SetActive(true);
		ColorPanel.SetActive(false);
	}

    //These methods show the banner and the loading screen, wait a second, and then go to the next screen.
    public void NextBtnFun()
	{
		banner.SetActive (true);
        if (isLocked)
		{
			showDialogs();
		}
		else
		{
			for(int i =0;i<=activeObjectIdx;i++)
			{
				vehicleList[i].SetActive(false);
			}
			
			loading.SetActive(true);
            // Only when "Purchasing" is not 1 does the next screen also load an ad.
            if (PlayerPrefs.GetInt("Purchasing") == 1)
            {
                StartCoroutine(waitforNext());
            }
            else
            {
                StartCoroutine(waitforNext11());
            }
		}	
	}
	
	IEnumerator waitforback()
	{
		yield return new WaitForSeconds(1);

		vehcicleselectionPanel.SetActive(false);
		mainMenuScript.SetActive(true);
		vehicleSelectionScript.SetActive(false);
		levelSelectionScript.SetActive(false);
		
		mainMenuPanel.SetActive(true);
		
		loading.SetActive(false);
		
		StopCoroutine(waitforback());
	}
	
	IEnumerator waitforNext()
	{
		yield return new WaitForSeconds(1);

        loading.SetActive(false);
		// The vehicle is stored 1-based, so index 2 saves Vehicle 3. "texture" keeps the body the
		// player picked.
		PlayerPrefs.SetInt("Vehicle", activeObjectIdx + 1);
	
		mainMenuScript.SetActive(false);
		vehicleSelectionScript.SetActive(false);
		levelSelectionScript.SetActive(true);
		
		vehcicleselectionPanel.SetActive(false);	
		levelSelectionPanel.SetActive(true);
		
		StopCoroutine(waitforNext());
	}
    IEnumerator waitforNext11()
    {
        yield return new WaitForSeconds(1);

        loading.SetActive(false);
        PlayerPrefs.SetInt("Vehicle", activeObjectIdx + 1);
        AdsHandler.Instance.LoadAd();
        mainMenuScript.SetActive(false);
        vehicleSelectionScript.SetActive(false);
        levelSelectionScript.SetActive(true);

        vehcicleselectionPanel.SetActive(false);
        levelSelectionPanel.SetActive(true);

        StopCoroutine(waitforNext());
    }
}
