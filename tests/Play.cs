using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scenes as a player would: typed commands through the frame loop.
public static class Play
{
    public static void Load(string scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        // The load takes effect on this frame, so the seed below is set after it.
        Engine.Frame();
        // Each test plays with a seed of its own, so that it plays the same game every time.
        Random.InitState(0);
        Engine.Frame();
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    public static string Text(string name)
    {
        return GameObject.Find(name)?.GetComponent<TextMeshProUGUI>().text;
    }

    public static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    public static Citizen[] Citizens()
    {
        Transform all = Find<CitizenManager>().transform;
        // Only active children count. Each holds its Citizen on its first child.
        return Enumerable.Range(0, all.childCount).Select(all.GetChild).Where(c => c.gameObject.activeSelf)
            .Select(c => c.GetChild(0).GetComponent<Citizen>()).ToArray();
    }

    public static void TalkTo(Citizen citizen)
    {
        Vector3 at = citizen.transform.position;
        // The frame before E lets the player's new spot take effect.
        Find<PlayerControl>().transform.position = new Vector3(at.x, 0, at.z);
        Run("wait 0.02", "press E");
    }

    public static void FinishDay(int signatures)
    {
        Find<GameProgress>().CollectSignatures(signatures);
        // FinishDay waits 6 s, which covers the 5 s fuse once the target is met. Two Spaces pass
        // the end-of-day card and the intro, and 0.6 s lets the title card fade out.
        Run("wait 6", "press Space", "press Space", "wait 0.6");
    }
}
