/*
 * Networked player that gives its owner a random guest name, attaches the camera and registers
 * itself as the local player. Name changes reach every client through a network variable that
 * updates a floating label. Dances play at once on the owner, then go through a server RPC to a
 * client RPC that plays them on the other clients.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.Collections;
using Unity.Netcode;
using Unity.Netcode.Components;
using UnityEngine;

namespace valbedex
{

    public enum AuthorityMode
    {
        Server,
        Client
    }
    public class Player : NetworkBehaviour
    {
        /// <summary>
        /// Set only by the first player spawned with local ownership, and never cleared here.
        /// </summary>
        public static Player Instance;

        [SerializeField]
        private TextMeshPro _nameText;

        /// <summary>
        /// Every client can read the value, but only the owning client can write it.
        /// </summary>
        public NetworkVariable<FixedString64Bytes> PlayerName = new NetworkVariable<FixedString64Bytes>(default(FixedString64Bytes), NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Owner);

        private const string characters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        [SerializeField]
        private Animator _animator;


        public override void OnNetworkSpawn()
        {
            base.OnNetworkSpawn();
            if (IsOwner)
            {
                // For example "Guess " followed by five characters drawn from the 62 letters and
                // digits.
                PlayerName.Value = "Guess " + GenerateRandomString(5);

                var cameraLookPoint = Resources.Load<GameObject>("Camera/LookPoint");
                var lookpoint = Instantiate(cameraLookPoint);
                lookpoint.GetComponent<TargetLookPoint>().TargetFollow = transform;
                // Needs CameraManager.Instance to exist before the owner spawns.
                CameraManager.Instance.SetFollow(lookpoint.transform);

                if (Instance == null)
                {
                    Instance = this;
                }
            }

            PlayerName.OnValueChanged += OnNameChanged;
            // Sets the label from the value already present at spawn, since the change callback
            // fires only on later changes.
            _nameText.text = PlayerName.Value.ToString();
        }


        private void OnNameChanged(FixedString64Bytes previous, FixedString64Bytes current)
        {
            _nameText.text = PlayerName.Value.ToString();
        }

        IEnumerator SetInfo()
        {
            yield return new WaitForSeconds(1f);

        }

        public void PlayDance(string nameDance)
        {
            if (IsOwner)
            {
                // Plays the state on animator layer 4 from normalized time 0, so it restarts even
                // if it is already playing.
                _animator.Play(nameDance, 4, 0);
                PlayDance_ServerRpc(nameDance);
            }
        }

        [ServerRpc]
        public void PlayDance_ServerRpc(string nameDance)
        {
            PlayDance_ClientRpc(nameDance);
        }

        [ClientRpc]
        public void PlayDance_ClientRpc(string nameDance)
        {
            // The owner skips this because it already played the dance locally before sending the
            // RPC.
            if (!IsOwner)
            {
                _animator.Play(nameDance, 4, 0);
            }
        }

        private string GenerateRandomString(int length)
        {
            System.Random random = new System.Random();
            char[] stringChars = new char[length];

            for (int i = 0; i < length; i++)
            {
                // Next with the string's length returns an index from 0 to 61.
                stringChars[i] = characters[random.Next(characters.Length)];
            }

            return new string(stringChars);
        }


    }


}
