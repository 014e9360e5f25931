/*
 * Shows API initialization progress on a fill bar and swaps the bar for a localized error when the
 * API blocks the app. Start subscribes to the static progress event and the instance block event.
 * Reaching full progress drops both subscriptions, and the first block drops its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.SyranexAPI.Scripts.SyranexLocalization;

namespace Assets.SyranexAPI.Scripts.UI
{
    public class SyranexStartSceneUI : MonoBehaviour
    {
        public Image ProgressbarForeground;
		public RectTransform ProgressBar;
		public Text ErrorText;

        // Use this for initialization
        void Start()
        {
			SyranexAPI.InitializationProgressEvent += OnInitializationProgressEvent;
			SyranexAPI.Instance.BlockApplication += OnBlockApplication;
        }

		private void OnBlockApplication(object sender, SyranexAPI.AppBlockEventArgs e)
        {
			SyranexAPI.Instance.BlockApplication -= OnBlockApplication;
			ErrorText.gameObject.SetActive(true);
			ProgressBar.gameObject.SetActive(false);
			// Block types not listed here leave the error text with whatever key it already had.
			switch (e.AppBlockType)
            {
				case SyranexAPI.AppBlockEventArgs.BlockEventType.HTTPRequestFail:
					ErrorText.gameObject.GetComponent<TextLocalization>().SetKey("start_error_http");
					break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.NetworkUnavailable:
					ErrorText.gameObject.GetComponent<TextLocalization>().SetKey("start_error_no_network");
					break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.WaitingUserConfirm:
					ErrorText.gameObject.GetComponent<TextLocalization>().SetKey("start_error_user_not_confirmed");
					break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.TimeSyncFail:
					ErrorText.gameObject.GetComponent<TextLocalization>().SetKey("start_error_datetime_invalid");
					break;
			}
		}

        public void OnInitializationProgressEvent(object sender, SyranexAPI.InitializationProgressEventArgs args)
		{
			// Approximately allows for float progress that lands near 1 rather than exactly on it.
			if(Mathf.Approximately(args.Progress,1))
            {
				SyranexAPI.Instance.BlockApplication -= OnBlockApplication;
				SyranexAPI.InitializationProgressEvent -= OnInitializationProgressEvent;
			}
			ProgressbarForeground.fillAmount = args.Progress;
		}
	}
}
