/*
 * On start, the server spawns over the network the resource named like this object with (Clone)
 * removed; every peer then destroys this object.
 */
using UnityEngine;

[System.Serializable]
public class Suragate : MonoBehaviour
{
    void Start()
    {
        if (Network.isServer)
        {
            GameObject real = (GameObject)Resources.Load(name.Replace("(Clone)", string.Empty));
            Network.Instantiate(real, transform.position, transform.rotation, 0);
        }
        Destroy(gameObject);
    }
}
