// Stands in for NGUI's sprite widgets (global namespace): UIBasicSprite with fill amount, flip and type;
// UISprite (a sprite name in an atlas), UI2DSprite (a Unity Sprite), UITexture (a texture), and UIAtlas,
// the atlas reference UISprite holds. They keep their state; nothing is drawn.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
	}

	public enum Flip
	{
		Nothing,
		Horizontally,
		Both,
	}

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected float mFillAmount = 1f;

	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	public Flip flip
	{
		get { return mFlip; }
		set { mFlip = value; }
	}

	/// <summary>Filled part, 0..1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIBasicSprite
{
	[SerializeField] private UIAtlas mAtlas;
	[SerializeField] private string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] private Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; }
	}

	/// <summary>Takes the sprite's pixel size when it has one.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mSprite == null) return;
		Rect r = mSprite.rect;
		int w = Mathf.RoundToInt(r.width);
		int h = Mathf.RoundToInt(r.height);
		if (w > 0 && h > 0) SetDimensions(w, h);
	}
}

public class UITexture : UIBasicSprite
{
	/// <summary>Takes the texture's pixel size when it has one.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null) return;
		if (tex.width > 0 && tex.height > 0) SetDimensions(tex.width, tex.height);
	}
}
