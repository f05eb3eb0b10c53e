using System.Collections.Generic;

/// <summary>
/// What Resources/data.json holds; JsonUtility fills it.
/// </summary>
[System.Serializable]
public class GameData
{
    public List<CardData> cards;
    public Entry[] characters;
    public Entry[] concerns;

    /// <summary>
    /// A character or a concern: its id and the text shown for it.
    /// </summary>
    [System.Serializable]
    public class Entry
    {
        public string id;
        public string text;
    }
}
