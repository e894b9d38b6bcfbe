using UnityEngine;

/// <summary>
/// With duration 2 the platform reaches posEnd at 2 seconds of fixed time and is back at start at
/// 4.
/// </summary>
[System.Serializable]
public class PlatformTrigger : MonoBehaviour {
    
    /// <summary>
    /// How many seconds the platform takes to move to its end position (there and back).
    /// </summary>
    public float duration = 1f;
    /// <summary>
    /// Set to true to disable the z axis movement.
    /// </summary>
    public bool is2D = true;
    
    /// <summary>
    /// The distance the platform will move.
    /// </summary>
    public Vector3 posEndDistance;
    
    private Vector3 posStart;
    private Vector3 posEnd;
	
    
    /// <summary>
    /// Positions are read once here, so later edits to posEndDistance or is2D are ignored.
    /// </summary>
    public void Start () {

        // Position current
        this.posStart = transform.localPosition;
        
        // Disable Z axis?
        if (this.is2D)
		{
            // This keeps posEnd.z at the start depth.
            posEndDistance.z = 0;
		}
        
        // Setup end position
        this.posEnd.x = (transform.localPosition.x) + this.posEndDistance.x;
        this.posEnd.y = (transform.localPosition.y) + this.posEndDistance.y;
        this.posEnd.z = (transform.localPosition.z) + this.posEndDistance.z;

    }
    
    
    /// <summary>
    /// Moves the transform between its start and end position.
    /// Since we need every calculation to run at the same rate, this function is placed on the FixedUpdate function.
    /// </summary>
    public void FixedUpdate ()
	{
        // Ping-pong between 0 and the duration value
        float lerp = Mathf.PingPong(Time.fixedTime, this.duration) / this.duration;
        
        // Move from one position to the other
        transform.localPosition = Vector3.Lerp(this.posStart, this.posEnd, lerp);
        
    }
}
