/*
 * Runs the sign-in panel. A guest sign-in calls GameManager.Login with a null account. A MetaMask
 * sign-in sends a request through WebGLInteract and hides the panel. The account comes back later
 * through LoginMetaMaskSuccess, which passes it to Login.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

namespace valbedex
{
    public class SigninUI : MonoBehaviour
    {
        [SerializeField]
        private GameManager _gameManager;

        [SerializeField]
        private Button _btnSignMetamask;

        [SerializeField]
        private Button _btnSignGuess;
        // Start is called before the first frame update
        void Start()
        {
            _btnSignGuess.onClick.AddListener(() => LoginAsGuest());
            _btnSignMetamask.onClick.AddListener(() => LoginMetaMask());
        }

        void LoginMetaMask()
        {
            WebGLInteract.Instance.Send_LoginMetaMask();
            // Hides the panel before any reply, so a failed request needs another component to
            // show the sign-in panel again.
            this.gameObject.SetActive(false);
        }


        /// <summary>
        /// Public so the account result can be delivered from outside this class.
        /// </summary>
        public void LoginMetaMaskSuccess(string account)
        {
            
            _gameManager.Login(account);
            this.gameObject.SetActive(false);
        }

        void LoginAsGuest()
        {
            // A null account marks a guest login.
            _gameManager.Login(null);
            this.gameObject.SetActive(false);
        }
    }
}
