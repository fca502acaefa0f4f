/*
 * Runs the logo, help and loading scenes through Play.Start, advances simulated time with
 * Engine.Run and Engine.Step, and checks the current scene, console output and PlayerPrefs. Each
 * Play.Start uses a fresh prefs file, so a first run has no "help" key.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Logo_sends_a_first_run_to_the_tutorial_and_later_runs_to_the_menu()
    {
        var output = Play.Start("logo");
        Engine.Run(1.9f);
        Assert.Equal("logo", Engine.currentScene);
        Engine.Run(0.2f);
        Assert.Equal("help", Engine.currentScene);

        output = Play.Start("logo");
        // The key is set before any time passes, so the logo's later check treats the tutorial as
        // seen and the run reaches mainbar instead of help.
        PlayerPrefs.SetInt("help", 1);
        Engine.Run(2.1f);
        Assert.DoesNotContain("scene help", output.ToString());
        Assert.Contains("mainbar", output.ToString());
    }

    [Fact]
    public void Help_shows_its_six_panels_in_turn_marks_the_tutorial_seen_and_goes_to_the_menu()
    {
        Play.Start("help");
        help h = Play.Find<help>("help");
        GameObject[] panels = { h.help0, h.help1, h.help2, h.help3, h.help4, h.help5 };
        // The times add up: panel 1 is checked after 2+5 = 7 seconds.
        float[] shown = { 2, 5, 4, 10, 10, 12, 7 };
        Engine.Step();
        // A single step already marks the tutorial as seen.
        Assert.Equal(1, PlayerPrefs.GetInt("help"));
        for (int i = 0; i < 6; i++)
        {
            Engine.Run(shown[i]);
            for (int j = 0; j < 6; j++) Assert.Equal(i == j, panels[j].activeSelf);
        }
        Engine.Run(7);
        Assert.All(panels, p => Assert.False(p.activeSelf));
        Engine.Run(2);
        Assert.Equal("loading", Engine.currentScene);
        Assert.Equal("mainbar", loading.levelname);
    }

    [Fact]
    public void Loading_resets_time_scale_and_volume_then_loads_the_level_after_two_seconds()
    {
        // The levelname setting picks the scene that loading opens.
        Play.Start("loading", "levelname=help");
        Time.timeScale = 0.25f;
        AudioListener.volume = 0.2f;
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, AudioListener.volume);
        // 1.9 seconds is just short of the two-second wait; 0.1 more reaches it.
        Engine.Run(1.9f);
        Assert.Equal("loading", Engine.currentScene);
        Engine.Run(0.1f);
        Assert.Equal("help", Engine.currentScene);
    }
}
