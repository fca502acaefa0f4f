using UnityEngine;

/// <summary>
/// The scenes, built in code as the Unity editor would hold them: only the objects and inspector
/// values that the scripts use, with blank placeholders for art and sound.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        Engine.scenes["logo"] = () => new GameObject("logo").AddComponent<logo>();
        Engine.scenes["loading"] = () => new GameObject("loading").AddComponent<loading>();
        Engine.scenes["help"] = Help;
        Engine.scenes["ingame"] = Ingame;
        Engine.scenes["mainbar"] = Mainbar;
    }

    static void Help()
    {
        help h = new GameObject("help").AddComponent<help>();
        GameObject[] panels = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            panels[i] = new GameObject("help" + i);
            panels[i].SetActive(false);
        }
        h.help0 = panels[0]; h.help1 = panels[1]; h.help2 = panels[2];
        h.help3 = panels[3]; h.help4 = panels[4]; h.help5 = panels[5];
    }
}
