// Stand-in for the Syranex analytics events: nothing is sent; each event is logged and kept in Sent.
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts {
    public class SyranexAPIEvents {
        public enum EventType { Checkpoint, LevelFinish, MultiplayerStart, Registration }

        static SyranexAPIEvents instance;

        /// <summary>Every event in order, as logged: "Type: field|field|...|extra".</summary>
        public readonly List<string> Sent = new List<string>();

        public static SyranexAPIEvents Instance {
            get {
                if (instance == null) {
                    instance = new SyranexAPIEvents();
                }
                return instance;
            }
        }

        public void SendCustomEvent(EventType type, string[] data, string extra = "") {
            string text = type + ": " + string.Join("|", data ?? new string[0]) + "|" + extra;
            Sent.Add(text);
            Debug.Log("SyranexAPIEvents " + text);
        }
    }
}
