/*
 * Plays a reveal animation for each bonus item sid, one after another, then closes the window.
 * OpenWindow reads the list and passes it to Init, which spawns the particle prefab and starts the
 * StartTweens coroutine. Each pass of the coroutine resets the item, label, shine and container
 * through SetObjectToStartPosition, using positions saved in Awake. It then shows the item's
 * sprite and title with scale, spin and particle effects, and flies the container to the top
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneBonusWindow : Window
{
	public UI2DSprite mainItem;
	public UILabel itemLabel;
	int itemsCount;
	public GameObject container;
	public GameObject blessShine;
	public ParticleSystem stars;
	public ParticleSystem sparks;
	public ParticleSystem trails;

	public GameObject _sceneBonusParticle;
	GameObject sceneParticles;

	Vector3 startItemPosition = new Vector3();
	Vector3 startLabelPosition = new Vector3();
	Vector3 startShinePosition = new Vector3();

	StoneBonusItems _iteml;

	/// <summary>
	/// World positions are saved once, so each bonus can start from the same place after the
	/// previous one moved away.
	/// </summary>
	void Awake()
	{
		startLabelPosition = itemLabel.transform.position;
		startItemPosition = mainItem.transform.position;
		startShinePosition = blessShine.transform.position;
	}

	public void Init(List<int> bonuses)
	{
		sceneParticles = NGUITools.AddChild(gameObject, _sceneBonusParticle);
		sceneParticles.transform.localPosition = Vector3.zero;
		sceneParticles.transform.localScale = Vector3.one;

		// The three particle fields are replaced by the first three children of the spawned
		// prefab, so the prefab's child order matters.
		stars = sceneParticles.transform.GetChild(0).GetComponent<ParticleSystem>();
		sparks = sceneParticles.transform.GetChild(1).GetComponent<ParticleSystem>();
		trails = sceneParticles.transform.GetChild(2).GetComponent<ParticleSystem>();
        
        StartCoroutine(StartTweens(bonuses));
    }

	/// <summary>
	/// Each bonus takes about 4.1 seconds of waits: 0.45, 0.2, 0.45, 2.0 and 1.0. An empty list
	/// destroys the particles and closes the window at once.
	/// </summary>
	public IEnumerator StartTweens(List<int> bonuses)
	{
        foreach (int sid in bonuses)
        {
			SetObjectToStartPosition();
			SoundManager.Instance.PlaySingle("ItemWow");
			yield return new WaitForSeconds(0.45f);
			mainItem.sprite2D = ChooseSprite(sid);
			// Titles are found under the key storage:<sid>:title.
			itemLabel.text = Lang.localeDictionary["storage:" + sid + ":title"];
			iTween.ScaleTo(blessShine,iTween.Hash("scale",Vector3.one,"time",0.7));
			stars.Play();
			trails.Play();
			sparks.Play();
			yield return new WaitForSeconds(0.2f);
			iTween.ScaleTo(itemLabel.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutElastic, "time", 1));
			iTween.ScaleTo(mainItem.gameObject,iTween.Hash("scale",Vector3.one,"easetype",iTween.EaseType.easeOutElastic,"time",1));
			yield return new WaitForSeconds(0.45f);
			// This spin loops without end; only SetObjectToStartPosition removes it, for the next
			// bonus.
			iTween.RotateBy(blessShine,iTween.Hash("z",1.0f,"time",8.0f,"easetype","linear","looptype",iTween.LoopType.loop));
			yield return new WaitForSeconds(2.0f);
			iTween.MoveTo(itemLabel.gameObject,iTween.Hash("y",600f,"movetopath",false,"time",0.7f,"easetype",iTween.EaseType.easeInQuart));
			iTween.ScaleTo (container,iTween.Hash ("scale",Vector3.zero,"time",2));
			iTween.RotateBy (container,iTween.Hash ("z",1.0f,"time",2.0f,"easetype","linear","looptype",iTween.LoopType.loop));
			// The container flies to the top panel position while it shrinks and spins over the
			// same seconds.
			iTween.MoveTo (container,TopPanelBridge.UIPanel.GetPosition(-1),1.0f);
			yield return new WaitForSeconds(1.0f);
		}

		Destroy(sceneParticles);
		CloseWindow();
	}

	public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, null);
        var bonus = contentParams["bonus"] as List<int>;
        Init(bonus);
    }
		
	/// <summary>
	/// Tweens are removed before resetting, because the looping rotations and moves would otherwise
	/// keep changing the transforms after the reset.
	/// </summary>
	private void SetObjectToStartPosition()
	{
		DeleteItweensOnObject(mainItem.gameObject);
		DeleteItweensOnObject(blessShine);
		DeleteItweensOnObject(itemLabel.gameObject);
		DeleteItweensOnObject(container);
		container.transform.localScale = Vector3.one;
		mainItem.transform.rotation = Quaternion.identity;
		mainItem.transform.localScale = Vector3.zero;
		mainItem.transform.position = startItemPosition;
		itemLabel.transform.localScale = Vector3.zero;
		itemLabel.transform.position = startLabelPosition;
		blessShine.transform.localScale = Vector3.zero;
		blessShine.transform.position = startShinePosition;
	}

	public override void CloseWindow(bool CascadeClose = false)
	{        
        base.CloseWindow(CascadeClose);

    }

    /// <summary>
    /// Destroys every iTween component on the object, which stops its tweens.
    /// </summary>
    private void DeleteItweensOnObject(GameObject gameObject)
	{
		foreach (Component item in gameObject.GetComponents<Component>())
		{
			if (item is iTween)
			{
				Destroy(item);
			}
		}
	}

	/// <summary>
	/// Casts the sid to the story-item enum and loads that item's big sprite; sids that match no
	/// case return null. The cast is also stored in _iteml.
	/// </summary>
	public Sprite ChooseSprite(int sid)
	{
		Sprite sprite = null;
		_iteml = (StoneBonusItems)sid;

		switch(_iteml)
		{
		case StoneBonusItems.Astrolabe:
			sprite = Resources.Load<Sprite>("BigSprites/StoryItems/astrolabe");
			break;
		case StoneBonusItems.Backpack:
			sprite = Resources.Load<Sprite>("BigSprites/StoryItems/Backpack");
			break;
		case StoneBonusItems.Compass:
			sprite = Resources.Load<Sprite>("BigSprites/StoryItems/Compass");
			break;
		case StoneBonusItems.Diary:
			sprite = Resources.Load<Sprite>("BigSprites/StoryItems/Diary");
			break;
		case StoneBonusItems.Gearwheels:
			sprite = Resources.Load<Sprite>("BigSprites/StoryItems/gearwheels");
			break;
		case StoneBonusItems.Screwdriver:
			sprite = Resources.Load<Sprite>("BigSprites/StoryItems/screwdriver");
			break;
		case StoneBonusItems.Torch:
			sprite = Resources.Load<Sprite>("BigSprites/StoryItems/Torch");
			break;
		case StoneBonusItems.Map:
			sprite = Resources.Load<Sprite>("BigSprites/StoryItems/Map");
			break;
		case StoneBonusItems.TubeLense:
			sprite = Resources.Load<Sprite>("BigSprites/StoryItems/tube_lense");
			break;
		default:
			sprite = null;
			break;
		}

		return sprite;
	}
	
}
