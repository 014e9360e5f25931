/*
 * Drives a licensing panel that survives scene loads. It reads purchase, trial, premium-code,
 * device-confirmation and freemium-type flags from the SyranexAPI singleton, then shows, hides and
 * moves its inspector-assigned controls to match. StartPanel (also reached through UpdatePanel
 * after billing callbacks) seeds a PlayerPrefs flag and calls SetState, which does the layout.
 * Button handlers start purchases and restores through SyranexAPIBilling and run a sign-in flow
 * whose login sub-panel moves from start to wait, then to success or error, through coroutine
 * callbacks. They also open registration, the companion app or a support e-mail, and most clicks
 * send a Registration event through SyranexAPIEvents.
 */
using Assets.SyranexAPI.Scripts.SyranexLocalization;
using Assets.SyranexAPI.Scripts.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.UI
{
    public class FNUIUserPanel : MonoBehaviour
	{
		public string SyranexNetworkRegisterURL;
		public string SyranexNetworkAppURL;
		public string SyranexNetworkAppBundle;
		public GameObject LoginButton;
		public GameObject BuyButton;
		public GameObject RegisterButton;		
		public GameObject RestoreButtonLink;
		public GameObject SupportButtonLink;
		public GameObject LoginButtonLink;
		public GameObject UserInfo;
		public GameObject PurchaseInfo;
		public GameObject TrialInfo;
		public GameObject PremiumCodeInfo;
		public GameObject LoginPanel;
		public GameObject LoginPanelStart;
		public GameObject LoginPanelWait;
		public GameObject LoginPanelError;
		public GameObject SettingsPanel;
		public GameObject SyranexStoreInstallPanel;
		public GameObject BackButton;
		public GameObject TrialEndText;
		public Text TriesLeftText;
		public Text TriesDataText;
		public Text TimeLeftDataText;
		public Text TimeMeasureText;
		public GameObject LoginPanelErrorHeaderText;
		public GameObject LoginPanelErrorMessageText;
		public GameObject LoginInputError;
		public InputField EmailInputField;
		public InputField PasswordInputField;
		public GameObject StatusText;

		/// <summary>
		/// True from a valid credential submission until either sign-in callback runs; while true,
		/// a background click cannot close the login panel.
		/// </summary>
		private bool loginProcessing = false;
		/// <summary>
		/// Set by the register link so that cancelling the store offer still leads to the
		/// registration page.
		/// </summary>
		private bool syranexStoreOfferOnRegisterClick = false;

		public static FNUIUserPanel Instance;

        private void Awake()
        {
			Debug.Log("FNUIUserPanel Awake");

			// The first panel becomes the shared Instance. A later copy destroys its own
			// GameObject.
			if (Instance == null)
			{
				Instance = this;
			}
            else if(Instance != this)
            {
				Destroy(gameObject);
			}
			// This runs for every copy, but only the first panel's GameObject survives scene loads;
			// a later copy's is destroyed at the end of the frame.
			DontDestroyOnLoad(gameObject);
			// SyranexAPI.Instance must already exist here. The availability check runs on every
			// Awake, including one for a copy that is about to be destroyed.
			SyranexAPI.Instance.CheckIsApplicationAvailable();
			
		}

		/// <summary>
		/// Picks a plural-form key. Once daysLeft is 1 or more, days decide the key. With no days,
		/// 1 hour gives the singular form, 2–4 hours the few form and 5 or more the many form. When
		/// both values are zero or negative, it returns an empty string.
		/// </summary>
		private string GetTextLocalizationKey(int hoursLeft, int daysLeft)
		{
			if(daysLeft <= 0)
            {
                if (hoursLeft == 1)
                {
					return "1_hour_left";
                }
				if(hoursLeft > 1 && hoursLeft < 5)
                {
					return "2_4_hours_left";
				}
				if (hoursLeft > 4)
				{
					return "n_hours_left";
				}
			}
			if (daysLeft == 1)
			{
				return "1_day_left";
			}
			if (daysLeft >= 2 && daysLeft <= 4)
			{
				return "2_4_days_left";
			}
			if (daysLeft > 4)
			{
				return "n_days_left";
			}

			return string.Empty;
		}
		public void SetState()
        {

			// Any purchase, active trial or active premium code counts as a license, and so does
			// the CustomInApps freemium type. Such apps therefore always get the licensed layout.
			var lic = (SyranexAPI.Instance.IsPurchased || SyranexAPI.Instance.TrialActive || SyranexAPI.Instance.PremiumCodeActive || ( SyranexAPI.Instance.AppFreemiumType == SyranexAPI.FreemiumType.CustomInApps ) ) ? true : false;

			BackButton.SetActive(lic);
			TrialInfo.SetActive(!SyranexAPI.Instance.IsPurchased && !SyranexAPI.Instance.PremiumCodeActive);
			UserInfo.SetActive(SyranexAPI.Instance.IsDeviceConfirmed);
			PremiumCodeInfo.SetActive(!SyranexAPI.Instance.IsPurchased && SyranexAPI.Instance.PremiumCodeActive);
			PurchaseInfo.SetActive(SyranexAPI.Instance.IsPurchased);

			// CustomInApps apps never show the built-in full-game buy button; other apps show it
			// until a purchase exists.
			if (SyranexAPI.Instance.AppFreemiumType != SyranexAPI.FreemiumType.CustomInApps)
			{
				BuyButton.SetActive(!SyranexAPI.Instance.IsPurchased);
			}
			else
			{
				BuyButton.SetActive(false);
			}

			LoginButton.SetActive(lic && !SyranexAPI.Instance.IsDeviceConfirmed);
			RestoreButtonLink.SetActive(!SyranexAPI.Instance.IsPurchased);
			RegisterButton.SetActive(!lic && !SyranexAPI.Instance.IsDeviceConfirmed);
			LoginButtonLink.SetActive(!lic && !SyranexAPI.Instance.IsDeviceConfirmed);
			TrialEndText.SetActive(!lic);
			StatusText.SetActive(lic);
			TriesLeftText.gameObject.SetActive(SyranexAPI.Instance.TrialActive);
            TriesDataText.gameObject.SetActive(SyranexAPI.Instance.TrialActive);

			SettingsPanel.SetActive(lic);

			SupportButtonLink.SetActive(true);
			// The licensed layout stacks controls in a left column at x = -480. The else branch
			// centres the offer, with register and login at x = -300 and buy and restore at x =
			// 300, or centred at x = 0 when the device is confirmed and those two are hidden.
			if (lic)
			{
				LoginButton.transform.localPosition = new Vector3(-480, 145, 0);
				BuyButton.transform.localPosition = new Vector3(-480, -90, 0);
				RestoreButtonLink.transform.localPosition = new Vector3(-480, -260, 0);
				SupportButtonLink.transform.localPosition = new Vector3(-480, -360, 0);
				TrialInfo.transform.localPosition = new Vector3(-480, 315, 0);
				PremiumCodeInfo.transform.localPosition = new Vector3(-480, 315, 0);
				UserInfo.transform.localPosition = new Vector3(-660, 140, 0);

				if(SyranexAPI.Instance.PremiumCodeActive)
                {
					// Example: 50 hours gives 2 days by integer division, so the key is the 2–4
					// days form and "2" is shown. 3 hours gives 0 days, the 2–4 hours form and
					// "3".
					var htl = SyranexAPI.Instance.PremiumCodeHoursLeft;
					var dtl = htl / 24;
					TimeMeasureText.gameObject.GetComponent<TextLocalization>().SetKey(GetTextLocalizationKey(htl, dtl));
					TimeLeftDataText.text = (dtl > 0 ? dtl : htl).ToString();
                }

				// Precedence is purchase, then premium code, then trial. A license that comes only
				// from CustomInApps sets no key here, so StatusText keeps its previous key.
				if (SyranexAPI.Instance.IsPurchased)
				{
					StatusText.GetComponent<TextLocalization>().SetKey("fn_fullaccess");
				}
				else if (SyranexAPI.Instance.PremiumCodeActive)
				{
					StatusText.GetComponent<TextLocalization>().SetKey("fn_premiumcode");
				}
				else if (SyranexAPI.Instance.TrialActive)
				{
					StatusText.GetComponent<TextLocalization>().SetKey("fn_trial");
				}
				if (SyranexAPI.Instance.AppFreemiumType == SyranexAPI.FreemiumType.TotalTime)
                {
					// The remaining-tries row appears only for TotalTime apps with exactly one
					// entry in Trials and shows that entry's value. Every other licensed case
					// hides it.
					if(SyranexAPI.Instance.Trials.Count == 1)
                    {
						TriesLeftText.gameObject.SetActive(true);
						TriesDataText.gameObject.SetActive(true);
						TriesLeftText.GetComponent<TextLocalization>().SetKey("fn_trialoptions_trialmode_triesleft");
						TriesDataText.text = SyranexAPI.Instance.Trials.ElementAt(0).Value.ToString();
					} else
                    {
						TriesLeftText.gameObject.SetActive(false);
						TriesDataText.gameObject.SetActive(false);
					}
				} else
                {
					TriesLeftText.gameObject.SetActive(false);
					TriesDataText.gameObject.SetActive(false);
				}
			}
			else
			{
				// Unlicensed, the tries row is hidden regardless of the TrialActive setting above.
				TriesLeftText.gameObject.SetActive(false);
				TriesDataText.gameObject.SetActive(false);
				UserInfo.transform.localPosition = new Vector3(-240, 120, 0);
				if (SyranexAPI.Instance.IsDeviceConfirmed)
				{
					RestoreButtonLink.transform.localPosition = new Vector3(0, -215, 0);
					BuyButton.transform.localPosition = new Vector3(0, -70, 0);
				}
				else
				{
					RestoreButtonLink.transform.localPosition = new Vector3(300, -215, 0);
					BuyButton.transform.localPosition = new Vector3(300, -45, 0);
				}
				LoginButton.transform.localPosition = new Vector3(-480, 145, 0);
				RegisterButton.transform.localPosition = new Vector3(-300, -45, 0);
				LoginButtonLink.transform.localPosition = new Vector3(-300, -215, 0);
				SupportButtonLink.transform.localPosition = new Vector3(0, -360, 0);
				TrialInfo.transform.localPosition = new Vector3(0, 270, 0);
				PremiumCodeInfo.transform.localPosition = new Vector3(0, 270, 0);
			}
		}

		public void OnBackButtonClick()
        {
			// This check leaves out the CustomInApps type, so a CustomInApps app with no purchase,
			// trial or premium code does not close the UI here.
			bool lic = (SyranexAPI.Instance.IsPurchased || SyranexAPI.Instance.TrialActive || SyranexAPI.Instance.PremiumCodeActive) ? true : false;
			// Inside the login panel, Back steps back one view: start closes the panel, error
			// returns to start, and the wait view stays and only logs the click.
			if (LoginPanel.activeSelf)
			{
				if (LoginPanelStart.activeSelf)
				{
					LoginPanel.SetActive(false);
				}
				else if (LoginPanelError.activeSelf)
				{
					LoginPanelStart.SetActive(true);
					LoginPanelWait.SetActive(false);
					LoginPanelError.SetActive(false);
				} else
				{
					OnButtonClick(ButtonName.Back);
				}
			} else if (lic)
            {
				FNUIBase.Instance.CloseUIPanel();
			}
		}

		private void TryOpenApp()
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				Application.OpenURL(SyranexNetworkAppURL);
				return;
			}
			// On Android, the PackageManager is asked for a launch intent for
			// SyranexNetworkAppBundle. A null intent or a thrown exception both fall back to
			// opening SyranexNetworkAppURL.
			bool tryOpenSyranexStore = false;
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject manager = jo.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject LaunchIntent = null;
			try
			{
				LaunchIntent = manager.Call<AndroidJavaObject>("getLaunchIntentForPackage", SyranexNetworkAppBundle);
				tryOpenSyranexStore = LaunchIntent == null;
			}
			catch (Exception)
			{
				tryOpenSyranexStore = true;
			}
			//if app not found, download from app store
			if (tryOpenSyranexStore)
			{
				Application.OpenURL(SyranexNetworkAppURL);
			}
			else
			{
				jo.Call("startActivity", LaunchIntent);
			}

			jc.Dispose();
			jo.Dispose();
			manager.Dispose();
			if (LaunchIntent != null)
			{
				LaunchIntent.Dispose();
			}
		}

		public void ShowSyranexStorePanelOffer()
		{
			SyranexStoreInstallPanel.SetActive(true);
		}

		public void OnSyranexStoreContinueButtonClick()
		{
			SyranexStoreInstallPanel.SetActive(false);
			TryOpenApp();
		}

		public void OnFinishTextInput(string eventMessage)
		{
			// Uses the same category, action and label slot order as OnButtonClick: category Form,
			// action Enter, and the caller's message as label.
			SyranexAPIEvents.Instance.SendCustomEvent(SyranexAPIEvents.EventType.Registration, new string[10] { "Form", "Enter", eventMessage, null, null, null, null, null, null, null }, string.Empty);
		}

		public void OnSyranexStoreCancelButtonClick()
		{
			SyranexStoreInstallPanel.SetActive(false);
			// The flag is cleared before leaving, so a later offer raised by the network button
			// only closes on cancel.
			if (syranexStoreOfferOnRegisterClick)
			{
				syranexStoreOfferOnRegisterClick = false;
				Application.OpenURL(SyranexNetworkRegisterURL);
			}
		}

		private void OnButtonClick(ButtonName btn)
		{
			//str[0] category, str[1] action, str[2] label
			SyranexAPIEvents.Instance.SendCustomEvent(SyranexAPIEvents.EventType.Registration, new string[10] { "Button", "Click", btn.ToString(), null, null, null, null, null, null, null }, string.Empty);
		}

		private enum ButtonName
		{
			Buy,
			RestorePurchase,
			Login,
			LearnMore,
			Back,
			Register,
		}

		public void OnBuyButtonClick()
		{
			// Clicks before billing is initialized are ignored and send no event.
			if (!SyranexAPIBilling.Instance.IsInitialized)
			{
				return;
			}

			SyranexAPIBilling.Instance.FullGamePurchase();
			Debug.Log("Purchasing");

			OnButtonClick(ButtonName.Buy);

		}

		public void OnRestoreButtonClick()
		{
			if (!SyranexAPIBilling.Instance.IsInitialized)
			{
				return;
			}

			SyranexAPIBilling.Instance.Restore();
			Debug.Log("Restoring Purchase");
			OnButtonClick(ButtonName.RestorePurchase);
		}

		public void OnBillingBuy()
		{
			// Billing results go through StartPanel so that the layout reflects the new purchase
			// state.
			UpdatePanel();
		}

		public void OnBillingRestore()
		{
			UpdatePanel();
		}

		public void OnLoginButtonClick()
		{
			// Opening the panel always resets it to the start view with no input error.
			LoginInputError.SetActive(false);
			LoginPanel.SetActive(true);
			LoginPanelStart.SetActive(true);
			LoginPanelWait.SetActive(false);
			LoginPanelError.SetActive(false);
			OnButtonClick(ButtonName.Login);
		}

		public void OnTextInput()
		{
			if (LoginInputError.activeSelf)
			{
				LoginInputError.SetActive(false);
			}
		}

		public void OnLoginBackgroundClick()
		{
			if (!loginProcessing)
			{
				LoginPanel.SetActive(false);
			}
		}

		public void OnSendCredentialsButtonClick()
		{
			// Accepts a password of at least six characters and an email that is non-empty and
			// passes IsValidEmail. Anything else shows the inline error, which OnTextInput hides
			// on the next edit.
			if (!string.IsNullOrEmpty(PasswordInputField.text) && PasswordInputField.text.Length > 5 && !string.IsNullOrEmpty(EmailInputField.text) && Utils.Utils.IsValidEmail(EmailInputField.text))
			{
				Debug.Log("Valid email and password input");
				// The coroutine runs on the SyranexAPI object and reports back through
				// OnSigninDeviceSuccess or OnSigninDeviceFail. Both clear loginProcessing.
				SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SigninDevice(EmailInputField.text, PasswordInputField.text, OnSigninDeviceSuccess, OnSigninDeviceFail));
				loginProcessing = true;
				LoginPanelStart.SetActive(false);
				LoginPanelWait.SetActive(true);
				LoginPanelError.SetActive(false);
			} else
			{
				LoginInputError.SetActive(true);
				Debug.Log("Email or password is empty or invalid");
			}
		}

		public void OnSigninDeviceSuccess()
		{
			LoginPanel.SetActive(false);
			loginProcessing = false;
			BackButton.SetActive(false);
			// SetState sets BackButton again from the license flags.
			SetState();
			SyranexAPIBilling.Instance.UpdateFullGameInAppProduct();
		}

		public string GetSigninErrorLocalizationKey(string error)
		{
			// Maps known server error codes to keys. Any other code falls back to the generic HTTP
			// error key, which the start screen also uses.
			switch (error)
			{
				case "InvalidJsonData":
					return "fail_message_sys_InvalidJsonData";
				case "InvalidFormatEmail":
					return "fail_message_sys_InvalidFormatEmail";
				case "InvalidFormatPassword":
					return "fail_message_sys_InvalidFormatPassword";
				case "InvalidDeviceToken":
					return "fail_message_sys_InvalidDeviceToken";
				case "UserOrPasswordNotFound":
					return "fail_message_user_UserOrPasswordNotFound";
				case "UserNotConfirmed":
					return "fail_message_user_UserNotConfirmed";
				case "DeviceNotFound":
					return "fail_message_sys_DeviceNotFound";
				case "DatabaseError":
					return "fail_message_sys_DatabaseError";
				default:
					return "start_error_http";
			}
		}

		public void OnSigninDeviceFail(string message, Exception ex)
		{
			loginProcessing = false;
			LoginPanelStart.SetActive(false);
			LoginPanelWait.SetActive(false);
			LoginPanelError.SetActive(true);
			// Without an exception, the message is a server code to translate. With one, the
			// exception's Message text is passed unchanged as the key.
			if (ex == null)
			{
				LoginPanelErrorMessageText.gameObject.GetComponent<TextLocalization>().SetKey(GetSigninErrorLocalizationKey(message));			
			} else
			{
				LoginPanelErrorMessageText.gameObject.GetComponent<TextLocalization>().SetKey(ex.Message);
			}
		}

		public void OnRegisterLinkClick()
		{
			syranexStoreOfferOnRegisterClick = true;

			// "SyranexStoreOffered" is absent, 1 (set by StartPanel) or 2. While absent or 1, a
			// click moves it to 2 and shows the store offer. Later clicks open the registration URL.
			if (!PlayerPrefs.HasKey("SyranexStoreOffered") || PlayerPrefs.GetInt("SyranexStoreOffered") == 1)
			{
				Debug.Log("SyranexStoreOffered write Prefs 2");
				PlayerPrefs.SetInt("SyranexStoreOffered", 2);
				ShowSyranexStorePanelOffer();
			}

			else
			{
				Application.OpenURL(SyranexNetworkRegisterURL);
			}
			OnButtonClick(ButtonName.Register);
		}

		public void OnFibNetworkButtonClick()
		{
			// Same preference cycle as registration: the first click records 2 and shows the store
			// offer, and later clicks open the companion app.
			if (!PlayerPrefs.HasKey("SyranexStoreOffered") || PlayerPrefs.GetInt("SyranexStoreOffered") == 1)
			{
				Debug.Log("SyranexStoreOffered write Prefs 2");
				PlayerPrefs.SetInt("SyranexStoreOffered", 2);
				ShowSyranexStorePanelOffer();
			}

			else
			{
				TryOpenApp();
			}

		}

		public void OnSupportButtonLinkClick()
		{
			StringBuilder sb = new StringBuilder();
			// The mailto body begins with the app name, device model and OS, one per line, and
			// ends with a prompt for the user.
			string systemInfo = String.Format("Application: {0}\nDevice: {1}\nOperating System: {2}\n", Application.productName, SystemInfo.deviceModel, SystemInfo.operatingSystem);
			// The system info is escaped by MyEscapeURL. The closing prompt is pre-encoded with %20.
			sb.Append("mailto:support@vrhelpdesk.example?subject=Troubleshooting&body=");
			sb.Append(MyEscapeURL(systemInfo));
			sb.Append("Please%20describe%20your%20issue%20here:");
			Application.OpenURL(sb.ToString());
		}

		public static string MyEscapeURL(string url)
		{
			// EscapeURL form-encodes, so spaces become '+' while a literal '+' becomes %2B. This
			// replace therefore changes only spaces, turning them into %20 so they read as spaces
			// in the mail body.
			return WWW.EscapeURL(url).Replace("+", "%20");
		}

		public FNUIState CurrentFNUIState = FNUIState.FNTrialOptions;

		public enum FNUIState
		{
			FNTrialOptions,
			FNLogin,
			FNWelcome,
			FNPurchased,
			FNError
		}

		private static Dictionary<string, int> ank;

		public void UpdatePanel()
		{
			Debug.Log("Updating Club Panel");
			StartPanel();
		}

		public void StartPanel()
		{
			// Writes 1 only on first run; an existing value, including 2 after an offer, is kept.
			if (!PlayerPrefs.HasKey("SyranexStoreOffered"))
			{
				Debug.Log("SyranexStoreOffered write Prefs");
				PlayerPrefs.SetInt("SyranexStoreOffered", 1);
			}
			SetState();
		}
	}
}
