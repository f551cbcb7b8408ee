using InControl;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

/// <summary>
/// One entry of the main menu list. Update redraws it every frame from selected and
/// selectionCurrent, and UpdateSelection pushes selectionCurrent into the saved data, the audio
/// levels or the chosen resolution.
/// </summary>
public class MainMenuOption : MonoBehaviour {

	// Types of interactions points come in, Selection for all of those that scroll through multiple options
	// Button for all buttons that load a new scene
	public enum Interaction {ChangeSelection, Button};

	// menu option is used to determine what animation should play when the option room is selected
	// initially it was just visual, now its being used to store values and scroll it in game
	public enum SelectedOption {MusicVol, SFXVol, ResolutionSelect, ResolutionConfirm, Credits};
	[Header("Option")]
	public SelectedOption menuOption;

	// have to get a refernce to the menu manager so we can turn on and off the other list elements when one is selected
	// as well as pass the selection data between the seperate scripts
	[Space(10)]
	public MainMenuManager menuManager;

	// determines if this element of the list is currently selected
	public bool selected = false;

	// determines what type of control this room has, Selection is for the control/audio settings, which have left/ right buttons to scroll
	//button is for play game, training and the controls.
	public Interaction interactionType;
	// the minimum and maximum values that can exist for each of the options 
	// and an int that tracks which of the choices is selected
	// this helps the overall animation controller for the menu, along with the other GameObjects of the list
	public int selectionMin;
	public int selectionMax;

	public int selectionCurrent;

	// All the visual components of the menu option
	// includes the Indicators that preceed the text, the arrow that checks for selection type
	// and the rooms text and text material to get the glow affect.
	[Header("Visuals")]
	public Transform selectPoint;
	public TextMeshPro optionText;
	public Material textBaseMat, textGlowMat;
	public Animator arrowForward;
	public Animator arrowBack;
	public Transform indicator;




	void Update () {

		//Toggling the Arrow Animations
		if (arrowForward != null && arrowBack != null){
			arrowForward.SetBool("Active", selected);
			arrowBack.SetBool("Active", selected);
			
			if (selected) {
				// if the selection is at the first or max value for this selection, dont show the corresponding direction arrow
				if (selectionCurrent == 0) {
						arrowBack.SetBool("Active", false);
				}
				
				if (selectionCurrent == selectionMax) {
						arrowForward.SetBool("Active", false);
				}
				
			}
		}

		// text color toggling
		if (selected){
			optionText.fontMaterial = textGlowMat;
		}
		else {
			optionText.fontMaterial = textBaseMat;
		}

		// The confirm text is full white only while a chosen resolution differs from the applied
		// one, and half transparent otherwise.
		if (menuOption == SelectedOption.ResolutionConfirm) {
			if (menuManager.selectedRes != menuManager.currentRes) {
				optionText.color = Color.white;
			}
			else {
				optionText.color = new Color(1, 1, 1, .5f);
			}

		}

	}

	// code to handle moving the list selection on x Axis input
	public void UpdateSelection() {
		
		if (menuOption == SelectedOption.MusicVol) {
			
			// updating stats to next save
			menuManager.savedDataScript.musicVolume = selectionCurrent;
			
			// Zero is forced down to -80 rather than following the formula. Every other step maps
			// to -20 + 2 per step, so 1 gives -18, 5 gives -10 and 10 gives 0.
			if (selectionCurrent == 0) {
				menuManager.savedDataScript.GetComponentInChildren<AudioManager>().SetMusicLvl(-80.0f);
			} else {
				menuManager.savedDataScript.GetComponentInChildren<AudioManager>().SetMusicLvl(-20 + (selectionCurrent * 2));
			}
			
			//animation
			indicator.localPosition = new Vector3(selectionCurrent/2.0f, 0.0f, 0.0f);
		}
		else if (menuOption == SelectedOption.SFXVol) {
			
			// updating stats to next save
			menuManager.savedDataScript.sfxVolume = selectionCurrent;
			
			if (selectionCurrent == 0) {
				menuManager.savedDataScript.GetComponentInChildren<AudioManager>().SetSFXLvl(-80.0f);
			} else {
				menuManager.savedDataScript.GetComponentInChildren<AudioManager>().SetSFXLvl(-20 + (selectionCurrent * 2));
			}
			
			//animation
			indicator.localPosition = new Vector3(selectionCurrent/2.0f, 0.0f, 0.0f);
		}
		else if (menuOption == SelectedOption.ResolutionSelect) {
			// tracking selected resolution in system
			menuManager.selectedRes = selectionCurrent;
			
			// selectionCurrent is used directly as an index into resOptions, so it must stay
			// within that list's bounds.
			indicator.gameObject.GetComponent<TextMeshPro>().text = menuManager.resOptions[selectionCurrent].x.ToString() + " x " + menuManager.resOptions[selectionCurrent].y.ToString();
		}
	}

	// code to handle a click on selection
	public void InteractWithSelection() 
	{

		if (menuOption == SelectedOption.ResolutionConfirm) {
			// if the current and selected resolutions are the same, nothing to do, else
			// set the current res, the screen res accordingly
			if (menuManager.currentRes != menuManager.selectedRes) {
				// currentRes is updated before the resize, which makes Update dim the confirm text
				// again on the next frame. The fullscreen state is kept as it is.
				menuManager.currentRes = menuManager.selectedRes;
				Screen.SetResolution((int)menuManager.resOptions[menuManager.selectedRes].x, 
				(int)menuManager.resOptions[menuManager.selectedRes].y, 
				Screen.fullScreen);
			} else {
				return;
			}
			
		}
	
		// manage to open the credits
		if (menuOption == SelectedOption.Credits) {
			menuManager.guiMode = "Credits";
		}

	}
}
