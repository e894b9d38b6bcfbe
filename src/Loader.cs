/*
 * Loads the named resource and returns it cast to a GameObject.
 */
using UnityEngine;

[System.Serializable]
public class Loader : MonoBehaviour
{
    public virtual GameObject Load(string name)
    {
        return (GameObject)Resources.Load(name);
    }
}
