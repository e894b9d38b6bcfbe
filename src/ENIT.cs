/*
 * An empty serializable component: attaching it adds a type that can be looked up, but no
 * behaviour.
 */
using UnityEngine;

[System.Serializable]
public class ENIT : MonoBehaviour
{
}
