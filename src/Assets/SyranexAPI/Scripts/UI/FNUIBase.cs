using UnityEngine;

namespace Assets.SyranexAPI.Scripts.UI
{
    /// <summary>
    /// The account UI panel's root. The last one awake is the shared Instance; CloseUIPanel hides
    /// the panel.
    /// </summary>
    public class FNUIBase : MonoBehaviour {

        public static FNUIBase Instance;

        private void Awake() {
            Instance = this;
        }

        //hide the panel
        public void CloseUIPanel() {
            gameObject.SetActive(false);
        }
    }
}
