/*
 * Language-selection screen: reshapes an Arabic label for display at start, and each language
 * button sets Localization's current language before loading the VehicleSel scene.
 */
using UnityEngine;
using ArabicSupport;

public class ClickHandler : MonoBehaviour
{
	public UILabel lblArab;

	void Start(){

		lblArab.text = ArabicFixer.Fix(lblArab.text);

	}

    void OnClick_English()
    {
        Localization.instance.currentLanguage = "English";
        Application.LoadLevel("VehicleSel");
    }

    void OnClick_Arabic()
    {
        Localization.instance.currentLanguage = "Arabic";
        Application.LoadLevel("VehicleSel");
    }

    void OnClick_German()
    {
        Localization.instance.currentLanguage = "German";
        Application.LoadLevel("VehicleSel");
    }

}
