/*
 * End-to-end tests that start the example as a child process for each scenario and check its text
 * output and the files it writes. The constructor copies the Assets folder into a fresh temp
 * directory, and Run launches example.dll there, feeds it a command script and returns its output
 * lines. Statuses keeps only the lines starting with "scene=", which the tests then pick by
 * position, and Stroke builds the draw commands that cross a level's dots.
 * ColorsRoundTripThroughHex is the one test that calls game code in-process.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Each test runs the example, in a copy of the Assets folder, with commands split at ';'.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own temp folder and its
    /// level edits stay isolated.
    /// </summary>
    string folder = Directory.CreateTempSubdirectory().FullName;
    string Levels => folder + "/Assets/BlinkingLine/Resources/Levels/";

    // A horizontal stroke at screen height y: through the dots of level 1 at 480, 2 at 576, 3 at 672.
    static string Stroke(int y) => "draw " + string.Join(" ", Enumerable.Range(0, 11).Select(i => 150 + 20 * i + "," + y));
    static string[] Statuses(string[] output) => output.Where(l => l.StartsWith("scene=")).ToArray();

    public GameTests()
    {
        // Copies the Assets folder found four directories above the test binaries; WaitForExit
        // makes sure the copy is finished before any Run starts the game.
        Process.Start("cp", "-r " + System.AppContext.BaseDirectory + "../../../../Assets " + folder).WaitForExit();
    }

    /// <summary>
    /// Runs the game in the copied folder so its relative asset paths resolve there.
    /// </summary>
    string[] Run(string args, string commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", System.AppContext.BaseDirectory + "example.dll " + args);
        start.WorkingDirectory = folder;
        start.RedirectStandardInput = start.RedirectStandardOutput = true;
        Process process = Process.Start(start);
        process.StandardInput.Write(commands.Replace(";", "\n"));
        // Closing stdin signals end of input, so the game can finish and ReadToEnd below returns
        // instead of blocking.
        process.StandardInput.Close();
        return process.StandardOutput.ReadToEnd().Split('\n');
    }

    /// <summary>
    /// The first row plays level 1 after the game has loaded, while the second moves to level 2,
    /// whose dot row is at 576; a one-point tap, then a stroke, then a full Stroke across the row.
    /// </summary>
    [Theory]
    [InlineData("wait 1;wait 40", "draw 347,451 353,461 360,470 366,480", 480)]
    [InlineData("press LoadNextLevel;wait 40", "draw 414,624 402,612 390,600 378,588 366,576", 576)]
    public void TapsStartNoTrailFailsBringTheDotsBackAndAStrokeFinishes(string level, string stroke, int finishY)
    {
        string[] output = Run("", level + ";draw 270,480;" + stroke + ";wait 3;wait 300;" + Stroke(finishY) + ";wait 400");
        string[] status = Statuses(output);
        Assert.Contains("state=Playing dots=2 trail=none", status[2]);
        Assert.Contains("state=Playing dots=1 trail=moving", status[4]);
        Assert.Contains("sound: fail", output);
        Assert.Contains("state=Playing dots=2 trail=none", status[5]);
        Assert.Contains("state=FinishLevel dots=0", status[7]);
    }

    [Fact]
    public void ColorsRoundTripThroughHex()
    {
        for (int i = 0; i < 256; i++)
        {
            // Each channel is two uppercase hex digits, for example i = 10 gives "#0AF505"; the
            // round trip must reproduce that exact uppercase text.
            string hex = "#" + i.ToString("X2") + (255 - i).ToString("X2") + (i / 2).ToString("X2");
            Assert.Equal(hex, ColorConverter.ColorToHex(ColorConverter.HexToColor(hex)));
        }
    }

    [Fact]
    public void FinishPanelPicksTheLevelButtonsAndTheyChangeTheLevel()
    {
        // Finishes levels 1, 2 and 3 in turn, then steps back to level 2 and restarts it.
        string[] status = Statuses(Run("", Stroke(480) + ";wait 40;wait 60;press LoadNextLevel;wait 40;" + Stroke(576)
            + ";wait 400;press LoadNextLevel;wait 40;" + Stroke(672) + ";wait 400;press LoadPreLevel;wait 40;press RestartButton;wait 40"));
        Assert.Contains("state=FinishLevel", status[1]);
        Assert.EndsWith("ui=backBtn,soundOnBtn,musicOnBtn,settingUI settings=none", status[1]);
        Assert.Contains("ui=backBtn,restartbtn,loadNextLvlBtn,soundOnBtn,musicOnBtn,serviceMenuBtns,settingUI,shareUI ", status[2]);
        Assert.Contains("level=2 state=Playing dots=2", status[4]);
        // Level 2 offers both previous and next buttons, while level 3, the last of the three
        // levels, shows previous but no next.
        Assert.Contains("restartbtn,loadPreLvlBtn,loadNextLvlBtn,", status[6]);
        Assert.Contains("level=3 state=Playing dots=1", status[8]);
        Assert.Contains("restartbtn,loadPreLvlBtn,soundOnBtn", status[10]);
        Assert.Contains("level=2 state=Playing dots=2", status[12]);
        Assert.Contains("level=2 state=Playing dots=2", status[14]);
    }

    [Fact]
    public void MenuButtonsPlayClipsSoundsAndPages()
    {
        string[] output = Run("", "press SettingButton;press SettingButton;press ButtonClickSound;press ToggleSound;press ButtonClickSound;press ToggleMusic;"
            + "press RateAppButton;press OpenFacebookPage;press OpenTwitterPage;press ShowMoreGames;press BackButton;wait 40");
        string[] status = Statuses(output);
        Assert.EndsWith("settings=settingUIShow", status[0]);
        Assert.EndsWith("settings=settingUIHide", status[1]);
        // ButtonClickSound is pressed twice, but ToggleSound turns sound off between the presses,
        // so only one click sound is logged.
        Assert.Single(output, "sound: button");
        Assert.Contains("ui=backBtn,soundOffBtn,musicOnBtn,", status[3]);
        Assert.Contains("ui=backBtn,soundOffBtn,musicOffBtn,", status[5]);
        // Rate, Facebook, Twitter and more-games each open a different URL.
        Assert.Equal(4, output.Where(l => l.StartsWith("url: ")).Distinct().Count());
        Assert.Contains("scene: LevelSelector", output);
    }

    [Fact]
    public void FinishedLevelSharesItsClip()
    {
        // Substring(7) drops the "share: " prefix, leaving the file path.
        string path = Run("", Stroke(480) + ";wait 400;press ShareButton").Single(l => l.StartsWith("share: ")).Substring(7);
        Assert.EndsWith(".gif", path);
        Assert.Equal("GIF89a", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(path), 0, 6));
    }

    [Fact]
    public void GameServicesSignInFirstAndLevelTenUnlocksItsAchievement()
    {
        for (int level = 4; level <= 10; level++)
        {
            // Clones level 1 as levels 4 to 10 so that ten levels exist, each finished by the same
            // Stroke(480).
            File.Copy(Levels + "1.json", Levels + level + ".json");
        }
        string finish = Stroke(480) + ";wait 400;";
        string[] output = Run("", finish + "press AchivementButton;press AchivementButton;" + string.Concat(Enumerable.Repeat("press LoadNextLevel;wait 40;", 9))
            + finish + "press LeaderboardButton;press AchivementButton");
        Assert.Single(output, "game services: signed in");
        // Three achievement presses give only two achievement lines: an empty list first, and
        // after level 10 a list holding its ID.
        Assert.Equal(new[] { "achievements: ", "achievements: ACHIEVEMENT_LEVEL_10_ID" }, output.Where(l => l.StartsWith("achievements:")));
        Assert.Contains("leaderboard: LEADERBOARD_LEVEL_ID 10", output);
    }

    [Fact]
    public void EditorCreatesLoadsAndSavesLevels()
    {
        string[] output = Run("editor", "edit GetTotalLevel;edit CreateLevel;edit GetTotalLevel;edit IsLevelNullData 4;edit LoadLevel 4;"
            + "edit LoadLevel 2;edit SaveLevel 5;wait 1;edit ClearScene;edit LoadLevel 5");
        Assert.Equal(new[] { "3", "4", "True" }, output.Where(l => l.Length > 0 && !l.StartsWith("scene")));
        // Field 3 of a status line is "dots=N" and Substring(5) keeps N, so this follows the dot
        // count through loads and the clear.
        Assert.Equal(new[] { "0", "2", "2", "2", "0", "2" }, Statuses(output).Skip(4).Select(l => l.Split(' ')[3].Substring(5)));
        // Saving the loaded level 2 as 5 must write the same JSON, with only the level number
        // changed.
        Assert.Equal(File.ReadAllText(Levels + "2.json").Replace("\"LevelNumber\":2", "\"LevelNumber\":5"), File.ReadAllText(Levels + "5.json"));
        byte[] png = File.ReadAllBytes(folder + "/Assets/BlinkingLine/Screenshots/5.png");
        // In the PNG layout, bytes 16 to 23 are the image width and height, so this checks the
        // size of the saved screenshot.
        Assert.Equal(new byte[] { 0, 0, 2, 0x6C, 0, 0, 1, 0x7C }, png.Skip(16).Take(8));
    }
}
