/*
 * When a chunk wakes on the server, each direct child with a NetworkView is replaced by a local
 * Suragate prefab with the same name and pose. Any other child without a NetFwoosh component gets
 * one added.
 */
using UnityEngine;

[System.Serializable]
public class OnChunkLoad : MonoBehaviour
{
    void Awake()
    {
        if (Network.isServer)
        {
            foreach (Transform c in this.transform)
            {
                if (c.networkView != null)
                {
                    GameObject o = (GameObject)Instantiate(Resources.Load("Suragate"), c.position, c.rotation);
                    o.name = c.name;
                    Destroy(c.gameObject);
                }
                else if (c.GetComponent(typeof(NetFwoosh)) == null)
                {
                    c.gameObject.AddComponent(typeof(NetFwoosh));
                }
               
            }
        }
    }
}
