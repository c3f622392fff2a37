/*
 * Rebuilds the main scene from scratch. It destroys all existing objects, then creates the network
 * manager with its transport and player prefab, a spawn point, the game and camera managers, the
 * sign-in, waiting, login-error and in-game panels, and an NPC. Add fills each component's fields
 * by reflection from name–value pairs, so those names must match the fields exactly. Every panel
 * but sign-in is deactivated after it is wired, so it starts hidden.
 */
using Cinemachine;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace valbedex;

// The main scene: creates its objects and sets their serialized fields, as loading it does in Unity.
public static class Scene
{
    public static void Build()
    {
        // Iterates a copy because Destroy removes each object from the list being walked.
        foreach (var old in GameObject._all.ToArray())
            Object.Destroy(old);

        var manager = Add<NetworkManager>(New("NetworkManager"));
        manager.NetworkConfig.NetworkTransport = Add<UnityTransport>(manager.gameObject);
        var player = manager.NetworkConfig.PlayerPrefab = New("Player");
        // Keeps the prefab and its label out of Find, the frame loop and the state's player list;
        // Instantiate does not copy this flag, so spawned clones are live.
        player._asset = true;
        var label = New("Name", player);
        Add<FaceToCamera>(label);
        Add<Player>(player, "_nameText", Add<TextMeshPro>(label), "_animator", Add<Animator>(player));
        Add<ClientNetworkTransform>(player);

        var spawnPos = New("SpawnPos");
        spawnPos.transform.position = new(4, 0, -6);
        // A 90° turn about y: eulerAngles gives atan2(2·0.7071·0.7071, 1 − 2·0.5) = atan2(1, 0) =
        // 90, the yaw the tests expect.
        spawnPos.transform.rotation = new(0, 0.7071068f, 0, 0.7071068f);
        var inGame = New("InGameUI");
        var gameManager = Add<GameManager>(New("GameManager"), "_spawnPos", spawnPos, "_ingameUI", inGame,
            "_startServerBtn", Add<Button>(New("StartServerButton")), "_serverAddress", "127.0.0.1");
        Add<CameraManager>(New("CameraManager"), "MainCam", Add<Camera>(New("Main Camera")),
            "_cinemachine", Add<CinemachineFreeLook>(New("FreeLook")));
        Add<EventSystem>(New("EventSystem"));

        var signin = New("SigninUI");
        var signinUI = Add<SigninUI>(signin, "_gameManager", gameManager,
            "_btnSignGuess", Add<Button>(New("GuestButton", signin)),
            "_btnSignMetamask", Add<Button>(New("MetaMaskButton", signin)));
        Add<Button>(New("HostButton")).onClick.AddListener(gameManager.StartGame);

        var waiting = New("WaitingUI");
        var loginError = New("LoginErrorUI");
        Add<WebGLInteract>(New("WebGLInteract"), "_signUI", signinUI, "_waitingUI", waiting,
            "_loginErrUI", Add<LoginErrorUI>(loginError, "_signUI", signinUI,
                "_okBtn", Add<Button>(New("OkButton", loginError)),
                "_errorText", Add<TextMeshProUGUI>(New("ErrorText", loginError))));

        Add<InGameUI>(inGame, "_soundBtn", Add<Button>(New("SoundButton", inGame)),
            "_soundImg", Add<Image>(New("SoundIcon", inGame)), "_soundSrc", Add<AudioSource>(inGame),
            "_action1", Add<Button>(New("Dance1", inGame)), "_action2", Add<Button>(New("Dance2", inGame)),
            "_action3", Add<Button>(New("Dance3", inGame)));
        waiting.SetActive(false);
        loginError.SetActive(false);
        inGame.SetActive(false);

        var npc = New("NPC");
        Add<NPCController>(npc, "_anim", Add<Animator>(npc), "_nameAnim", "isDancing");
    }

    static GameObject New(string name, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform);
        return gameObject;
    }

    // Adds the component and sets its fields, given as pairs of name and value.
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component
    {
        var component = gameObject.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], Object.Members).SetValue(component, fields[i + 1]);
        return component;
    }
}
