using UnityEngine;

[System.Serializable]
public class OnChunkLoad : MonoBehaviour
{
    void Awake()
    {
        if (Network.isServer)
        {
            Transform c;
            foreach (Transform child in this.transform)
            {
                c = child;
                if (c.networkView != null)
                {
                    GameObject o = (GameObject)Resources.Load("Suragate");
                    o.name = c.name;
                    Instantiate(o, c.position, c.rotation);
                    Destroy(c.gameObject);
                }
                else if ((NetFwoosh)c.GetComponent(typeof(NetFwoosh)) == null)
                {
                    c.gameObject.AddComponent(typeof(NetFwoosh));
                }
               
            }
        }
    }
}
