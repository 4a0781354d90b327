/*
 * Animates a dropped reward icon. It first makes three chained hops, each started by an iTween
 * completion callback. After a delay it spawns particles, plays a sound and flies toward the
 * top-panel slot for its sid. The target comes from a raycast into the World layer from that panel
 * position and is converted into the UI camera's local space; the item is reparented to that
 * camera so both share coordinates. totalScale, set by PlayDropAnim, scales the random offsets,
 * punches and particles. The object is destroyed three seconds after the flight starts, raising
 * OnItemDestroy.
 */
using UnityEngine;
using System.Collections;
using System;

public class DropAnimatedItem : Cloud
{
	public Vector3 point;

	[SerializeField]
	private SpriteRenderer _spriteRenderer;

	private RaycastHit hit;

	public int sid;

	private Transform thisTransform;

	private Transform cam;

	private bool isClick;

	private readonly Hashtable ht = new Hashtable();

	private float N = 20000f;

	public GameObject gameObj;

	public Vector3[] path;

	public Vector3 itemScale;

	private float _x;

	private float _y;

	public event Action OnItemDestroy;

	public SpriteRenderer SpriteRenderer
	{
		get
		{
			return this._spriteRenderer;
		}
	}

	protected override void Start()
	{
		this.thisTransform = base.transform;
		this.cam = UnityEngine.Camera.main.transform;
		this._spriteRenderer.sprite = SpriteManager.instance.GetSprite(this.sid);
	}

	private float timer1;

	private int posXAdd;

	private float totalScale;

	/// <summary>
	/// Order matters: tweenPingPong sets timer1 to 0.45 before StartTween reads it, so the flight
	/// starts after 0.45 × 4 = 1.8 s, plus 0.5 s when the interface is shown.
	/// </summary>
	public void PlayDropAnim(float scale = 1)
	{
		this.totalScale = scale;
		base.transform.localScale = new Vector3(scale, scale, scale);
		this.tweenPingPong(0);
		StartCoroutine(StartTween(4f));
	}

	public void BezieDrop(float Xs, float Ys)
	{
		this.thisTransform.position = new Vector3(Xs, Ys, this.thisTransform.position.z);
	}

	/// <summary>
	/// Adds the current local position to each point in place, turning offsets into absolute local
	/// coordinates for the path tween.
	/// </summary>
	void addPos(Vector3[] newPos)
	{
		for (int j = 0; j < newPos.Length; j++)
		{
			newPos[j] += base.transform.localPosition;
		}
	}
	/// <summary>
	/// Stage 0 hops an arc, and its oncomplete calls stage 1, a smaller hop that lands lower and
	/// calls stage 2, which only punches scale and position. With totalScale 1, posXAdd 1, randomX
	/// 0.5 and randomY 1.5, stage 0 passes through offsets (0,0), (0.5,1.5) and (1,0).
	/// </summary>
	private void tweenPingPong(int curStage)
	{
		this.timer1 = 0.45f;
		if (curStage == 0)//randomised only in first stage
		{
			this.posXAdd = UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
    	}
		float randomX = RandomScalable(0.25f, 0.75f);
		float randomY = RandomScalable(1f, 2f);
		Vector3[] pathSingle = new Vector3[3]{new Vector3(0f, 0f, 0f), new Vector3(randomX * posXAdd, randomY, 0), new Vector3(randomX * 2 * posXAdd, 0, 0)};
		this.addPos(pathSingle);

		switch (curStage)
		{
			case 0:
				iTween.MoveTo(base.gameObject, iTween.Hash("islocal", true, "path", pathSingle, "time", this.timer1,
					"movetopath", false, "oncomplete", "tweenPingPong", "oncompleteparams", 1, "easetype", iTween.EaseType.linear));
				break;
			case 1:
				pathSingle[0] = Vector3.zero;
				
				randomX = RandomScalable(0.25f, 0.75f);
				randomY = RandomScalable(0.0f, 0.3f);
				pathSingle[1] = new Vector3(this.posXAdd * randomX,  randomY, 0);

				randomY = RandomScalable(-0.8f, -0.1f);
				pathSingle[2] = new Vector3(this.posXAdd * randomX * 1.333f, randomY, 0);
				
				this.addPos(pathSingle);
				
				
				iTween.PunchScale(base.gameObject, iTween.Hash("y", 0.2f * totalScale, "time", 1.0f));
				iTween.MoveTo(base.gameObject, iTween.Hash("islocal", true, "path", pathSingle, "time", this.timer1,
					"movetopath", false, "oncomplete", "tweenPingPong", "oncompleteparams", 2, "easetype", iTween.EaseType.linear));
				break;
			case 2:
				pathSingle[0] = new Vector3(this.posXAdd * 0.1f, 0, 0);
				this.addPos(pathSingle);

				iTween.PunchScale(base.gameObject, iTween.Hash("y", -0.2f * totalScale, "time", 0.8f));
				iTween.PunchPosition(base.gameObject, iTween.Hash("islocal", true, "y", -0.1f * totalScale, "time", 0.8f, "easetype", iTween.EaseType.linear));
				break;
		}
	}

	private IEnumerator tweenPingPongNum(int curStage)
	{
		yield return new WaitForSeconds(this.timer1 / 24);
		curStage++;
		this.tweenPingPong(curStage);
	}

	/// <summary>
	/// Returns a value between min and max multiplied by totalScale, so bounds that are positions
	/// get scaled too, not only offsets.
	/// </summary>
	private float RandomScalable(float min, float max)
	{
		return UnityEngine.Random.Range(min, max)*totalScale;
	}


	private IEnumerator StartTween(float delay)
	{
		yield return new WaitForSeconds(this.timer1 * delay);
		if (!InterfaceManager.instance.isHide)
		{
			yield return new WaitForSeconds(0.5f);
		}
		this.SubscribeOnInterface();
		GameObject magicPuff = Instantiate(ParticleManager.instance.GetParticle(ParticleType.Misc), Vector3.zero, Quaternion.identity) as GameObject;
		magicPuff.transform.localScale *= totalScale;
		// For sid 1 the experience stars effect replaces the puff reference, so it is the one
		// parented and re-sorted below.
		if(this.sid == 2)//coin
		{
			SoundManager.Instance.PlaySingle("CoinsFly",true);
		} else if(this.sid == 1)//exp
		{
			SoundManager.Instance.PlaySingle("ExperienceFly",true);
			magicPuff = Instantiate(ParticleManager.instance.GetParticle(ParticleType.ExperienceStars), Vector3.zero, Quaternion.identity) as GameObject;
			magicPuff.transform.localScale *= totalScale;
		} else
		{
			SoundManager.Instance.PlaySingle ("MaterialFly");
		}
		magicPuff.transform.parent = this.transform;
		magicPuff.transform.localPosition = Vector3.zero;

		ParticleSystem[] partSyst = magicPuff.GetComponentsInChildren<ParticleSystem>();
		var sortingLayerName = this.SpriteRenderer.sortingLayerName;
		var sortingOrder = this.SpriteRenderer.sortingOrder;
		// Particles share the sprite's sorting layer and sit five orders below it so the icon
		// draws on top.
		foreach(var p in partSyst)
		{
			p.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
			p.GetComponent<Renderer>().sortingOrder = sortingOrder - 5;
			p.transform.localScale *= totalScale;
		}

		Vector2 temp = (Vector2)TopPanelBridge.UIPanel.GetPixelPosition(sid);

		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(temp);

		if(Physics.Raycast(ray, out hit, Mathf.Infinity , 1 << LayerMask.NameToLayer("World")))
		{
			point = hit.point;
		}
				
		// The world point is projected to the viewport through the main camera, then back to world
		// through the UI camera, so it lands at the same screen spot in UI space.
		point = UnityEngine.Camera.main.WorldToViewportPoint(point);
		point = UICamera.mainCamera.ViewportToWorldPoint(point);

		// A temporary object parented to the UI camera with its world position kept gives the
		// target in camera-local coordinates for the islocal tweens.
		GameObject go = new GameObject();
		go.transform.position = point;
		cam = UICamera.mainCamera.transform;
		thisTransform.parent = cam;
		go.transform.SetParent(cam, true);
		point = go.transform.localPosition;//no fly to point as iTween then unset parent: wrong coordinats

		itemScale = Vector3.one;

		// Scale by camera distance: below 7 gives 0.5, 7 to below 9 gives 0.65, and 9 and above
		// gives 0.95.
		float scaleZ = Mathf.Abs(cam.transform.localPosition.z);
		if (scaleZ < 7)
		{
			itemScale *= 0.5f;
		}
		else if (scaleZ >= 7 && scaleZ < 9)
		{
			itemScale *=  0.65f;
		}
		else if (scaleZ >= 9)
		{
			itemScale *= 0.95f;
		}

		Destroy(go);

		path = new Vector3[3]{new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
							new Vector3(RandomScalable(thisTransform.localPosition.x, point.x - 1.0f), RandomScalable(thisTransform.localPosition.y, point.y - 1.0f), thisTransform.localPosition.z),							
							new Vector3(point.x, point.y, thisTransform.localPosition.z)};

				FillHashTable(point.x, point.y);

		if (InterfaceManager.instance.isHide)
		{
			this.FlyAway();
		}
		else
		{
			this._spriteRenderer.sortingLayerName = "Default";
			this._spriteRenderer.sortingOrder = -1;

			iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "oncomplete", "Destroy", "time", 4));
		}
		// Scheduled whichever branch ran above, so the object is gone three seconds after the
		// flight starts.
		Destroy(this.gameObject, 3);
	}

	public override void FlyAway()
	{
		// Pushes the target further out on its side: point.x 2 with totalScale 1 becomes 5, and -2
		// becomes -5.
		if(this.point.x > 0.0f)//right to center
		{
			this.point.x += 3 * totalScale;
		}
		else
		{
			this.point.x -= 3 * totalScale;
		}
		this.path = new Vector3[3]{new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
							new Vector3(RandomScalable(thisTransform.localPosition.x, point.x-1.0f), RandomScalable(thisTransform.localPosition.y, point.y-1.0f), thisTransform.localPosition.z),
							new Vector3(point.x, point.y, thisTransform.localPosition.z)};

		iTween.MoveTo(this.gameObject, iTween.Hash("islocal", true, "path", this.path, "movetopath", false, "oncomplete", "Destroy", "time", 4f));
	}

	private void Destroy()
	{
		Destroy(this.gameObj);
	}

	private void FillHashTable(float x, float y) 
	{
        ht.Add("islocal", true);
        ht.Add("path", path); 
        ht.Add("movetopath", false); 
        ht.Add("oncomplete", "Destroy"); 
        ht.Add("time", 1); 
    }

	/// <summary>
	/// Does nothing and does not call the base, so Cloud resizing has no effect on this item.
	/// </summary>
	protected override void Resize(float scale)
	{

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(this.OnItemDestroy != null)
		{
			this.OnItemDestroy();
		}
	}
}
