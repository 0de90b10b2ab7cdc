// The start: plays the engine's part, builds the scene and runs the player frame by frame.
using System;
using System.Linq;
using Cinemachine;
using UnityEngine;

public class Program
{
    /// <summary>
    /// Rebuilds the whole scene: a player with child markers for the camera, a floor collider under
    /// its feet, an optional slope or roof, the main camera and a virtual camera that follows the
    /// child named follow. Any ground value other than "slope" or "roof" gives a flat floor.
    /// </summary>
    public static playerController Scene(string ground)
    {
        // Emptying the static list drops every object from an earlier call, so Find and the
        // collider scans see only this scene.
        GameObject.scene.Clear();
        GameObject player = Add("player", new Vector3(5, 0, 5));
        player.AddComponent<CharacterController>();
        Add("cameraStartPos", new Vector3(0, 1.6f, 0), player);
        Add("cameraTargetPos", new Vector3(0, 0.8f, 0), player);
        GameObject follow = Add("follow", new Vector3(0, 1.6f, 0), player);
        playerController controller = player.AddComponent<playerController>();
        controller.noiseIdle = new NoiseSettings { name = "idle" };
        controller.noiseWalk = new NoiseSettings { name = "walk" };
        controller.noiseSprint = new NoiseSettings { name = "sprint" };
        GameObject floor = Add("floor", player.transform.position);
        floor.AddComponent<Collider>();
        if(ground == "slope")
        {
            // A 60 degree pitch turns the floor's up to about (0, 0.5, 0.87), so downhill runs
            // toward +z.
            floor.transform.localEulerAngles = new Vector3(60, 0, 0);
        }
        if(ground == "roof")
        {
            // Pitched 180 degrees, the roof's up points down, so Move keeps the player's position
            // below 1.7.
            GameObject roof = Add("roof", player.transform.position + Vector3.up * 1.7f);
            roof.transform.localEulerAngles = new Vector3(180, 0, 0);
            roof.AddComponent<Collider>();
        }
        Add("Main Camera", Vector3.zero).AddComponent<Camera>().gameObject.tag = "MainCamera";
        GameObject virtualCamera = Add("CM vcamFps", Vector3.zero);
        virtualCamera.AddComponent<CinemachineVirtualCamera>().Follow = follow.transform;
        virtualCamera.AddComponent<CinemachinePOVextension>();
        // Start runs by reflection only after every object above exists.
        controller.SendMessage("Start");
        return controller;
    }

    /// <summary>
    /// Axes and held keys stay fixed for the whole batch, but keys count as pressed only on its
    /// first frame. For example, 20 frames with "Jump" see one press and 20 held frames.
    /// </summary>
    public static void Run(playerController controller, int frames, float moveX, float moveY, float mouseX, params string[] keys)
    {
        Input.axes["Horizontal"] = moveX;
        Input.axes["Vertical"] = moveY;
        Input.axes["Mouse X"] = mouseX;
        Input.held = keys;
        Transform follow = GameObject.Find("CM vcamFps").GetComponent<CinemachineVirtualCamera>().Follow;
        for (int frame = 0; frame < frames; frame++)
        {
            Input.pressed = frame == 0 ? keys : new string[0];
            controller.SendMessage("Update");
            // A coroutine started during Update takes its first step at once and its second here,
            // in the same frame.
            controller.RunCoroutines();
            // Copies the follow object's world pose onto the main camera by hand each frame.
            Camera.main.transform.localPosition = follow.position;
            Camera.main.transform.localEulerAngles = follow.eulerAngles;
        }
    }

    public static string Noise()
    {
        // Null when the noise channel has no profile set.
        return GameObject.Find("CM vcamFps").GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_NoiseProfile?.name;
    }

    public static void Main(string[] args)
    {
        // Each input line reads "frames moveX moveY mouseX key...", for example "10 0 1 0
        // LeftShift". A line with fewer than four words, or a number that fails to parse, throws
        // and ends the loop.
        playerController controller = Scene(args.Length > 0 ? args[0] : "flat");
        CharacterController body = controller.GetComponent<CharacterController>();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Run(controller, int.Parse(words[0]), float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]), words.Skip(4).ToArray());
            Console.WriteLine($"position {controller.transform.position} eye {Camera.main.transform.position} turn {controller.transform.eulerAngles.y:F1} height {body.height:F2} grounded {body.isGrounded} noise {Noise()}");
        }
    }

    /// <summary>
    /// The local position is set before the parent and kept as the offset from it. For example,
    /// cameraStartPos at (0, 1.6, 0) under the player at (5, 0, 5) sits at (5, 1.6, 5).
    /// </summary>
    private static GameObject Add(string name, Vector3 localPosition, GameObject parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.localPosition = localPosition;
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }
}
