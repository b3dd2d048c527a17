// Stand-in for NGUI: the label, the joystick type and the localization that the scripts touch.
using UnityEngine;

public class UILabel : MonoBehaviour { public string text = ""; }
public class UIJoystick : MonoBehaviour { }
public class Localization
{
	public static Localization instance = new Localization();
	public string currentLanguage = "";
}
