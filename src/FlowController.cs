using UnityEngine;

/// <summary>
/// Runs the level: the player, the time mode, and the hand-over between stages and scenes.
/// </summary>
public class FlowController : Controller {
    /// <summary>The scenes the code loads by name.</summary>
    public enum StageNames {
        MainMenuScene, Stage1, Stage2, Stage3
    }

    public static int CurrentLevelId;

    public Frog player;
    public bool timeMode;
    public float timerToDeath;

    public override void Init() {
    }
}
