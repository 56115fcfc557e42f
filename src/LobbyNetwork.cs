/*
 * Declares a Netcode network behaviour with no members of its own.
 */
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

public class LobbyNetwork : NetworkBehaviour
{
    
}
