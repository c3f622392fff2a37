using System.Runtime.InteropServices;
using UnityEngine;

namespace valbedex
{
    public class WebGLInteract : MonoBehaviour
    {
        public static WebGLInteract Instance;

        /// <summary>
        /// This is implemented in a browser-side plugin and is available only in WebGL builds.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void LoginWithMetamask();

        [SerializeField] private SigninUI _signUI;
        [SerializeField] private LoginErrorUI _loginErrUI;
        [SerializeField] private GameObject _waitingUI;

        private void Start()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public void Send_LoginMetaMask()
        {
            Debug.Log("Send Login!");
            _waitingUI.SetActive(true);
#if UNITY_WEBGL && !UNITY_EDITOR
            LoginWithMetamask();
#endif
        }

        /// <summary>
        /// The page calls this by name with one string, so the name and signature must stay
        /// unchanged.
        /// </summary>
        public void Receive_Account(string account)
        {
            Debug.Log("Receive_Account + " + account);

            _waitingUI.SetActive(false);
            _signUI.LoginMetaMaskSuccess(account);
        }

        /// <summary>
        /// This also hides the waiting UI, so a failed login does not leave it showing.
        /// </summary>
        public void Receive_LoginError(string err)
        {
            _waitingUI.SetActive(false);
            _loginErrUI.gameObject.SetActive(true);
            _loginErrUI.Notify(err);
        }
    }
}
