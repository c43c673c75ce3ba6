// A plain stand-in for the EasyMobile plug-in: game services that sign in at once and print their
// UI, a recorder of the camera's last seconds, GIF export, and a share sheet that prints its file.
using System.Collections.Generic;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace EasyMobile;

public static class GameServiceManager
{
    static bool isInitialized;
    static Dictionary<string, long> scores = new Dictionary<string, long>();
    static HashSet<string> achievements = new HashSet<string>();
    public static bool IsInitialized() => isInitialized;
    public static void ReportScore(long score, string leaderboardId) => scores[leaderboardId] = score;
    public static void UnlockAchievement(string achievementId) => achievements.Add(achievementId);
    public static void ShowLeaderboardUI() => Debug.Log("leaderboard: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
    public static void ShowAchievementsUI() => Debug.Log("achievements: " + string.Join(", ", achievements));

    public static void Init()
    {
        isInitialized = true;
        Debug.Log("game services: signed in");
    }
}

public class AnimatedClip
{
    internal Texture2D[] frames;
}

public class Recorder : MonoBehaviour
{
    // Frames of 54x96, ten a second, of the last three seconds.
    internal const int framePerSecond = 10;
    internal Queue<Texture2D> frames;

    void Update()
    {
        if (frames != null && Time.frameCount % (60 / framePerSecond) == 0)
        {
            frames.Enqueue(Sharing.Capture(54, 96));
            if (frames.Count > 3 * framePerSecond)
            {
                frames.Dequeue();
            }
        }
    }
}

public static class Gif
{
    public static void StartRecording(Recorder recorder) => recorder.frames = new Queue<Texture2D>();

    public static AnimatedClip StopRecording(Recorder recorder)
    {
        Texture2D[] frames = recorder.frames.ToArray();
        recorder.frames = null;
        return frames.Length == 0 ? null : new AnimatedClip { frames = frames };
    }

    public static void ExportGif(AnimatedClip clip, string path)
    {
        Image<Rgba32> gif = clip.frames[0].image.Clone();
        foreach (Texture2D frame in clip.frames.Skip(1))
        {
            gif.Frames.AddFrame(frame.image.Frames.RootFrame);
        }
        foreach (ImageFrame<Rgba32> frame in gif.Frames)
        {
            frame.Metadata.GetGifMetadata().FrameDelay = 100 / Recorder.framePerSecond;
        }
        gif.SaveAsGif(path);
    }
}

public static class Sharing
{
    public static Texture2D CaptureScreenshot() => Capture(Screen.width, Screen.height);
    public static void ShareImage(string imagePath) => Debug.Log("share: " + imagePath);

    internal static Texture2D Capture(int width, int height)
    {
        RenderTexture.active = Camera.main.targetTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        Camera.main.Render();
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        RenderTexture.active = Camera.main.targetTexture = null;
        return texture;
    }
}
