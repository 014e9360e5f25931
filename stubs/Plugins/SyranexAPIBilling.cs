// Stand-in for the Syranex billing service: the store answers unpaid. Purchases and restores are
// refused; only a test's own call to SetPurchasedForTest sets a purchase.
using System.Collections.Generic;

namespace Assets.SyranexAPI.Scripts {
    public class SyranexAPIBilling {
        static SyranexAPIBilling instance;

        /// <summary>The store calls made, in order: "FullGamePurchase", "Restore", "UpdateFullGameInAppProduct".</summary>
        public readonly List<string> Requests = new List<string>();

        public static SyranexAPIBilling Instance {
            get {
                if (instance == null) {
                    instance = new SyranexAPIBilling();
                }
                return instance;
            }
        }

        /// <summary>The store answers, so calls go through (and are refused).</summary>
        public bool IsInitialized {
            get { return true; }
        }

        public bool IsPurchased { get; private set; }

        public void FullGamePurchase() {
            Request("FullGamePurchase");
        }

        public void Restore() {
            Request("Restore");
        }

        public void UpdateFullGameInAppProduct() {
            Request("UpdateFullGameInAppProduct");
        }

        /// <summary>Test hook: the only way to set (or clear) a purchase.</summary>
        public void SetPurchasedForTest(bool purchased) {
            IsPurchased = purchased;
        }

        void Request(string name) {
            Requests.Add(name);
            SyranexAPIDebug.LogMessage(this, name + ": refused, not purchased");
        }
    }
}
