// Stand-in for NGUI's UISprite and its sliced/tiled/filled kinds (NGUI 2.x UI toolkit): keeps the
// atlas and sprite name; the atlas hands back a blank sprite, so nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	protected UIAtlas.Sprite mSprite;
	protected Rect mOuter;
	protected Rect mOuterUV;

	public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; mSprite = null; MarkAsChanged(); } } }
	public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; mSprite = null; MarkAsChanged(); } } }

	public UIAtlas.Sprite sprite
	{
		get
		{
			if (mSprite == null && mAtlas != null && !string.IsNullOrEmpty(mSpriteName)) mSprite = mAtlas.GetSprite(mSpriteName);
			return mSprite;
		}
	}

	public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } }

	public virtual void UpdateUVs(bool force)
	{
		if (sprite != null && (force || mOuter != mSprite.outer))
		{
			mOuter = mSprite.outer;
			mOuterUV = mOuter;
		}
	}
}

public class UISlicedSprite : UISprite { }

public class UITiledSprite : UISlicedSprite { }

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}
