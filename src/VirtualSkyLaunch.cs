// Communicates with AirpushSDK to play back Video Ads 
// on the VirtualSkyScene

using UnityEngine;
using UnityEngine.SceneManagement;

public class VirtualSkyLaunch : MonoBehaviour {

	public int VirtualSkySceneIndex;
	public string StrSceneAfterVirtualSky = "MainMenuScene";  // Change to load different scene after VirtualSky.

	bool isNetworkAvailable = true;
	bool isAdRequested = false;

	void Awake()
	{
		// Survives scene loads so Update can wait for the ad scene and the SDK callbacks below
		// stay attached.
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
		isAdRequested = true;
		AirpushSDK.Singleton<AirpushSDK.AirpushSDKManager>.VS.callAd(0);    //Load video ad for VirtualSky.
		Debug.Log ("VirtualSkyLaunch: AirpushSDKManager.VS.callAd()");
	}

    void Update()
    {
		// The flag is cleared before showing, so each request or cache event triggers at most one
		// ShowAd while the ad scene is active.
		if (SceneManager.GetActiveScene().buildIndex == VirtualSkySceneIndex && isAdRequested)
		{
			isAdRequested = false;
			Debug.Log("VirtualSkyLaunch: ShowAd");
			ShowAd();
		}
	}

	void requestAd()
	{
		if(AirpushSDK.Singleton<AirpushSDK.AirpushSDKManager>.VS.isAdReady()) 
		{
			AirpushSDK.Singleton<AirpushSDK.AirpushSDKManager>.VS.ShowAd();
		} 
		else 
		{
			AirpushSDK.Singleton<AirpushSDK.AirpushSDKManager>.VS.callAd(0);
			isAdRequested = true;
		}
	}

	public void ShowAd()
	{
		//The user must be connected to internet to play ads. Load the next scene if there is no internet connection
		if (!isNetworkAvailable) 
		{
            SceneManager.LoadScene(StrSceneAfterVirtualSky);
		}

		if (AirpushSDK.Singleton<AirpushSDK.AirpushSDKManager>.VS.isAdReady()) 
		{
			AirpushSDK.Singleton<AirpushSDK.AirpushSDKManager>.VS.ShowAd();
		}

	}

	private void AdCompleted()
	{
        SceneManager.LoadScene(StrSceneAfterVirtualSky);

		AirpushSDK.Singleton<AirpushSDK.AirpushSDKManager>.VS.callAd(0);	//Request the next Ad
	}

	private void AdError(string errorcode, string errorMsg)
	{
		Debug.Log ("Error occured while playing ad"+errorcode);

		// Only error code "101" counts as no network; other errors are just logged.
		if (errorcode.Equals ("101"))
			isNetworkAvailable = false;

	}

	private void AdCached()
	{
		// Re-arms Update; if the ad scene is already active, the cached ad is shown on the next
		// frame.
		isAdRequested = true;
		Debug.Log ("Ad Cached and ready to play");
	}

	private void AdPlaying()
	{
		Debug.Log ("Ad Started Playing");
	}
	
	// register the delegates
	void OnEnable()
	{
		AirpushSDK.AdListenerManager.OnAdCompleted += AdCompleted;
		AirpushSDK.AdListenerManager.OnErrorOccurred += AdError;
		AirpushSDK.AdListenerManager.OnAdCached += AdCached;
		AirpushSDK.AdListenerManager.OnAdPlaying += AdPlaying;
	}

	void OnDisable()
	{
		AirpushSDK.AdListenerManager.OnAdCompleted -= AdCompleted;
		AirpushSDK.AdListenerManager.OnErrorOccurred -= AdError;
		AirpushSDK.AdListenerManager.OnAdCached -= AdCached;
		AirpushSDK.AdListenerManager.OnAdPlaying -= AdPlaying;
	}
}
