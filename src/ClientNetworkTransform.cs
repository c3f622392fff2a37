/*
 * Network transform whose authority is set per instance: in the default Client mode, the owning
 * client rather than the server drives the transform.
 */
using Unity.Netcode.Components;
using UnityEngine;

namespace valbedex
{
    [DisallowMultipleComponent]
    public class ClientNetworkTransform : NetworkTransform
    {
        public AuthorityMode authorityMode = AuthorityMode.Client;

        protected override bool OnIsServerAuthoritative()
        {
            return authorityMode == AuthorityMode.Server;
        }
    }
}
