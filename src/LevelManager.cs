/*
 * Saves and loads levels from the scene. GetLevelData turns every colored and black dot in the
 * scene into JSON, and SnapShot renders the main camera into a PNG preview. SaveLevel starts the
 * screenshot coroutine and then writes the JSON at once, so the image is written at the end of the
 * frame, after the JSON. CreateLevel picks its number from the count of assets under
 * Resources/Levels. LoadLevel clears the scene before GameManager loads.
 */
using System.IO;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Pixel size of the preview and the depth-buffer bits of the render texture used by SnapShot.
    /// </summary>
    public static int ssWidth = 620;
    public static int ssHeight = 380;
    public static int depthBits = 32;
    public static string JsonPath(int levelNumber)
    {
        // For level 3 this gives .../Resources/Levels/3.json, which is the folder GetTotalLevel
        // counts through Resources.
        return "Assets/BlinkingLine/Resources/Levels/" + levelNumber.ToString() + ".json";
    }
    public static string ScreenshotPath(int levelNumber)
    {
        return "Assets/BlinkingLine/Screenshots/" + levelNumber.ToString() + ".png";
    }
    public int GetTotalLevel()
    {
        // Counts every asset under Resources/Levels, so it equals the level count only while that
        // folder holds level files alone.
        return Resources.LoadAll("Levels/").Length;
    }
    public void CreateLevel()
    {
        // FileMode.Create truncates any existing file of that name. The new file is left empty,
        // which IsLevelNullData reports as null data.
        FileStream fs = new FileStream(JsonPath(GetTotalLevel() + 1), FileMode.Create);
        fs.Close();
    }
    public void SaveLevel(int levelNumber)
    {
        TakeScreenshot(levelNumber);
        File.WriteAllText(JsonPath(levelNumber), GetLevelData(levelNumber));
    }
    public void LoadLevel(int levelNumber)
    {
        // DestroyImmediate removes the dots at once, so no old dot is still in the scene when
        // GameManager.LoadLevel runs.
        ClearScene();
        FindObjectOfType<GameManager>().LoadLevel(levelNumber);

    }

    public void TakeScreenshot(int levelNumber)
    {
        StartCoroutine(SnapShot(ssWidth, ssHeight, levelNumber));
    }

    public void ClearScene()
    {
        ColoredDotControler[] listColoredDot = FindObjectsOfType<ColoredDotControler>();
        foreach (ColoredDotControler coloredDot in listColoredDot)
        {
            DestroyImmediate(coloredDot.gameObject);
        }
        BlackDotController[] listBlackDot = FindObjectsOfType<BlackDotController>();
        foreach (BlackDotController blackDot in listBlackDot)
        {
            DestroyImmediate(blackDot.gameObject);
        }
    }

    public bool IsLevelNullData(int levelNumber)
    {
        // ReadAllText throws if the file is missing. Content made only of whitespace counts as
        // empty after Trim.
        string jsonString = File.ReadAllText(JsonPath(levelNumber)).Trim();
        return string.IsNullOrEmpty(jsonString);
    }

    string GetLevelData(int levelNumber)
    {
        LevelData levelData = new LevelData();

        levelData.LevelNumber = levelNumber;
        ColoredDotControler[] listColoredDot = FindObjectsOfType<ColoredDotControler>();
        foreach (ColoredDotControler coloredDot in listColoredDot)
        {
            ColoredDotData coloredData = new ColoredDotData();
            coloredData.ColoredDotID = coloredDot.coloredDotId;
            coloredData.ColoredDotType = coloredDot.coloredDotType;
            // The Vector3 world position narrows to Vector2, so z is dropped.
            coloredData.Position = coloredDot.transform.position;
            coloredData.HexColor = ColorConverter.ColorToHex(coloredDot.GetComponent<SpriteRenderer>().color);
            // Every child of the dot is stored as a bullet-dot offset, whatever kind of object it
            // is.
            for (int i = 0; i < coloredDot.transform.childCount; i++)
            {
                coloredData.ListPositionOfBulletDot.Add(coloredDot.transform.GetChild(i).localPosition);
            }
            levelData.ListColoredDotData.Add(coloredData);
        }

        BlackDotController[] listBlackDot = FindObjectsOfType<BlackDotController>();
        foreach (BlackDotController blackDot in listBlackDot)
        {
            BlackDotData blackData = new BlackDotData();
            blackData.BlackDotID = blackDot.blackDotId;
            blackData.Position = blackDot.transform.position;

            levelData.ListBlackDotData.Add(blackData);
        }
        return JsonUtility.ToJson(levelData);
    }

    System.Collections.IEnumerator SnapShot(int width, int height, int levelNumber)
    {
        RenderTexture rt = new RenderTexture(width, height, depthBits, RenderTextureFormat.ARGB32);
        // Waits until the frame is done before the camera is pointed at rt and rendered once by
        // hand.
        yield return new WaitForEndOfFrame();
        Camera.main.targetTexture = rt;
        Camera.main.Render();
        Camera.main.targetTexture = null;
        // ReadPixels copies from the active render texture, so rt must be active here and is reset
        // to null right after.
        RenderTexture.active = rt;

        Texture2D tx = new Texture2D(width, height, TextureFormat.ARGB32, false);
        tx.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tx.Apply();
        RenderTexture.active = null;
        DestroyImmediate(rt);

        byte[] bytes = tx.EncodeToPNG();
        DestroyImmediate(tx);
        File.WriteAllBytes(ScreenshotPath(levelNumber), bytes);
    }
}
