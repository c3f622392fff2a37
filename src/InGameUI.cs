/*
 * Connects the in-game sound toggle and three dance buttons to their actions, all registered once
 * in Start. The sound button flips the audio source's mute state and shows or hides an icon to
 * match; each dance button asks the local player to play a named animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace valbedex
{
    public class InGameUI : MonoBehaviour
    {
        [SerializeField]
        private Button _soundBtn;
        [SerializeField]
        private Image _soundImg;
        [SerializeField]
        private AudioSource _soundSrc;

        [SerializeField]
        private Button _action1;
        [SerializeField]
        private Button _action2;
        [SerializeField]
        private Button _action3;


        /// <summary>
        /// Starts false and, after each click, holds the current mute state: the first click mutes
        /// and hides the icon, the second unmutes and shows it.
        /// </summary>
        private bool _playSound;
        // Start is called before the first frame update
        void Start()
        {
            _soundBtn.onClick.AddListener(() =>
            {
                _soundSrc.mute = !_playSound;
                _playSound = _soundSrc.mute;
                _soundImg.gameObject.SetActive(!_playSound);
            });

            // The null-conditional makes these clicks do nothing until a locally owned player has
            // spawned and set Instance.
            _action1.onClick.AddListener(() => Player.Instance?.PlayDance("dance1"));
            _action2.onClick.AddListener(() => Player.Instance?.PlayDance("dance2"));
            _action3.onClick.AddListener(() => Player.Instance?.PlayDance("dance3"));
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
