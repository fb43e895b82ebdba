using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour {
    void Awake()
    {

    }
	// Use this for initialization
	void Start () {
        
        StartCoroutine(splash());
        GoogleAnalytics.instance.LogScreen("Splash");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    IEnumerator splash()
    {
        // After two seconds the "Main Menu" scene loads; the name must match a scene in the build.
        yield return new WaitForSeconds(2);
        Application.LoadLevel("Main Menu");
        StopCoroutine(splash());

    }
}
