/*
 * Shows a login error message passed to Notify; the OK button hides this panel and brings the
 * sign-in panel back.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace valbedex
{
    public class LoginErrorUI : MonoBehaviour
    {
        [SerializeField]
        private SigninUI _signUI;

        [SerializeField]
        private Button _okBtn;
        [SerializeField]
        private TextMeshProUGUI _errorText;

        void Start()
        {
            _okBtn.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
                _signUI.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Only sets the text and does not activate this panel.
        /// </summary>
        public void Notify(string err)
        {
            _errorText.text = err;
        }
    }
}
