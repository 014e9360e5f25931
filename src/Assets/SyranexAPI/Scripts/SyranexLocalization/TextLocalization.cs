using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.SyranexLocalization
{
    /// <summary>
    /// Puts the English text of a localization key into the Text on the same object. A key not in
    /// the table is shown as it is, so an error message passed as the key reads unchanged.
    /// </summary>
    public class TextLocalization : MonoBehaviour {

        private static readonly Dictionary<string, string> texts = new Dictionary<string, string> {
            // time left, shown after the number of hours or days
            { "1_hour_left", "hour left" },
            { "2_4_hours_left", "hours left" },
            { "n_hours_left", "hours left" },
            { "1_day_left", "day left" },
            { "2_4_days_left", "days left" },
            { "n_days_left", "days left" },
            // licence status
            { "fn_fullaccess", "Full access" },
            { "fn_premiumcode", "Premium code" },
            { "fn_trial", "Trial" },
            { "fn_trialoptions_trialmode_triesleft", "Tries left:" },
            // sign-in errors
            { "fail_message_sys_InvalidJsonData", "Invalid request data" },
            { "fail_message_sys_InvalidFormatEmail", "Invalid email format" },
            { "fail_message_sys_InvalidFormatPassword", "Invalid password format" },
            { "fail_message_sys_InvalidDeviceToken", "Invalid device token" },
            { "fail_message_user_UserOrPasswordNotFound", "Wrong email or password" },
            { "fail_message_user_UserNotConfirmed", "Your account is not confirmed yet" },
            { "fail_message_sys_DeviceNotFound", "Device not found" },
            { "fail_message_sys_DatabaseError", "Server database error" },
            // start scene errors
            { "start_error_http", "Connection error. Please try again later." },
            { "start_error_no_network", "No network connection" },
            { "start_error_user_not_confirmed", "Please confirm your account by the link in the email we sent you" },
            { "start_error_datetime_invalid", "Please set the correct date and time on your device" },
        };

        public void SetKey(string key) {
            string text;
            if (!texts.TryGetValue(key, out text)) {
                text = key;
            }
            GetComponent<Text>().text = text;
        }
    }
}
