/*
 * Remembers the last GameObject passed to SetLast; each call overwrites the one before.
 */
using UnityEngine;

public class EditSaveNLoad : MonoBehaviour
{
    public GameObject last;

    public virtual void SetLast(GameObject g)
    {
        last = g;
    }
}
