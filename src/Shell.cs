/*
 * Moves a shell that sits still under the tag Shellx or slides sideways under the tag Shell.
 * HitTop starts a still shell or stops a sliding one, and a side contact turns it around. It falls
 * under gravity, and each move goes through its CharacterController.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CharacterController))]
public class Shell : MonoBehaviour
{
    public bool toast;
    public bool Release;
    public GameObject Held;
    public float speed = 12;
    public float gravity = 20;
    private float slide;
    private float fall;
    private CollisionFlags flags;

    void Awake()
    {
        tag = "Shellx";
    }

    [RPC]
    void Direction(float d)
    {
        // The slide runs against the sign of d: a d of 1 gives a slide of -1, and a d of zero or
        // less gives 1.
        slide = d > 0 ? -1 : 1;
        tag = "Shell";
    }

    [RPC]
    void Released()
    {
        Release = true;
    }

    void HitTop(float normalx)
    {
        if (slide == 0)
            Direction(normalx < 0 ? -1 : 1);
        else
        {
            slide = 0;
            Release = false;
            tag = "Shellx";
        }
    }

    void ToastMe()
    {
        toast = true;
        Destroy(gameObject);
    }

    void Update()
    {
        if ((flags & CollisionFlags.Sides) != 0)
            slide = -slide;
        if ((flags & CollisionFlags.Below) != 0)
            fall = 0;
        fall -= gravity * Time.deltaTime;
        Vector3 move = new Vector3(slide * speed, fall, 0);
        flags = ((CharacterController)GetComponent(typeof(CharacterController))).Move(move * Time.deltaTime);
    }
}
