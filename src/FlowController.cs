using UnityEngine;

/// <summary>
/// Runs the level: the player, the time mode, and the hand-over between stages and scenes.
/// </summary>
public class FlowController : Controller {
    /// <summary>The scenes the code loads by name.</summary>
    public enum StageNames {
        MainMenuScene, Stage1, Stage2, Stage3
    }

    //the level being played; Inventory saves its progress under this id
    public static int CurrentLevelId;

    public Frog player;
    public bool timeMode;
    public float timerToDeath;

    //a level ends once, whether by a marker or by EndOfTime, which comes every frame once the countdown is out
    private bool levelEnded;

    public override void Init() {
        Events.ChangeStage += ChangeStage;
        Events.ActivateNewState += ActivateNewState;
        Events.ExitState += ExitState;
        Events.EndOfTime += EndOfTime;
    }

    //leave this scene for the stage: a finished level saves its results first
    private void ChangeStage(StageNames stage, int levelId) {
        if (levelEnded) return;
        levelEnded = true;
        // The menu has an Inventory too, for the saved scores; only a level's results are saved.
        if (Application.loadedLevelName != StageNames.MainMenuScene.ToString() && Events.SaveLevelData != null) {
            Events.SaveLevelData();
        }
        CurrentLevelId = levelId;
        Application.LoadLevel(stage.ToString());
    }

    //a completed stage activates the next one, which exits it when the player enters
    private void ActivateNewState(State lastState, State newState) {
        // A TimeState calls Complete every frame after its time; the next stage is activated once.
        if (!newState.gameObject.activeSelf) {
            newState.Activate(lastState);
        }
    }

    private void ExitState(State state) {
        state.Exit();
    }

    //the countdown is out: the level ends and goes back to the menu
    private void EndOfTime() {
        ChangeStage(StageNames.MainMenuScene, CurrentLevelId);
    }

    private void OnDestroy() {
        Events.ChangeStage -= ChangeStage;
        Events.ActivateNewState -= ActivateNewState;
        Events.ExitState -= ExitState;
        Events.EndOfTime -= EndOfTime;
    }
}
