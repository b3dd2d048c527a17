/*
 * Slides a chat panel between its normal spot and an off-to-the-side spot, and flips the button
 * arrow to point the way it will move next.
 */
using UnityEngine;
using UnityEngine.UI;

public class RszChat : MonoBehaviour
{
	public Transform panel;

	private bool minimized = false;
	private Text text;

	void Start()
	{
		text = GetComponentInChildren<Text>();
		text.text = "<<<";
	}

	public void Toggle()
	{
		RectTransform rt = panel.GetComponent<RectTransform>();
		Vector3 pos = rt.localPosition;

		if (!minimized)
		{
			// Only x changes, so y and z keep their values; minimized starts false, so the first
			// call slides left.
			pos.x = -330;
			rt.localPosition = pos;
			text.text = ">>>";
		}
		else
		{
			pos.x = 0;
			rt.localPosition = pos;
			text.text = "<<<";
		}

		minimized = !minimized;
	}
}
