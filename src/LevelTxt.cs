/*
 * Sets this object's TextMesh text through an RPC, and Activate turns its renderer on.
 */
using UnityEngine;

[System.Serializable]
public class LevelTxt : MonoBehaviour
{
    [RPC]
    void settext(string s)
    {
        ((TextMesh)GetComponent(typeof(TextMesh))).text = s;
    }

    void Activate()
    {
        renderer.enabled = true;
    }
}
