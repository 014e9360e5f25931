/*
 * Floating text message that fades by setting its text material's alpha to coef and keeping its
 * color, so a coef of 0 is invisible and 1 is opaque.
 */
using UnityEngine;

public class UpSimpleMessage : UpItem {

	public GameObject text;


	// some functions for change color
	protected override void ChangeInUpdate(float coef)
	{

		// text
		if (text != null) {
			text.GetComponent<Renderer>().material.color = new Color(text.GetComponent<Renderer>().material.color.r,text.GetComponent<Renderer>().material.color.g,text.GetComponent<Renderer>().material.color.b, coef);
		}

	}


	// make upwindow
	// call this after instantiate
	public void MakeGui (GuiStructures.GuiSimpleString information)
	{

		text.GetComponent<TextMesh>().text = information.simpleString;

		// This multiplies the current scale, so calling MakeGui twice with scaleCoef 2 makes the
		// message four times larger.
		transform.localScale = transform.localScale * information.scaleCoef;
						
	}
}
