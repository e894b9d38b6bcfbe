/*
 * The first time a player collider owned by this peer enters, it sends level and WarpText to
 * GotAGuy on the NetCom object, on the server.
 */
using UnityEngine;

[System.Serializable]
public class WarpPipe : MonoBehaviour
{
    public string level;
    public string WarpText;
    private bool sent;

    void OnTriggerEnter(Collider c)
    {
        if (!sent && c.CompareTag("Player") && c.networkView.isMine)
        {
            sent = true;
            GameObject.FindGameObjectWithTag("NetCom").networkView.RPC("GotAGuy", RPCMode.Server, level, WarpText);
        }
    }
}
