/*
 * Drives the in-game UI. It hides the end-of-level buttons at start, shows them one second after
 * GameManager reports FinishLevel, and routes button clicks to level stepping, sharing, game
 * services, app links and sound settings. Subscribing in OnEnable and unsubscribing in OnDisable
 * keeps the static GameStateChanged event from reaching a disabled manager. Update sets the sound
 * and music button pairs every frame from SoundManager's state, so the toggle methods need no UI
 * code of their own. Level stepping changes the static GameManager.levelLoaded and then restarts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using EasyMobile;
using BeltezaGames;

public class UIManager : MonoBehaviour
{
    public GameObject backBtn;
    public GameObject restartbtn;
    public GameObject loadPreLvlBtn;
    public GameObject loadNextLvlBtn;
    public GameObject soundOnBtn;
    public GameObject soundOffBtn;
    public GameObject musicOnBtn;
    public GameObject musicOffBtn;
    public GameObject serviceMenuBtns;
    public GameObject settingUI;
    public GameObject shareUI;
    public ShareUIController shareUIController;

    [SerializeField]
    private AnimationClip settingUIShow;
    [SerializeField]
    private AnimationClip settingUIHide;

    /// <summary>
    /// Starts at 1 and changes sign on each click; -1 means the settings panel is shown.
    /// </summary>
    private int settingBtnClickCount = 1;
    private Animator settingUIAnim;
    // Use this for initialization
    void Start()
    {
        // settingUI must carry an Animator, because SettingButton plays clips on it by name.
        settingUIAnim = settingUI.GetComponent<Animator>();
        HideAllButtons();
    }

    void OnEnable()
    {
        GameManager.GameStateChanged += OnGameStateChanged;
    }


    void OnDisable()
    {
        GameManager.GameStateChanged -= OnGameStateChanged;
    }

    void Update()
    {
        UpdateMusicButtons();
        UpdateMuteButtons();
    }

    public void OnGameStateChanged(GameState gameState)
    {
        if (gameState.Equals(GameState.FinishLevel))
        {
            // Invoke finds Show_FinishLevelUI by its name string, so renaming that method breaks
            // this call without a compile error.
            Invoke("Show_FinishLevelUI", 1.0f);
        }
    }

    void HideAllButtons()
    {
        restartbtn.SetActive(false);
        loadNextLvlBtn.SetActive(false);
        loadPreLvlBtn.SetActive(false);
        serviceMenuBtns.SetActive(false);
        shareUI.SetActive(false);
    }

    void Show_FinishLevelUI()
    {
        restartbtn.SetActive(true);
        serviceMenuBtns.SetActive(true);
        ShowShareUI();
        // The minimum check runs first, so a level that is both minimum and maximum shows only the
        // next-level button.
        if (GameManager.Instance.IsTheMinLevel())
        {
            loadPreLvlBtn.SetActive(false);
            loadNextLvlBtn.SetActive(true);
        }
        else if (GameManager.Instance.IsTheMaxLevel())
        {
            loadPreLvlBtn.SetActive(true);
            loadNextLvlBtn.SetActive(false);
        }
        else
        {
            loadPreLvlBtn.SetActive(true);
            loadNextLvlBtn.SetActive(true);
        }
    }

    //Region show share UI
    public void ShowShareUI()
    {
        if (!ScreenshotSharer.Instance.disableSharing)
        {
            // The screenshot and the recorded clip are handed over before activation, so the panel
            // has its media when it appears. While sharing is disabled, the panel stays hidden.
            shareUIController.ImgTex = ScreenshotSharer.Instance.CapturedScreenshot;
            shareUIController.AnimClip = ScreenshotSharer.Instance.RecordedClip;

            shareUI.SetActive(true);
        }

    }

    //Region UI Button is Clicked
    public void BackButton()
    {
        LoadScene("LevelSelector", 0.5f);
    }

    public void RestartButton()
    {
        GameManager.Instance.RestartGame(0.5f);
    }

    public void LoadPreLevel()
    {
        // The static index changes before the restart, so the restart uses the new level number.
        // Show_FinishLevelUI hides this button at the minimum level.
        GameManager.levelLoaded--;
        GameManager.Instance.RestartGame(0.5f);
    }

    public void LoadNextLevel()
    {
        GameManager.levelLoaded++;
        GameManager.Instance.RestartGame(0.5f);
    }

    public void ShareButton()
    {
        shareUIController.Share();
    }

    public void LeaderboardButton()
    {
        // When services are not yet initialized, this click only starts initialization and no
        // leaderboard is shown.
        if (GameServiceManager.IsInitialized())
        {
            GameServiceManager.ShowLeaderboardUI();
        }
        else
        {
            GameServiceManager.Init();
        }
    }

    public void AchivementButton()
    {
        // Same pattern as LeaderboardButton: an uninitialized service gets Init instead of the
        // achievements UI.
        if (GameServiceManager.IsInitialized())
        {
            GameServiceManager.ShowAchievementsUI();
        }
        else
        {
            GameServiceManager.Init();
        }
    }

    public void RateAppButton()
    {
        Utilities.RateApp();
    }

    public void SettingButton()
    {
        // 1 becomes -1, which shows the panel; -1 becomes 1, which hides it.
        settingBtnClickCount *= -1;
        if (settingBtnClickCount < 0)
        {
            settingUIAnim.Play(settingUIShow.name);
        }
        else
        {
            settingUIAnim.Play(settingUIHide.name);
        }
    }

    public void ButtonClickSound()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.button, true, 1f);
    }

    public void ToggleSound()
    {
        SoundManager.Instance.ToggleMute();
    }

    public void ToggleMusic()
    {
        SoundManager.Instance.ToggleMusic();
    }
    void UpdateMuteButtons()
    {
        // When muted, the off button is the visible one, so clicking it runs ToggleSound to
        // unmute.
        if (SoundManager.Instance.IsMuted())
        {
            soundOnBtn.SetActive(false);
            soundOffBtn.SetActive(true);
        }
        else
        {
            soundOnBtn.SetActive(true);
            soundOffBtn.SetActive(false);
        }
    }

    void UpdateMusicButtons()
    {
        // Same pairing as UpdateMuteButtons, driven by the music state.
        if (SoundManager.Instance.IsMusicOff())
        {
            musicOffBtn.SetActive(true);
            musicOnBtn.SetActive(false);
        }
        else
        {
            musicOffBtn.SetActive(false);
            musicOnBtn.SetActive(true);
        }
    }

    public void OpenFacebookPage()
    {
        Utilities.OpenFacebookPage();
    }

    public void OpenTwitterPage()
    {
        Utilities.OpenTwitterPage();
    }

    public void ShowMoreGames()
    {
        Utilities.ShowMoreGames();
    }

    #region Utilities functions
    void LoadScene(string sceneName, float delay)
    {
        StartCoroutine(LoadingScene(sceneName, delay));
    }

    System.Collections.IEnumerator LoadingScene(string sceneName, float delay)
    {
        // WaitForSeconds uses scaled time, so a timeScale of zero holds the scene load back
        // (BackButton passes 0.5 seconds).
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(sceneName);
    }
    #endregion
}
