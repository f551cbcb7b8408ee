using InControl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mirrors a hold timer as a radial fill and picks the button icon. With mainMenuMan set, the menu
/// timers are used and gMan is ignored.
/// </summary>
public class RadialFillButtonController : MonoBehaviour
{
    //******** Components ********

    public MainMenuManager mainMenuMan;
    public GameManager gMan;
    public Image loadingBar;


    //******** Private Variables ********

    private float currentAmount;

    public Animator buttonAnimator;


    //******** Private Variables ********

    // Public float to assign which button we should be referring to.
    // 0 = Confirm
    // 1 = Tutorial
    // 3 = Back
    public int iconToShow = 3;


    // Update is called once per frame
    void Update()
    {
        bool visible = true;

        // Any value other than 3 takes the confirm branch, so 0 and 1 share confirmButtonTimer. In
        // game the back icon never updates currentAmount and keeps its last value, 0 at first.
        if (iconToShow == 3)    // Back
        {
            // If it is the main menu...
            if (mainMenuMan != null)
            {
                // Set the amount to the appropriate amount from the main menu manager.
                currentAmount = mainMenuMan.backButtonTimer;
            }
        }
        else    // Tutorial and Confirm
        {
            // If it is the main menu...
            if (mainMenuMan != null)
            {
                // Set the amount to the appropriate amount from the main menu manager.
                currentAmount = mainMenuMan.confirmButtonTimer;


                // If the mainmenu is in character select and the character hasn't been confirmed yet,
                // OR the current iconToShow is for the tutorial and the game is player select/not the main splash screen, then show the icons.
                if (iconToShow == 1 && mainMenuMan.playerSelectConfirm.activeInHierarchy == false)
                {
                    // The tutorial icon is hidden and scaled to zero until playerSelectConfirm is
                    // active in the hierarchy.
                    visible = false;

                    // Shrink the buttons to nothing.
                    gameObject.transform.localScale = new Vector3(0, 0, 0);
                }
                else
                {

                    // Enlarge the buttons for clarity in the charcter select.
                    gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                }
            }
            else if (gMan != null)  // Otherwise, if this is an ingame showing...
            {
                //Set the amount to the appropriate amount from the GameManager
                currentAmount = gMan.confirmButtonTimer;
            }
        }

        // Set the radial fill to the current amount.
        loadingBar.fillAmount = currentAmount;


        // Set the animation/icon type to display.
        buttonAnimator.SetBool("IconsVisible", visible);
        buttonAnimator.SetInteger("ButtonNum", iconToShow);


        // forcePSIcons is only read from the main menu manager. In game, the icon choice rests on
        // the first joystick name alone.
        bool forcePSIconBool = false;

        // Set if main menu man isn't null
        if (mainMenuMan != null)
            forcePSIconBool = mainMenuMan.forcePSIcons;

        // Controller Switching.
        if (InputManager.Devices.Count >= 1)
        {
            // If the first connected controller is a PlayStation controller, or PS icons are forced, show PS icons.
            if (UnityEngine.Input.GetJoystickNames()[0] == "Sony Computer Entertainment Wireless Controller" || forcePSIconBool == true)
            {
                // Send the correct new input type over to the animator.
                buttonAnimator.SetBool("PS_Controller", true);
                buttonAnimator.SetBool("XB_Controller", false);
            }
            else
            {
                buttonAnimator.SetBool("PS_Controller", false);
                buttonAnimator.SetBool("XB_Controller", true);
            }
        }
        else
        {
            // Send the correct new input type over to the animator.
            buttonAnimator.SetBool("PS_Controller", false);
            buttonAnimator.SetBool("XB_Controller", false);
            // With no InControl device, the keyboard icon is requested. EscIcon is only ever set
            // to true in this class.
            buttonAnimator.SetBool("EscIcon", true);
        }
    }
}
