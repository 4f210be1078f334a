/*
 * Shows a touch-control hint made of two GUIText captions in the device's system language, and
 * hides it when the player leaves its trigger. Awake fills the captions once, so a language change
 * during play does not update them. OnTriggerExit then deactivates the whole hint object, which
 * also stops any further trigger callbacks on it.
 */
using System;
using UnityEngine;

[Serializable]
public class helper : MonoBehaviour
{
	private GUITexture help_gui;

	private GUIText left_text;

	private GUIText right_text;

	/// <summary>
	/// Needs children "left", "right" and "help_gui".
	/// </summary>
	public virtual void Awake()
	{
		// Find looks only at direct children by name, so a missing child makes the chained
		// GetComponent call throw, and the captions are never set.
		left_text = transform.Find("left").GetComponent<GUIText>();
		right_text = transform.Find("right").GetComponent<GUIText>();
		help_gui = transform.Find("help_gui").GetComponent<GUITexture>();
		// English is the default; each language check below replaces both texts, and any other
		// language keeps English.
		left_text.text = "Tap the left side of " + Environment.NewLine + " the screen for acceleration.";
		right_text.text = "Tap the right part " + Environment.NewLine + " of the screen for " + Environment.NewLine + " slowing down and reversing.";
		// The language is read once, and the checks are separate ifs. Since the value matches at
		// most one of them, only that branch replaces the English texts.
		SystemLanguage systemLanguage = Application.systemLanguage;
		if (systemLanguage == SystemLanguage.Russian)
		{
			left_text.text = "Нажмите на левую " + Environment.NewLine + " половину экрана " + Environment.NewLine + " для ускорения.";
			right_text.text = "Нажмите на правую часть " + Environment.NewLine + " экрана для торможения " + Environment.NewLine + " и движения назад.";
		}
		if (systemLanguage == SystemLanguage.French)
		{
			left_text.text = "Appuyez sur la moitié " + Environment.NewLine + "gauche de l'écran pour accélérer.";
			right_text.text = "Appuyez sur la moitié " + Environment.NewLine + "droite de l'écran pour" + Environment.NewLine + " freiner et reculer.";
		}
		if (systemLanguage == SystemLanguage.German)
		{
			left_text.text = "Klicken Sie zur " + Environment.NewLine + "Beschleunigung auf die linke " + Environment.NewLine + " Hälfte des Bildschirms.";
			right_text.text = "Klicken Sie, um zu bremsen " + Environment.NewLine + "und rückwärts zu fahren, " + Environment.NewLine + "auf die rechte " + Environment.NewLine + " Hälfte des Bildschirms.";
		}
		if (systemLanguage == SystemLanguage.Chinese)
		{
			left_text.text = "为了加速按屏幕的左一半";
			right_text.text = "为了刹车和往回走" + Environment.NewLine + "加速按屏幕的友一半";
		}
		if (systemLanguage == SystemLanguage.Italian)
		{
			left_text.text = "Per accelerare cliccate sulla " + Environment.NewLine + " parte sinistra dello schermo.";
			right_text.text = "Per frenare e tornare indietro " + Environment.NewLine + " cliccate sulla parte " + Environment.NewLine + " destro dello schermo.";
		}
		if (systemLanguage == SystemLanguage.Spanish)
		{
			left_text.text = "Pulsa sobre la parte " + Environment.NewLine + " izquierda de la pantalla " + Environment.NewLine + " para acelerar.";
			right_text.text = "Pulsa sobre la parte " + Environment.NewLine + " derecha de la pantalla para " + Environment.NewLine + " frenar y marcha atrás.";
		}
		if (systemLanguage == SystemLanguage.Portuguese)
		{
			left_text.text = "Toque no lado esquerdo " + Environment.NewLine + " da tela para acelerar.";
			right_text.text = "Toque no lado direito " + Environment.NewLine + " da tela para desacelerar " + Environment.NewLine + " e dar a marcha ré.";
		}
	}

	/// <summary>
	/// The hint hides once an object whose root is tagged "Player" leaves the trigger.
	/// </summary>
	public virtual void OnTriggerExit(Collider other)
	{
		// Going by transform.root lets any collider inside the player's hierarchy count. For
		// example, a child collider under a root tagged Player still triggers this.
		if (other.transform.root.gameObject.tag == "Player")
		{
			// Deactivating this object also hides its child captions and texture together, and
			// nothing in this class turns it back on.
			gameObject.SetActive(false);
		}
	}
}
