// Stand-in for the touch-pad Joystick script of Unity's mobile assets: only the position the player reads.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public Vector2 position;
}
