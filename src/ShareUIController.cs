/*
 * Shares the finished level: the recorded clip as a GIF, or the screenshot as a PNG when there is
 * no clip, written first to the persistent data folder under a fixed name.
 */
using System.IO;
using UnityEngine;
using EasyMobile;

namespace BeltezaGames
{
    public class ShareUIController : MonoBehaviour
    {
        public Texture2D ImgTex { get; set; }
        public AnimatedClip AnimClip { get; set; }

        public void Share()
        {
            string path = Path.Combine(Application.persistentDataPath, AnimClip != null ? "level.gif" : "level.png");
            if (AnimClip != null)
            {
                Gif.ExportGif(AnimClip, path);
            }
            else
            {
                File.WriteAllBytes(path, ImgTex.EncodeToPNG());
            }
            Sharing.ShareImage(path);
        }
    }
}
