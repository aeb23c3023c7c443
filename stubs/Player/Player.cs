// Plays the Unity engine's part, and no more: builds the one scene, runs frames of 1/60 s and takes
// commands on standard input ("wait S", "space", "click X Y"). It prints the GUI lines drawn, headed
// by the game time, whenever they change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
int frame = 0;
string shown = null;
Time.deltaTime = 1 / 60f;
LoadLevel();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ');
    if (words[0] == "wait")
    {
        for (int i = (int)Math.Round(float.Parse(words[1]) * 60); i > 0; i--)
        {
            Frame();
        }
    }
    else if (words[0] == "space")
    {
        Input.jumpDown = true;
        Frame();
    }
    else if (words[0] == "click")
    {
        GUI.clickX = float.Parse(words[1]);
        GUI.clickY = float.Parse(words[2]);
        Frame();
    }
}

// Scene 0: the camera with the pulse sound, and the orb.
void LoadLevel()
{
    GameObject.scene.Clear();
    GameObject camera = new GameObject { tag = "MainCamera" };
    camera.AddComponent<Camera>();
    camera.AddComponent<AudioSource>().clip = new AudioClip { name = "pulse" };
    camera.AddComponent<InputManager>();
    GameObject orb = new GameObject();
    orb.AddComponent<Renderer>();
    orb.AddComponent<Light>();
    Pulse pulse = orb.AddComponent<Pulse>();
    pulse.sndPing = new AudioClip { name = "ping" };
    pulse.MyStyleBox = new GUIStyle();
    pulse.MyStyleLabel = new GUIStyle();
    Application.levelToLoad = -1;
}

void Frame()
{
    List<MonoBehaviour> behaviours = GameObject.scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
    foreach (MonoBehaviour behaviour in behaviours)
    {
        if (started.Add(behaviour))
        {
            Send(behaviour, "Start");
        }
    }
    foreach (MonoBehaviour behaviour in behaviours)
    {
        Send(behaviour, "Update");
    }
    // The Layout pass, which sees the click, then the Repaint pass.
    for (int pass = 0; pass < 2; pass++)
    {
        GUI.lines.Clear();
        foreach (MonoBehaviour behaviour in behaviours)
        {
            Send(behaviour, "OnGUI");
        }
        GUI.clickX = GUI.clickY = -1;
    }
    string drawn = string.Concat(GUI.lines.Select(l => "\n" + l));
    if (drawn != shown)
    {
        Console.WriteLine("time " + (frame / 60f).ToString("0.000") + drawn);
        shown = drawn;
    }
    Input.jumpDown = false;
    frame++;
    if (Application.levelToLoad >= 0)
    {
        LoadLevel();
    }
}

// Unity finds Start, Update and OnGUI by name, private or not.
void Send(MonoBehaviour behaviour, string method)
{
    behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
}
