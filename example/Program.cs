/*
 * Drives one scripted play-through of the game and prints a status line as it goes. Main registers
 * and loads the scenes, lets the engine run, and then presses buttons and taps the screen the way
 * a player would. PlayUntilTheRunEnds advances one frame per step and taps whenever the chunk
 * choices are showing. Print reads the shared GameStateController and GameData singletons to build
 * each log line.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part: registers the scenes, loads the menu, and plays as a user would: back
/// to the menu after the intro, Play, then a tap on the chunk choices whenever they show, until the
/// run ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.AddAll();
        // Index 0 is the menu, because Scenes.AddAll registers it first.
        SceneManager.LoadScene(0);
        Engine.Run(1);
        Print();

        // The first run can end in the intro scene instead of the menu. In that case the intro is
        // played out and then left through the game-over panel's Menu button.
        if (SceneManager.GetActiveScene().name == "intro")
        {
            PlayUntilTheRunEnds(60);
            Object.FindObjectOfType<PanelGameOverController>().Menu();
            Engine.Run(1);
            Print();
        }

        Object.FindObjectOfType<MenuManager>().PlayButton();
        Engine.Step();
        PlayUntilTheRunEnds(240);
        Engine.Run(1);
        Print();
        Application.Quit();
    }

    static void PlayUntilTheRunEnds(float seconds)
    {
        // A fixed seed makes the sequence of taps the same on every run.
        var random = new System.Random(1);
        // The loop runs seconds * 60 steps: 60 gives 3600 steps and 240 gives 14400.
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            var state = GameStateController.Instance;
            if (state == null || state.CurrentState == GameStateController.GameState.GameOver || state.CurrentState == GameStateController.GameState.FlyingAway)
                break;
            var manager = Object.FindObjectOfType<GameManager>();
            // The choices count as showing once LeftFrame holds a Chunk child, and this is checked
            // every 20 steps.
            if (frame % 20 == 0 && manager.LeftFrame.GetComponentInChildren<Chunk>() != null)
            {
                int third = random.Next(3);
                Console.WriteLine("Tap on choice " + (third + 1));
                // The tap lands at the centre of the chosen third, 20% of the way up the screen:
                // third 0 at width/6 and third 2 at 5/6 of the width.
                Engine.Touch(new Vector2(Screen.width * (third + 0.5f) / 3, Screen.height * 0.2f));
            }
            if (frame % 120 == 0)
                Print();
            Engine.Step();
        }
        Print();
        if (GameStateController.Instance != null)
            Console.WriteLine("The run ended: " + (GameStateController.Instance.CurrentState == GameStateController.GameState.GameOver ? "game over" : "level end"));
    }

    static void Print()
    {
        var state = GameStateController.Instance;
        // A missing state controller prints "-", but GameData.Instance is read either way.
        Console.WriteLine(string.Format("[{0:F1} s] scene {1}, state {2}, distance {3}, coins {4}", Time.time, SceneManager.GetActiveScene().name,
            state == null ? "-" : state.CurrentState.ToString(), GameData.Instance.Distance, GameData.Instance.Coins));
    }
}
