/*
 * On start, sets the animator bool named by _nameAnim to true.
 */
using UnityEngine;

namespace valbedex
{
    public class NPCController : MonoBehaviour
    {
        [SerializeField] private Animator _anim;
        [SerializeField] private string _nameAnim;

        public void Start()
        {
            _anim.SetBool(_nameAnim, true);
        }
    }
}
