/// <summary>
/// One collected reward: an achievement (rewardLevel, nextCondition) or a collection item
/// (collection true, count of pickups, idGroup of its collection). Serialized with
/// System.Xml.Serialization.
/// </summary>
[System.Serializable]
public class MyReward {
    public int id;
    public string name;
    public string description;
    public int rewardLevel;
    public string nextCondition;
    public bool collection;
    public int count;
    public int idGroup;
}
