/*
 * While walking is set, walks the object left or right at speed, turns it around on side contact
 * and lets it fall under gravity. StartWalking and StopWalking switch walking on and off.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CharacterController))]
public class walkaround : MonoBehaviour
{
    public bool left = true;
    public bool walking;
    public float speed = 3;
    public float gravity = 20;
    private float fall;
    private CollisionFlags flags;

    void StartWalking()
    {
        walking = true;
    }

    void StopWalking()
    {
        walking = false;
    }

    void Update()
    {
        if (walking)
        {
            // The flags come from the previous frame's Move, so a wall hit turns the walker one
            // frame later.
            if ((flags & CollisionFlags.Sides) != 0)
                left = !left;
            if ((flags & CollisionFlags.Below) != 0)
                fall = 0;
            fall -= gravity * Time.deltaTime;
            Vector3 move = new Vector3(left ? -speed : speed, fall, 0);
            flags = ((CharacterController)GetComponent(typeof(CharacterController))).Move(move * Time.deltaTime);
        }
    }
}
