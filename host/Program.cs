/*
 * Drives the game from text commands: Main builds the scene, prints the state after one frame,
 * then handles one input line at a time until input ends. Run applies a command through input
 * flags, a button, SendMessage or the camera, then always runs one frame and returns State. State
 * is a single line of " | "-separated fields that the tests match against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace valbedex;

// Unity's part: builds the main scene, then runs a frame after each command and prints the state.
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Console.WriteLine(Run("frames 1"));
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Run(line));
    }

    public static string Run(string command)
    {
        // At most four parts, so everything after the third space stays one argument: "send
        // WebGLInteract Receive_LoginError No such user" passes "No such user".
        var words = command.Split(' ', 4);
        switch (words[0])
        {
            case "click":
                // Find only sees active objects, so a button under a hidden panel is reported
                // instead of clicked.
                var button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (button == null)
                    Console.WriteLine("No active button " + words[1]);
                else
                    button.onClick.Invoke();
                break;
            case "send":
                GameObject.Find(words[1])?.SendMessage(words[2], words.ElementAtOrDefault(3));
                break;
            case "mouse":
                Input._mouseButton = true;
                // Any second word, as in "mouse ui", marks the pointer as over the UI; unlike the
                // mouse flag, which RunFrame clears, this flag stays until the next mouse command.
                EventSystem._pointerOverUI = words.Length > 1;
                break;
            case "key":
                Enum.TryParse(words[1], out Input._keyDown);
                break;
            case "look":
                var camera = CameraManager.Instance.MainCam.transform;
                camera.LookAt(camera.position + new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3])), Vector3.up);
                break;
            case "frames":
                // Runs one frame fewer than asked because the frame after the switch completes the
                // count; "frames 1" runs only that one.
                for (int i = 1; i < int.Parse(words[1]); i++)
                    PlayerLoop.RunFrame();
                break;
        }
        PlayerLoop.RunFrame();
        return State();
    }

    static string State()
    {
        var network = NetworkManager.Singleton;
        var transport = (UnityTransport)network.NetworkConfig.NetworkTransport;
        // Labels on the prefab itself are skipped because an asset is never active in the
        // hierarchy, so only spawned players appear.
        var labels = GameObject._all.Where(g => g.activeInHierarchy && g.GetComponent<FaceToCamera>()).Select(g => g.transform);
        var rig = Named("FreeLook").GetComponent<CinemachineFreeLook>();
        return string.Join(" | ",
            "open: " + string.Join(", ", new[] { "SigninUI", "WaitingUI", "LoginErrorUI", "InGameUI" }.Where(n => GameObject.Find(n))),
            $"cursor: {Cursor.lockState}, visible {Cursor.visible}",
            $"network: {(network.IsHost ? "host" : network.IsServer ? "server" : network.IsClient ? "client" : "off")} {transport}",
            "players: " + string.Join(", ", labels.Select(Describe)),
            $"camera: follows {rig.Follow?.gameObject.name}, looks at {rig.LookAt?.gameObject.name}, yaw {CameraManager.Instance.GetEuler():F0}",
            $"muted: {Named("InGameUI").GetComponent<AudioSource>().mute}, icon {(bool)GameObject.Find("SoundIcon")}",
            $"metamask: {GameManager.Instance.IsMetamaskLogin} {GameManager.Instance.Account}",
            $"error: {Named("ErrorText").GetComponent<TextMeshProUGUI>().text}");
    }

    static string Describe(Transform label)
    {
        var player = label._parent.GetComponent<Player>();
        // With nothing played on layer 4, the default tuple prints as "(, 0)".
        return $"{player.PlayerName.Value} at {label._parent.position} yaw {label._parent.eulerAngles.y:F0}, label \""
            + $"{label.GetComponent<TextMeshPro>().text}\" yaw {label.eulerAngles.y:F0}, dance {player.GetComponent<Animator>()._layers.GetValueOrDefault(4)}";
    }

    /// <summary>
    /// Unlike Find, this includes inactive objects; it throws if no object has the name.
    /// </summary>
    static GameObject Named(string name) => GameObject._all.First(g => g.name == name);
}
