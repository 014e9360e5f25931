// Stand-in for Unity's UI and scene management: Text, Image, InputField, Button keep what the
// code sets; SceneManager loads scenes through the host's builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
    }
    public class Text : Graphic {
        public string text = "";
        public int fontSize = 14;
    }
    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
    public class RawImage : Graphic {
        public Texture texture;
    }
    public class Selectable : Behaviour {
        public bool interactable = true;
    }
    public class Button : Selectable {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent : Events.UnityEvent { }
    }
    public class InputField : Selectable {
        public string text = "";
        public Text textComponent;
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) { listeners.Add(a); }
        public void RemoveListener(UnityAction a) { listeners.Remove(a); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (var a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
        public int buildIndex;
    }
    public static class SceneManager {
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
        public static Scene GetActiveScene() => new Scene { name = Host.ActiveScene, buildIndex = Host.SceneIndex(Host.ActiveScene) };
    }
}
