/*
 * Swaps a menu entry's font material between a base and a glow material as it is selected or
 * deselected, starting on the base; entries without text are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuItem : MonoBehaviour
{
	public Transform selectPoint;

	[Space(10)]
	public Image image;

	[Space(10)]
	public TextMeshProUGUI text;

	[Space(2)]
	[SerializeField] private Material textBaseMat;
	[SerializeField] private Material textGlowMat;

	private void Awake()
	{
		if (text != null)
			text.fontMaterial = textBaseMat;
	}

	public void Selected(bool isSelected)
	{
		if (isSelected)
		{
			if (text != null)
				text.fontMaterial = textGlowMat;
		}
		else
		{
			if (text != null)
				text.fontMaterial = textBaseMat;
		}
	}
}
