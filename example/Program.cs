/*
 * Runs the game as a console session: it registers the scenes, asks for the menu and plays two
 * frames, the first ending with the menu built and the second starting its behaviours. Each
 * nonblank input line is then echoed, run as a command and followed by a printout of the scene.
 * Parse, argument and index errors only print their message, and the session goes on.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
        Print();
        string command;
        while (Application.isPlaying && (command = Console.ReadLine()) != null)
        {
            if (command.Trim().Length > 0)
            {
                Console.WriteLine("> " + command);
                try
                {
                    Run(command);
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine(e.Message);
                }
                Print();
            }
        }
    }

    public static void Run(string command)
    {
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "press":
            case "hold":
                // Key names match in any letter case; an unknown name throws ArgumentException.
                KeyCode key = Enum.Parse<KeyCode>(words[1], true);
                Input.SetKey(key, true);
                // A press holds the key for Wait(0), which is still one frame, so GetKeyDown is
                // seen; the release then gets its own frame for GetKeyUp.
                Wait(words[0] == "hold" ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0);
                Input.SetKey(key, false);
                Wait(0);
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                if (!Engine.Click(words[1]))
                {
                    Console.WriteLine("No button " + words[1] + " is shown.");
                }
                Wait(2 * Time.deltaTime);
                break;
            default:
                Console.WriteLine("Commands: press KEY, hold KEY SECONDS, wait SECONDS, click BUTTON.");
                break;
        }
    }

    private static void Wait(float seconds)
    {
        // Seconds are divided by 0.02 and rounded, with at least one frame: 0.5 s gives 25 frames.
        for (int frame = 0; frame < Math.Max(1, Math.Round(seconds / Time.deltaTime)); frame++)
        {
            Engine.Frame();
        }
    }

    private static void Print()
    {
        Console.WriteLine($"== {Engine.sceneName} at {Time.time:0.00} s ==");
        Console.Write(Engine.Render());
    }
}
