/*
 * Serializable records for a level: colored dots carry an ID, type, world position, color string
 * and bullet-dot offsets, black dots an ID and position, all grouped under a level number for
 * JsonUtility.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class BlackDotData
{
    public string BlackDotID = string.Empty;
    public Vector2 Position = Vector2.zero;
}

[System.Serializable]
public class ColoredDotData
{
    public string ColoredDotID = string.Empty;
    public ColoredDotType ColoredDotType = ColoredDotType.STATIC;
    public Vector2 Position = Vector2.zero;
    public string HexColor = string.Empty;
    /// <summary>
    /// Each entry is a child's local position relative to the colored dot, as GetLevelData fills
    /// it.
    /// </summary>
    public List<Vector2> ListPositionOfBulletDot = new List<Vector2>();
}


[System.Serializable]
public class LevelData
{
    public int LevelNumber = 1;
    public List<ColoredDotData> ListColoredDotData = new List<ColoredDotData>();
    public List<BlackDotData> ListBlackDotData = new List<BlackDotData>();
}
