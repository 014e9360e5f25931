/*
 * Adds a picture to the fading message: each fade step also sets the picture's _TintColor alpha to
 * coef, and MakeGui shows the string with a leading plus sign.
 */
using UnityEngine;

public class UpMessage : UpSimpleMessage {

	public GameObject picture;

	// some functions for change color
	protected override void ChangeInUpdate(float coef)
	{
		base.ChangeInUpdate(coef);
		// text
		if (picture != null) {
			Color tempColor = picture.GetComponent<Renderer>().material.GetColor("_TintColor");
			Color newColor = new Color(tempColor.r, tempColor.g, tempColor.b, coef);
			picture.GetComponent<Renderer>().material.SetColor("_TintColor", newColor);
		}
	}

	// make upwindow
	// call this after instantiate
	public void MakeGui (GuiStructures.GuiSimpleString information)
	{
		// This hides the non-virtual base MakeGui and does not apply scaleCoef.
		text.GetComponent<TextMesh>().text = "+" + information.simpleString;
	}
}
