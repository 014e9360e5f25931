// Stand-in for the Syranex debug log: writes the message with Debug.Log, tagged with the sender's type.
using UnityEngine;

namespace Assets.SyranexAPI.Scripts {
    public static class SyranexAPIDebug {
        public static void LogMessage(object sender, string message) {
            string from = sender == null ? "?" : sender.GetType().Name;
            Debug.Log("[" + from + "] " + message);
        }
    }
}
