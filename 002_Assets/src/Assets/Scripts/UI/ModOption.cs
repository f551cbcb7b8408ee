/*
 * Renders one option row whose value is currentModState, an index into states, and each frame
 * re-checks other rows' values to see if this row is disabled or one of its values is locked out.
 * Conditions look rows up in menuManager.modOptions by index, so this row's look depends on its
 * siblings' current states. Disabled rows turn grey with no arrows; otherwise arrows show only
 * while selected and hide at either end of the range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ModOption : MonoBehaviour
{
    public MainMenuManager menuManager;

	public bool selected;

	public TextMeshPro modHeader;

	[Header("State Variables")]
    public Animator arrowForward;
    public Animator arrowBack;
    public int currentModState;
    public bool modDisabled;
    public bool stateLocked;
    public int lockingStateNum;

    [Header("Text Materials")]
    public Material textBaseMat;
    public Material textGlowMat;

    public List<TextMeshPro> states = new List<TextMeshPro>();

    [Header("Deactivate Conditions")]
    public List<DeactivateCondition> conditions = new List<DeactivateCondition>();

    private void Update()
    {
        // Both flags reset every frame, so a condition that stops matching frees the row; if
        // several lockout conditions match, the last one in the list sets lockingStateNum.
        modDisabled = false;
        stateLocked = false;
        foreach (DeactivateCondition condition in conditions)
        {
            if (menuManager.modOptions[condition.conModNum].currentModState == condition.conModState)
            {
                if (condition.disableInteraction)
                    modDisabled = true;

                if (condition.lockoutState)
                {
                    stateLocked = true;
                    lockingStateNum = condition.lockoutStateNum;
                    // Moves the row off a locked value back to state 0, e.g. lockoutStateNum 2
                    // with currentModState 2 becomes 0.
                    if (currentModState == lockingStateNum)
                        currentModState = 0;
                }
            }
        }

        if (modDisabled)
        {
            arrowForward.SetBool("Active", false);
            arrowBack.SetBool("Active", false);

            modHeader.fontMaterial = textBaseMat;
            modHeader.color = new Color(0.4f, 0.4f, 0.4f, 1);

            for (int s = 0; s < states.Count; s++)
            {
                states[s].fontMaterial = textBaseMat;
                states[s].color = new Color(0.4f, 0.4f, 0.4f, 1);
            }
            return;
        }
        else
        {
            modHeader.color = Color.white;
        }
      
        arrowForward.SetBool("Active", selected);
        arrowBack.SetBool("Active", selected);

        if (selected)
        {
            // With three states, state 0 hides the back arrow and state 2 hides the forward one.
            if (currentModState == 0)
                arrowBack.SetBool("Active", false);

            if (currentModState == states.Count - 1)
                arrowForward.SetBool("Active", false);

			modHeader.fontMaterial = textGlowMat;
        }
        else
        {
            modHeader.fontMaterial = textBaseMat;
        }

        for (int s = 0; s < states.Count; s++)
        {
            // A locked state is dark red; the current state is white and glows only while the row
            // is selected.
            if (stateLocked && s == lockingStateNum)
            {
                states[s].fontMaterial = textBaseMat;
                states[s].color = new Color(0.6f, 0.1f, 0.1f, 1);
            }
            else
            {
                states[s].fontMaterial = textBaseMat;
                states[s].color = new Color(0.4f, 0.4f, 0.4f, 1);
                if (s == currentModState)
                {
                    states[s].color = Color.white;
                    if (selected)
                        states[s].fontMaterial = textGlowMat;
                }
            }
        }
    }
}

[System.Serializable]
public class DeactivateCondition
{
    public int conModNum;
    public int conModState; //When the other port is on this state

    public bool disableInteraction; //cant be clicked on if true
    public bool lockoutState; //state is locked if true
    public int lockoutStateNum;
}
