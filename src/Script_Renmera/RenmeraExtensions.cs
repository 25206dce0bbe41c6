/*
 * Each method passes its receiver as the first argument to the static Renmera_script method of the
 * same name, adds its other arguments unchanged, and returns that method's result.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The receiver forms of Renmera_script's helpers (amount.niceNumber(...), scroll.ScrollOnTop(), go.ActivateGO(b)).
/// </summary>
public static class RenmeraExtensions
{
	/// <summary>
	/// An extension call always passes every argument to the static method, so these default values
	/// are the ones that apply, not any defaults of the static method.
	/// </summary>
	public static string niceNumber(this double num, bool showBonds = false, bool noFraction = false, bool noCents = false, string postText = "", bool showPlusMinus = false, bool _pointCommaInDual = false, bool _addGray = false)
	{
		return Renmera_script.niceNumber(num, showBonds, noFraction, noCents, postText, showPlusMinus, _pointCommaInDual, _addGray);
	}

	public static void ScrollOnTop(this ScrollRect scroll)
	{
		Renmera_script.ScrollOnTop(scroll);
	}

	public static void ActivateGO(this GameObject go, bool active)
	{
		Renmera_script.ActivateGO(go, active);
	}
}
