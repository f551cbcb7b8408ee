using UnityEngine;

public class RotateBackground : MonoBehaviour
{
    /// <summary>
    /// Degrees per frame at 60 fps. 0.1 here turns 6 degrees per second at any frame rate.
    /// </summary>
    public Vector3 backSpin = new Vector3 (0, 0, 0.1f);

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        transform.Rotate(backSpin * 60f * Time.deltaTime); // backSpin is per frame at 60 fps
	}
}
