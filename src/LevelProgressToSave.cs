/// <summary>
/// The saved result of one level: its id, total score and stars. GlobalStorage keeps a list of
/// these, serialized with System.Xml.Serialization.
/// </summary>
[System.Serializable]
public class LevelProgressToSave {
    public int levelId;
    public float total;
    public int stars;

    //is this the progress of the level with that id
    public bool isSame(int id) {
        return levelId == id;
    }
}
