/*
 * Records the main camera while a level is played and, on FinishLevel, keeps a screenshot and the
 * recorded clip for sharing, driven by GameManager's state event.
 */
using UnityEngine;
using EasyMobile;

namespace BeltezaGames
{
    public class ScreenshotSharer : MonoBehaviour
    {
        public static ScreenshotSharer Instance { get; private set; }
        public bool disableSharing;
        public Texture2D CapturedScreenshot { get; private set; }
        public AnimatedClip RecordedClip { get; private set; }
        private Recorder recorder;

        void Awake()
        {
            Instance = this;
        }

        void OnEnable()
        {
            // The event is static, so subscribing only while enabled keeps a removed instance from
            // being called.
            GameManager.GameStateChanged += OnGameStateChanged;
        }

        void OnDisable()
        {
            GameManager.GameStateChanged -= OnGameStateChanged;
        }

        void OnGameStateChanged(GameState gameState)
        {
            if (gameState == GameState.Playing)
            {
                // Every switch to Playing adds another Recorder to the camera.
                recorder = Camera.main.gameObject.AddComponent<Recorder>();
                Gif.StartRecording(recorder);
            }
            else if (gameState == GameState.FinishLevel)
            {
                CapturedScreenshot = Sharing.CaptureScreenshot();
                RecordedClip = Gif.StopRecording(recorder);
            }
        }
    }
}
