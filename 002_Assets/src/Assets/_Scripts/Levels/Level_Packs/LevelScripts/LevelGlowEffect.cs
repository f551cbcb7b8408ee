using UnityEngine;

public class LevelGlowEffect : MonoBehaviour {
    /// <summary>
    /// Starts false, so the first pass fades down from the sprite's current value to minGlowAlpha.
    /// </summary>
    bool glowUp;
    /// <summary>
    /// Change per second. With the defaults, each rise or fall between 0.5 and 1 takes one second,
    /// and a full pulse takes two.
    /// </summary>
    public float glowRate = 0.5f;
    public float minGlowAlpha = 0.5f;
    /// <summary>
    /// Alpha mode resets RGB to white every frame. Colour mode copies red to all channels and
    /// forces alpha to 1, overwriting any tint.
    /// </summary>
    public bool alphaChannelBased = true;
    /// <summary>
    /// Also bounds the RGB value when alphaChannelBased is off.
    /// </summary>
    public float maxGlowAlpha = 1f;
	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
        //Excute if we are using alpha based glow
        if (alphaChannelBased) 
        {
            //Get the alpha channel value
            float thisA = this.gameObject.GetComponent<SpriteRenderer>().color.a;
            //If we are glowing, modify the alpha by the glowRate
            if (glowUp)
            {
                thisA += Time.deltaTime * glowRate;
                //Check to make sure we are not to high, if we are clean it up and usit the Up Tag
                if (thisA >= maxGlowAlpha)
                {
                    // Clamping absorbs a long frame's overshoot before the direction flips.
                    thisA = maxGlowAlpha;
                    glowUp = false;

                }
            }
            //If we are not glowing up...neg a positive rate to downn glow
            else if (!glowUp)
            {


                thisA -= Time.deltaTime * glowRate;
                //Check to make sure we are not to low, if we are clean it up and turn on the Up Tag

                if (thisA <= minGlowAlpha)
                {
                    thisA = minGlowAlpha;
                    glowUp = true;
                }

            }

            //Set the color alpha value to our new based thisA
            this.gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, thisA);
        }

        //Execute if we are not using an alpha base coloration
        if (!alphaChannelBased)
        {
            //Get the R channel value, it stand for all color channels now
            float thisCol = this.gameObject.GetComponent<SpriteRenderer>().color.r;

            //If we are glowing, we modify the color by the glowRate
            if (glowUp)
            {
                thisCol += Time.deltaTime * glowRate;
                //Check to make sure we are not to high, if we are we will cleanup the value and switch off the glowUp Tag
                if (thisCol >= maxGlowAlpha)
                {
                    thisCol = maxGlowAlpha;
                    glowUp = false;

                }
            }
            //If we are not glowing up...neg a positive rate to downn glow
            else if (!glowUp)
            {
                thisCol -= Time.deltaTime * glowRate;
                //Check to make sure we are not too low, if we are we will cleanup the value and switch on glow up Tag

                if (thisCol <= minGlowAlpha)
                {
                    thisCol = minGlowAlpha;
                    glowUp = true;
                }

            }

            //Set the color all color channel values to the value of the modified Color channel. 
            this.gameObject.GetComponent<SpriteRenderer>().color = new Color(thisCol, thisCol, thisCol, 1);
        }
    }
}
