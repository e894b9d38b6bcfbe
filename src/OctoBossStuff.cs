/*
 * On wake, the server network-spawns OctoSub here. WarpOut, which OctoSub's Toastify sends,
 * enables the warp on every peer and the warp island on the server only.
 */
using UnityEngine;

[System.Serializable]
public class OctoBossStuff : MonoBehaviour
{
    public GameObject OctoSub;
    public GameObject warp;
    public GameObject warpisland;
    public GameObject musicobj;
    void Awake()
    {
        if (Network.isServer)
            Network.Instantiate(OctoSub,this.transform.position,this.transform.rotation,0);
    }
    void WarpOut()
    {
        warp.SetActiveRecursively(true);
        if (Network.isServer)
            warpisland.SetActiveRecursively(true);
    }
}
