// Stand-in for the Syranex services' API (licence, trial, premium code, device sign-in): a licence
// server that always refuses. Nothing is purchased (unless a test sets it through
// SyranexAPIBilling.SetPurchasedForTest), there is no trial and no premium code, the device is not
// confirmed, sign-in fails and the availability check blocks the application. Initializing still
// finishes once those (refused) answers are in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts {
    public class SyranexAPI : MonoBehaviour {
        public enum FreemiumType { TotalTime, CustomInApps }

        public class AppBlockEventArgs : EventArgs {
            public enum BlockEventType { HTTPRequestFail, NetworkUnavailable, WaitingUserConfirm, TimeSyncFail }

            public BlockEventType AppBlockType { get; private set; }

            public AppBlockEventArgs(BlockEventType type) {
                AppBlockType = type;
            }
        }

        public class InitializationProgressEventArgs : EventArgs {
            /// <summary>0..1; 1 means initialized.</summary>
            public float Progress { get; private set; }

            public InitializationProgressEventArgs(float progress) {
                Progress = progress;
            }
        }

        /// <summary>Raised when the API has its licence answers (refusals here), two frames after it starts.</summary>
        public static event EventHandler InitializedEvent;
        /// <summary>Raised as initialization advances: 0.5 a frame after the API starts, 1 a frame later.</summary>
        public static event EventHandler<InitializationProgressEventArgs> InitializationProgressEvent;
        /// <summary>Raised when the server refuses the application.</summary>
        public event EventHandler<AppBlockEventArgs> BlockApplication;

        static SyranexAPI instance;

        /// <summary>No user signs in, so there is no user id.</summary>
        public static string UserGuid {
            get { return string.Empty; }
        }

        /// <summary>The server registers no device, so there is no token.</summary>
        public static string DeviceToken {
            get { return string.Empty; }
        }

        /// <summary>The API object, made on first use and kept across scene loads.</summary>
        public static SyranexAPI Instance {
            get {
                if (instance == null) {
                    GameObject go = new GameObject("SyranexAPI");
                    instance = go.AddComponent<SyranexAPI>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }

        void Awake() {
            if (instance == null) {
                instance = this;
            }
        }

        /// <summary>Initializes: the server's (refused) licence answers come in, then InitializedEvent.</summary>
        IEnumerator Start() {
            yield return null;
            InitializationProgressEvent?.Invoke(this, new InitializationProgressEventArgs(0.5f));
            yield return null;
            InitializationProgressEvent?.Invoke(this, new InitializationProgressEventArgs(1f));
            InitializedEvent?.Invoke(this, EventArgs.Empty);
        }

        public bool IsPurchased {
            get { return SyranexAPIBilling.Instance.IsPurchased; }
        }

        public bool TrialActive {
            get { return false; }
        }

        public bool PremiumCodeActive {
            get { return false; }
        }

        public int PremiumCodeHoursLeft {
            get { return 0; }
        }

        public bool IsDeviceConfirmed {
            get { return false; }
        }

        public FreemiumType AppFreemiumType {
            get { return FreemiumType.TotalTime; }
        }

        /// <summary>Trial name -> tries left; empty: no trial.</summary>
        public Dictionary<string, int> Trials {
            get { return new Dictionary<string, int>(); }
        }

        /// <summary>Asks the server whether the application may run; a frame later it refuses.</summary>
        public void CheckIsApplicationAvailable() {
            StartCoroutine(AskAvailability());
        }

        IEnumerator AskAvailability() {
            yield return null;
            SyranexAPIDebug.LogMessage(this, "Application not available: the licence server refused");
            BlockApplication?.Invoke(this, new AppBlockEventArgs(AppBlockEventArgs.BlockEventType.HTTPRequestFail));
        }

        /// <summary>Signs this device in with a user's email and password; a frame later the server refuses.</summary>
        public IEnumerator SigninDevice(string email, string password, Action onSuccess, Action<string, Exception> onFail) {
            yield return null;
            SyranexAPIDebug.LogMessage(this, "Sign-in refused for " + email);
            if (onFail != null) {
                onFail("UserOrPasswordNotFound", null);
            }
        }
    }
}
