/// <summary>
/// One item that the player forges; its name is the text RecipeName + (its index + 1).
/// </summary>
[System.Serializable]
public class Item
{
    public int UpgradeLevel;
}
