/*
 * Holds one lazily created, shared text color and font size that HUDText.createTextMesh copies
 * into each new TextMesh, so changes here affect only text created afterwards; ResetTextParams
 * restores white at size 140.
 */
using UnityEngine;

public class FontText
{
    private static FontText _instance;

    public Color color;
    public int fontSize;
    
    private FontText()
    {
        color = Color.white;
        fontSize = 140;
    }
    

    public static FontText instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FontText();
            }
            return _instance;
        }
    }

    public void SetColorText(Color col)
    {
        color = col;
    }

    public void SetFontSizeText(int size)
    {
        fontSize = size;
    }

    public void SetTextParams(Color col, int size)
    {
        SetColorText(col);
        SetFontSizeText(size);
    }

    public void ResetTextParams()
    {
        SetTextParams(Color.white, 140);
    }
}
