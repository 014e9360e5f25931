using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
    /// <summary>
    /// A fresh start of the program for each test: no objects, no event handlers, empty saved
    /// preferences in a file of its own.
    /// </summary>
    public abstract class SceneTest : IDisposable {
        protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "frog-test-" + Guid.NewGuid() + ".xml");

        protected SceneTest() {
            Host.Reset();
            ClearEvents();
            PlayerPrefs.FilePath = prefsFile;
            Application.dataPath = Path.GetTempPath();
            Restart();
        }

        /// <summary>Forgets what lives only in memory, as a new run of the program would.</summary>
        protected static void Restart() {
            typeof(GlobalStorage).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
        }

        static void ClearEvents() {
            foreach (FieldInfo f in typeof(Events).GetFields(BindingFlags.Static | BindingFlags.Public))
                f.SetValue(null, null);
        }

        protected static T Make<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

        public void Dispose() {
            Host.Reset();
            ClearEvents();
            if (File.Exists(prefsFile)) File.Delete(prefsFile);
        }
    }
}
