using UnityEngine;

public class ScrollingBackgroundController : MonoBehaviour
{
    public Material animatedMaterial;

    private Vector2 camTextureOffset;

    private Camera mainCam;

    public bool moveConstantly;

    private Vector2 moveAmount = Vector2.zero;

    // Use this for initialization
    void Start ()
    {
        mainCam = Camera.main;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // A camera move of 500 units shifts the texture by one full offset unit, which gives the
        // parallax.
        camTextureOffset = new Vector2(mainCam.transform.position.x / 500, mainCam.transform.position.y / 500);

        // 0.1 per second adds one full horizontal wrap every 10 seconds.
        if (moveConstantly == true)
        {
            // Add to the move amount on the horizontal direction.
            moveAmount = moveAmount + new Vector2(0.1f * Time.deltaTime, 0);
        }

        animatedMaterial.SetTextureOffset("_MainTex", camTextureOffset + moveAmount);
	}
}
