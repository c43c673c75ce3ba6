/*
 * Runs play in the Game scene: Start loads the level file named by the static levelLoaded and sets
 * Playing. While Playing, Update builds a trail from a press, held frames and a release, and
 * starts it moving once it has two or more points. On each frame the trail moves, CheckDots fails
 * the stroke on a black dot within hitRadius and restores the colored dots, or hides colored dots
 * that are hit until none remain, which finishes and reports the level. Every GameState assignment
 * raises the static GameStateChanged event.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using EasyMobile;
using BeltezaGames;

/// <summary>
/// Loads the level's dots, turns a drawn stroke into a trail and collects the dots that it passes.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it names the GameManager created last.
    /// </summary>
    public static GameManager Instance { get; private set; }
    public static event System.Action<GameState> GameStateChanged;
    /// <summary>
    /// Static, so it keeps its value across RestartGame's scene reload; it names the level file and
    /// is also the score reported.
    /// </summary>
    public static int levelLoaded = 1;
    public Environment environment;
    public float hitRadius = 0.3f;

    private GameState gameState;
    private TrailController currentTrail;
    private List<ColoredDotControler> listColoredDot = new List<ColoredDotControler>();

    public GameState GameState
    {
        get { return gameState; }
        // Raises the event on every assignment, even when the state does not change.
        set
        {
            gameState = value;
            GameStateChanged?.Invoke(value);
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // In the level editor LevelManager loads the levels.
        if (environment == Environment.GAME_PLAY)
        {
            LoadLevel(levelLoaded);
            GameState = GameState.Playing;
        }
    }

    void Update()
    {
        if (GameState != GameState.Playing)
        {
            return;
        }
        // While the trail moves, input is ignored and only collisions are checked.
        if (currentTrail != null && currentTrail.IsMoving)
        {
            CheckDots();
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            currentTrail = new GameObject("Trail").AddComponent<TrailController>();
            currentTrail.gameObject.AddComponent<TrailRenderer>().time = 0.5f;
        }
        // Held and release frames do nothing until a press has made a trail.
        if (currentTrail == null)
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            currentTrail.listPoint.Add(point);
            currentTrail.transform.position = point;
        }
        if (Input.GetMouseButtonUp(0))
        {
            // A stroke of a single point, such as draw 10,20, is discarded rather than moved.
            if (currentTrail.listPoint.Count >= 2)
            {
                currentTrail.StartMoving();
            }
            else
            {
                DestroyCurrentTrail();
            }
        }
    }

    void CheckDots()
    {
        Vector2 trailPosition = currentTrail.transform.position;
        // Black dots are tested first, so touching one and a colored dot in the same frame fails
        // the stroke.
        foreach (BlackDotController blackDot in FindObjectsOfType<BlackDotController>())
        {
            if (Vector2.Distance(trailPosition, blackDot.transform.position) < hitRadius)
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.fail, true, 1f);
                DestroyCurrentTrail();
                // A failed stroke restores the level in place, without reloading the scene.
                ForceActiveAllColoredDot();
                return;
            }
        }
        // Updated after each hide, so a dot hit in this frame already counts as gone; an empty
        // list finishes the level on the first moving frame.
        bool isAnyLeft = false;
        foreach (ColoredDotControler coloredDot in listColoredDot)
        {
            if (Vector2.Distance(trailPosition, coloredDot.transform.position) < hitRadius)
            {
                coloredDot.gameObject.SetActive(false);
            }
            isAnyLeft |= coloredDot.gameObject.activeSelf;
        }
        if (!isAnyLeft)
        {
            // Update returns early once the state leaves Playing, so this check does not run
            // again.
            GameState = GameState.FinishLevel;
            GameServiceManager.ReportScore(levelLoaded, EM_GPGSIds.leaderboard_level);
            // Only levels 10, 20, ... 100 have an achievement.
            FieldInfo achievement = typeof(EM_GPGSIds).GetField("achievement_level_" + levelLoaded);
            if (achievement != null)
            {
                GameServiceManager.UnlockAchievement((string)achievement.GetValue(null));
            }
        }
    }

    public void LoadLevel(int levelNumber)
    {
        listColoredDot.Clear();
        // Read from Resources/Levels/<levelNumber>; blank text leaves the level with no dots.
        string jsonString = Resources.Load<TextAsset>("Levels/" + levelNumber).text;
        if (string.IsNullOrEmpty(jsonString.Trim()))
        {
            return;
        }
        LevelData levelData = JsonUtility.FromJson<LevelData>(jsonString);
        foreach (ColoredDotData coloredData in levelData.ListColoredDotData)
        {
            GameObject coloredDot = new GameObject(coloredData.ColoredDotID);
            coloredDot.transform.position = coloredData.Position;
            coloredDot.AddComponent<SpriteRenderer>().color = ColorConverter.HexToColor(coloredData.HexColor);
            ColoredDotControler controller = coloredDot.AddComponent<ColoredDotControler>();
            controller.coloredDotId = coloredData.ColoredDotID;
            controller.coloredDotType = coloredData.ColoredDotType;
            // Bullet dots are children placed at offsets from their colored dot, so hiding the dot
            // hides them too.
            foreach (Vector2 bulletPosition in coloredData.ListPositionOfBulletDot)
            {
                GameObject bulletDot = new GameObject("BulletDot");
                bulletDot.transform.SetParent(coloredDot.transform);
                bulletDot.transform.localPosition = bulletPosition;
            }
            listColoredDot.Add(controller);
        }
        foreach (BlackDotData blackData in levelData.ListBlackDotData)
        {
            GameObject blackDot = new GameObject(blackData.BlackDotID);
            blackDot.transform.position = blackData.Position;
            blackDot.AddComponent<BlackDotController>().blackDotId = blackData.BlackDotID;
        }
    }

    public void DestroyCurrentTrail()
    {
        currentTrail.StopMovingAndDestroy();
        currentTrail = null;
    }

    public void ForceActiveAllColoredDot()
    {
        foreach (ColoredDotControler coloredDot in listColoredDot)
        {
            coloredDot.gameObject.SetActive(true);
        }
    }

    public bool IsTheMinLevel()
    {
        return levelLoaded <= 1;
    }

    public bool IsTheMaxLevel()
    {
        // The last level is the number of assets in Levels, which matches only when the files are
        // numbered 1 up to that count.
        return levelLoaded >= Resources.LoadAll("Levels/").Length;
    }

    public void RestartGame(float delay)
    {
        // ReloadScene is private and is reached by name after delay seconds.
        Invoke("ReloadScene", delay);
    }

    void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
