/*
 * Starts a Google Analytics session once the API reports initialization. It sets the user ID and
 * logs the start screen twice, once with the device token and once with the user GUID as custom
 * dimensions. It stops the session on quit.
 */
using UnityEngine;

namespace Assets.SyranexAPI.Scripts.Utils
{
    public class Analitycs : MonoBehaviour
    {
		public GoogleAnalyticsV4 componentAnalitycs;
		void Awake()
		{
			SyranexAPI.InitializedEvent += OnAPIInitialize;
		}

		public void OnAPIInitialize(object sender, System.EventArgs e)
		{
			Debug.Log("API Initialized, starting GA");
			// Unsubscribing keeps the session start to a single run.
			SyranexAPI.InitializedEvent -= OnAPIInitialize;
			componentAnalitycs.StartSession();
			componentAnalitycs.SetUserIDOverride(SyranexAPI.UserGuid);
			componentAnalitycs.LogScreen(new AppViewHitBuilder()
					.SetScreenName("Start screen")
					.SetCustomDimension(1, SyranexAPI.DeviceToken));
			componentAnalitycs.LogScreen(new AppViewHitBuilder()
					.SetScreenName("Start screen")
					.SetCustomDimension(2, SyranexAPI.UserGuid));
		}

		void OnApplicationQuit()
		{
			componentAnalitycs.StopSession();
		}
	}
}
