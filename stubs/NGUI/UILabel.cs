// Stands in for NGUI's UILabel (global namespace): a text widget holding its text, font, size, spacing,
// alignment and effect settings. Nothing is rendered; printedSize is an estimate from the text itself.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Outline8,
	}

	[SerializeField] private string mText = "";
	[SerializeField] private UIFont mFont;
	[SerializeField] private int mFontSize = 16;
	[SerializeField] private int mSpacingX = 0;
	[SerializeField] private NGUIText.Alignment mAlignment = NGUIText.Alignment.Left;
	[SerializeField] private Effect mEffectStyle = Effect.None;
	[SerializeField] private Color mEffectColor = Color.black;
	[SerializeField] private Vector2 mEffectDistance = Vector2.one;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set { mSpacingX = value; }
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set { mEffectDistance = value; }
	}

	/// <summary>
	/// Size the text takes: with no font metrics, each character counts half the font size plus the
	/// spacing, each line the font size; NGUI [colour] tags take no room.
	/// </summary>
	public Vector2 printedSize
	{
		get
		{
			if (string.IsNullOrEmpty(mText)) return Vector2.zero;
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				int n = VisibleLength(line);
				if (n > longest) longest = n;
			}
			float charWidth = mFontSize * 0.5f + mSpacingX;
			return new Vector2(longest * charWidth, lines.Length * mFontSize);
		}
	}

	private static int VisibleLength(string line)
	{
		int n = 0;
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] == '[')
			{
				int close = line.IndexOf(']', i + 1);
				if (close > i && close - i <= 9)
				{
					i = close;
					continue;
				}
			}
			if (line[i] != '\r') n++;
		}
		return n;
	}
}
