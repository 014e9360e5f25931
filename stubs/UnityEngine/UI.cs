// Stand-in for Unity's UI and scene management: Text, Image and InputField keep what the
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
        public float fillAmount = 1f;
    }

    public class InputField : Behaviour {
        public string text = "";
        public Text textComponent;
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
