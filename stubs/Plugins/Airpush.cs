// Stand-in for the Airpush ads SDK: there is no network here, so every ad request reports error
// "101" through AdListenerManager.OnErrorOccurred and no ad is ever ready.
using System;
using UnityEngine;

namespace AirpushSDK {
    /// <summary>One shared instance of T, made on first use.</summary>
    public class Singleton<T> where T : class, new() {
        static T instance;

        public static T VS {
            get {
                if (instance == null) {
                    instance = new T();
                }
                return instance;
            }
        }
    }

    public class AirpushSDKManager {
        public const string NoNetworkCode = "101";

        /// <summary>Asks for an ad of that kind; it cannot load without a network.</summary>
        public void callAd(int adType) {
            Debug.Log("AirpushSDK: callAd(" + adType + ")");
            AdListenerManager.ErrorOccurred(NoNetworkCode, "No network connection");
        }

        public bool isAdReady() {
            return false;
        }

        /// <summary>Nothing is cached, so nothing plays.</summary>
        public void ShowAd() {
            Debug.Log("AirpushSDK: ShowAd with no ad ready");
            AdListenerManager.ErrorOccurred(NoNetworkCode, "No ad ready");
        }
    }

    /// <summary>The SDK's callbacks.</summary>
    public static class AdListenerManager {
        public static event Action OnAdCompleted;
        public static event Action<string, string> OnErrorOccurred;
        public static event Action OnAdCached;
        public static event Action OnAdPlaying;

        internal static void ErrorOccurred(string code, string message) {
            Debug.Log("AirpushSDK: error " + code + ": " + message);
            OnErrorOccurred?.Invoke(code, message);
        }
    }
}
