// The start: does the host's part for the boot scene (build index 0) and runs it. The host makes
// the scene's objects (a camera tagged MainCamera, Sound with its sources and blank clips, and
// Game), runs the frame loop for a few seconds of game time and prints the engine's log, which
// names the scene that Game asks for.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Debug.echo = true;
        SceneManager.buildScenes.AddRange(new[] { "Game", "Flash", "Main", "Chapter", "End", "Game1", "Game2", "Game3", "Game4", "Tips", "Tips4" });
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name + " (build index " + scene.buildIndex + ")");

        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();

        GameObject sound = new GameObject("Sound");
        Sound s = sound.AddComponent<Sound>();
        s.sounds = Enumerable.Range(0, 100).Select(i => new AudioClip { name = "clip" + i }).ToArray();
        s.auSources = new[] { sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>() };

        new GameObject("Game").AddComponent<Game>();

        Engine.Run(3f);
        Console.WriteLine("sound=" + PlayerPrefs.GetInt("sound") + " flash=" + PlayerPrefs.GetInt("flash"));
        Console.WriteLine("errors: " + Engine.errors.Count);
    }
}
