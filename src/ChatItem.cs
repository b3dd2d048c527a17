/*
 * Shows one chat line. Init sets the user and message text, reshaped by ArabicFixer, and flashes
 * the background by setting its green to 0.8. Update then moves green back toward the original at
 * 0.5 per second.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class ChatItem : MonoBehaviour
{
    public Text u;
    public Text m;

    public Image bg;

    private Color startColor;

	public void Init(string usr, string msg){
        u.text = usr;
        m.text = msg;
	    u.text = ArabicFixer.Fix(u.text, false, false);
        m.text = ArabicFixer.Fix(m.text, false, false);
        startColor = bg.color;

        Color c = bg.color;
        c.g = 0.8f;

        bg.color = c;
	}

    void Update()
    {
        Color c = bg.color;

        // Snapping within 0.15 keeps green from overshooting; e.g. with a start of 0.3, the 0.8
        // flash falls for about 0.7 s to below 0.45, then snaps.
        if (Mathf.Abs(bg.color.g - startColor.g) < 0.15f && bg.color != startColor)
        {
            bg.color = startColor;
            return;
        }      
        else if (bg.color.g < startColor.g)
        {
            c.g += 0.5f * Time.deltaTime;
        }
        else if (bg.color.g > startColor.g)
        {
            c.g -= 0.5f * Time.deltaTime;
        }

        bg.color = c;
    }


}
