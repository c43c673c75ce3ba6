// The start: builds the scene that Unity would load, runs its frames and feeds it the commands
// read from standard input (../shared/JOBS.md).
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using BeltezaGames;

// Public GameObject fields of UIManager: Build fills each one, and the status line names the
// active ones.
FieldInfo[] uiFields = typeof(UIManager).GetFields().Where(f => f.FieldType == typeof(GameObject)).ToArray();
// Set first: LoadScene only records the name, and the next frame builds the scene through this
// callback.
SceneManager.sceneLoader = Build;
SceneManager.LoadScene(args.Contains("editor") ? "LevelEditor" : "Game");
// The first frame builds the scene, then runs Start and Update once.
Engine.Frame();
string line;
while ((line = System.Console.ReadLine()) != null)
{
    string[] words = line.Split(' ');
    if (words[0] == "draw")
    {
        // Each point is one held frame, the first also being the press, then one release frame
        // follows; draw 270,480 300,500 runs three frames.
        for (int i = 1; i < words.Length; i++)
        {
            string[] point = words[i].Split(',');
            Input.mousePosition = new Vector3(int.Parse(point[0]), int.Parse(point[1]), 0);
            Input.down = i == 1;
            Input.held = true;
            Engine.Frame();
        }
        Input.down = Input.held = false;
        Input.up = true;
        Engine.Frame();
        Input.up = false;
    }
    // At 60 frames a second, wait 30 lets half a second pass.
    for (int i = 0; words[0] == "wait" && i < int.Parse(words[1]); i++)
    {
        Engine.Frame();
    }
    if (words[0] == "press")
    {
        // Calls the named public parameterless method on the first active UIManager.
        typeof(UIManager).GetMethod(words[1]).Invoke(Object.FindObjectOfType<UIManager>(), null);
        Engine.Frame();
    }
    if (words[0] == "edit")
    {
        // The later words become int arguments; a void method returns null and prints nothing.
        object[] level = words.Skip(2).Select(w => (object)int.Parse(w)).ToArray();
        object result = typeof(LevelManager).GetMethod(words[1]).Invoke(Object.FindObjectOfType<LevelManager>(), level);
        if (result != null)
        {
            System.Console.WriteLine(result);
        }
    }
    // Printed after every line, known command or not; the editor scene has no UIManager, so ui
    // lists nothing and settings shows none.
    UIManager ui = Object.FindObjectOfType<UIManager>();
    GameManager game = Object.FindObjectOfType<GameManager>();
    System.Console.WriteLine("scene=" + SceneManager.GetActiveScene().name + " level=" + GameManager.levelLoaded
        + " state=" + (game?.GameState.ToString() ?? "none") + " dots=" + Object.FindObjectsOfType<ColoredDotControler>().Length
        + " trail=" + (Object.FindObjectsOfType<TrailController>().Any(t => t.IsMoving) ? "moving" : "none")
        + " ui=" + string.Join(",", uiFields.Where(f => ui != null && ((GameObject)f.GetValue(ui)).activeInHierarchy).Select(f => f.Name))
        + " settings=" + (ui?.settingUI.GetComponent<Animator>().played ?? "none"));
}

void Build(string scene)
{
    // LevelSelector leaves only the kept objects.
    if (scene == "LevelSelector")
    {
        return;
    }
    GameObject camera = new GameObject("Main Camera");
    camera.transform.position = new Vector3(0, 0, -10);
    camera.AddComponent<Camera>().backgroundColor = new Color(0.1f, 0.1f, 0.2f);
    GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
    // Awake has already run, but Start on the next frame sees LEVEL_EDITOR and loads no level.
    if (scene == "LevelEditor")
    {
        gameManager.environment = Environment.LEVEL_EDITOR;
        new GameObject("LevelManager").AddComponent<LevelManager>();
        return;
    }
    // On a rebuilt Game scene the kept SoundManager remains, so this copy removes itself in Awake.
    SoundManager soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
    soundManager.button = new AudioClip { name = "button" };
    soundManager.fail = new AudioClip { name = "fail" };
    soundManager.music = new AudioClip { name = "music" };
    new GameObject("ScreenshotSharer").AddComponent<ScreenshotSharer>();
    UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
    foreach (FieldInfo field in uiFields)
    {
        field.SetValue(ui, new GameObject(field.Name));
    }
    ui.settingUI.AddComponent<Animator>();
    ui.shareUIController = ui.shareUI.AddComponent<ShareUIController>();
    foreach (string clip in new[] { "settingUIShow", "settingUIHide" })
    {
        // These are private fields, so they are set through reflection.
        typeof(UIManager).GetField(clip, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ui, new AnimationClip { name = clip });
    }
}
