/*
 * Starts networking in one of four ways: a batch-mode build starts a dedicated server at once, a
 * button starts one by hand, Login connects as a client, and StartGame hosts. Every route except
 * hosting installs ApprovalCheck first, which admits each connection and spawns its player at the
 * spawn point.
 */
using System;
using System.Text.RegularExpressions;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace valbedex
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance;

        /// <summary>
        /// Wallet account passed to Login; it is null when the login has no account.
        /// </summary>
        public string Account;
        [SerializeField] private GameObject _spawnPos;

        public bool IsMetamaskLogin;

        [SerializeField] private Button _startServerBtn;
        [SerializeField] private GameObject _ingameUI;
        [SerializeField] private string _serverAddress = "203.0.113.10";

        // Start is called before the first frame update
        void Start()
        {
            Application.targetFrameRate = 60;
            if (Instance == null)
            {
                Instance = this;
            }
            
            // The approval callback is set before StartServer so that it applies to incoming
            // connections.
            _startServerBtn.onClick.AddListener(() =>
            {
                NetworkManager.Singleton.ConnectionApprovalCallback = ApprovalCheck;
                NetworkManager.Singleton.StartServer();
            });

            if (Application.isBatchMode)
            {
                UnityTransport utpRef = (UnityTransport)NetworkManager.Singleton.NetworkConfig.NetworkTransport;
                // The address is stripped to letters, digits and dots before use, and the port is
                // fixed at 7777.
                if (utpRef)
                    utpRef.SetConnectionData(Sanitize(_serverAddress), 7777);

                NetworkManager.Singleton.ConnectionApprovalCallback = ApprovalCheck;
                NetworkManager.Singleton.StartServer();
                Debug.Log("Server Starting...");
            }
        }

        public void Login(string account = null)
        {
            IsMetamaskLogin = account != null;
            Account = account;

            UnityTransport utpRef = (UnityTransport)NetworkManager.Singleton.NetworkConfig.NetworkTransport;
            if (utpRef)
                utpRef.SetConnectionData(Sanitize(_serverAddress), 7777);

            NetworkManager.Singleton.ConnectionApprovalCallback = ApprovalCheck;
            // The in-game UI is shown only if the client starts, so a failed start leaves it
            // hidden.
            if (NetworkManager.Singleton.StartClient())
            {
                _ingameUI.SetActive(true);
            }
        }

        void ApprovalCheck(NetworkManager.ConnectionApprovalRequest request,
            NetworkManager.ConnectionApprovalResponse response)
        {
            response.Position = _spawnPos.transform.position;
            response.Rotation = _spawnPos.transform.rotation;
            response.CreatePlayerObject = true;
            response.Approved = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButton(0))
            {
                // Clicks over UI elements are ignored so buttons stay usable. A click anywhere
                // else locks and hides the cursor until Escape is pressed.
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }

        public void StartGame()
        {
            NetworkManager.Singleton.StartHost();
        }

        static string Sanitize(string dirtyString)
        {
            // For example, a trailing newline or space is dropped, and "my-host" becomes "myhost"
            // because hyphens are removed too.
            return Regex.Replace(dirtyString, "[^A-Za-z0-9.]", "");
        }
    }
}
