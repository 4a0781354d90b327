/*
 * Shows a product icon over a unit while the product is being made. Initialization sets the
 * sprites and, unless the remaining time is already zero, hides the icon, disables its collider
 * and counts leftTime down on each Timer tick. When the count is done, CompleteProduct stops the
 * ticking, enables the collider and particles and shows the icon. Clicks and hand actions are
 * forwarded to the Unit under the same parent, hand actions only when that unit's grid is open.
 * StartTween and FlyAway move the icon toward the top-panel slot for its sid or off to the side.
 */
using UnityEngine;
using System.Collections;

public class FeedSample : Cloud, IHandCaller
{
	
	public Sprite[] stage;

	public int sid;

	public int count;

	public GameObject background;

	public Vector3 point;

	private RaycastHit hit;

	private Ray ray;

	public Vector3[] path;

	public Vector3 itemScale;

	private Transform cam;

	private Transform thisTransform;

	public int leftTime;

	public float time;

	public int takeSid
	{
		get
		{
			return sid;
		}
	}

	protected override void Start()
	{
		base.Start();
		this.thisTransform = transform;
		this.cam = UnityEngine.Camera.main.transform;
	}

	public void Initialization(int sid, int leftTime)
	{
		this.sid = sid;
		background.GetComponent<SpriteRenderer>().sprite = stage[1];
		GetComponent<SpriteRenderer>().sprite = SpriteManager.instance.GetSprite(sid);
		time = 0f;
		this.leftTime = leftTime;
		// Zero or negative time completes at once, before the Tick subscription, so no ticking
		// starts.
		if (leftTime <= 0)
		{
			CompleteProduct ();
			return;
		}
		GetComponent<Collider>().enabled = false;
		ShowHideMaterial(false);
		Timer.OnTick += Tick;

	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Timer.OnTick -= Tick;
	}

	/// <summary>
	/// Completion comes one tick after reaching zero: leftTime 2 becomes 1, then 0, and the third
	/// tick completes.
	/// </summary>
	private void Tick()
	{
		if (leftTime > 0)
		{
			leftTime--;
		}
		else
		{
			CompleteProduct();
		}
	}

	public void CompleteProduct()
	{
		leftTime = 0;
		// Unsubscribing stops Tick, and leftTime 0 lets ShowHideMaterial show the icon.
		Timer.OnTick -= Tick;
		GetComponent<Collider>().enabled = true;
		background.SetActive(false);
		partycles.gameObject.SetActive(true);
		this.ShowHideMaterial(true);
		StartCoroutine(PunchPosition());
	}

	public override void MouseUp()
	{
		if (AppManager.instance.replaceMode)
		{
			return;
		}
		else
		{
			base.MouseUp();
			// The click selects the sibling Unit as RaycastThrow's picked unit before calling
			// Clicked on it.
			Unit unit = transform.parent.GetComponentInChildren<Unit>();
			RaycastThrow.Instance.pickedUnit = unit.gameObject;
			unit.Clicked();
		}
	}

	public void Collect()
	{
		Destroy(gameObject);
	}

	public override void ShowHideMaterial(bool show)
	{
		// Showing is refused while time remains; hiding always goes through, so the icon only
		// reappears after completion.
		if (leftTime > 0 && show)
		{
			return;
		}
		GetComponent<Collider>().enabled = show;
		background.GetComponent<SpriteRenderer>().enabled = show;
		GetComponent<SpriteRenderer>().enabled = show;
	}

	public void RefreshTime(int leftTime)
	{
		this.leftTime = leftTime;
	}

	public override void FlyAway()
	{
		// Pushes the target three units further out on its side (2 becomes 5, -2 becomes -5)
		// before building a one-second path to it.
		if(this.point.x > 0.0f)//right to center
		{
			this.point.x += 3;
		}
		else
		{
			this.point.x -= 3;
		}
		this.path = new Vector3[3]{new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
							new Vector3(Random.Range(thisTransform.localPosition.x, point.x), Random.Range(thisTransform.localPosition.y, point.y), thisTransform.localPosition.z),
							new Vector3(point.x, point.y, point.z)};

		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "oncomplete", "Destroy", "time", 1));
	}

	/// <summary>
	/// Works like the drop flight, but converts the target through the main camera only. After 0.5
	/// s it reparents itself to the main camera, tweens to the target's camera-local position over
	/// 2 s and is destroyed at 2 s.
	/// </summary>
	private IEnumerator StartTween()
	{
		this.SubscribeOnInterface();
		GameObject magicPuff = Instantiate(ParticleManager.instance.GetParticle(ParticleType.Misc), Vector3.zero, Quaternion.identity) as GameObject;
		magicPuff.transform.parent = transform;
		magicPuff.transform.localPosition = Vector3.zero;
		ParticleSystem[] partSyst = magicPuff.GetComponentsInChildren<ParticleSystem>();
		var sortingLayerName = ((SpriteRenderer)transform.GetComponent<SpriteRenderer>()).sortingLayerName;
		var sortingOrder = ((SpriteRenderer)transform.GetComponent<SpriteRenderer>()).sortingOrder;
		foreach (var p in partSyst)
		{
			p.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
			p.GetComponent<Renderer>().sortingOrder = sortingOrder - 5;
		}
		partSyst = GetComponentsInChildren<ParticleSystem>();
		foreach (var p in partSyst)
		{
			// Every particle renderer under this object, including the new puff, moves to
			// OverUILayer along with the icon.
			p.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
		}
		GetComponent<SpriteRenderer>().sortingLayerName = "OverUILayer";
		yield return new WaitForSeconds(0.5f);

		Vector2 temp = (Vector2)TopPanelBridge.UIPanel.GetPixelPosition(sid);

		ray = UnityEngine.Camera.main.ScreenPointToRay(temp);

		if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("World")))
		{
			point = hit.point;
		}
		GameObject go = new GameObject();
		go.transform.position = point;
		cam = UnityEngine.Camera.main.transform;
		thisTransform.parent = cam;
		go.transform.parent = cam;
		point = go.transform.localPosition;//no fly to point as iTween then unset parent: wrong coordinats

		itemScale = Vector3.one;

		// Distance bands: below 7 gives 0.7, 7 to below 9 gives 0.9, and 9 and above gives 1.25.
		float scaleZ = Mathf.Abs(cam.transform.localPosition.z);
		if (scaleZ < 7)
		{
			itemScale *= 0.7f;
		}
		else if (scaleZ >= 7 && scaleZ < 9)
		{
			itemScale *= 0.9f;
		}
		else if (scaleZ >= 9)
		{
			itemScale *= 1.25f;
		}

		Destroy(go);

		path = new Vector3[3]{new Vector3(thisTransform.localPosition.x, thisTransform.localPosition.y, thisTransform.localPosition.z),
							new Vector3(Random.Range(thisTransform.localPosition.x, point.x - 1.0f), Random.Range(thisTransform.localPosition.y, point.y - 1.0f), thisTransform.localPosition.z),
							new Vector3(point.x, point.y, point.z)};

		iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "path", path, "movetopath", false, "time", 2));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", itemScale, "time", 4));
		Destroy(this.gameObject, 2);
	}

	public override void SetVisible(bool isVisible)
	{
		// Visibility changes pass to the base only while the collider is enabled, which after
		// Initialization means a completed or shown icon.
		if (GetComponent<Collider>().enabled)
		{
			base.SetVisible(isVisible);
		}
	}

	protected override void Resize(float scale)
	{
		// Scales the base Cloud resize down by 10%.
		base.Resize(scale * 0.9f);
	}

	public void SetPos(GameObject parent)
	{
		Vector3 vec = Cloud.getTopOfSprite(parent, gameObject, CloudPos.BOTTOMCENTER);
		transform.localPosition = vec;
	}

	/// <summary>
	/// Hand actions reach the sibling Unit only when its grid is open and it implements
	/// IHandCaller; otherwise they are dropped. The same rule holds for OnHarvest, OnFeed and
	/// OnPlant below.
	/// </summary>
	public void TakeHand(int inSid)
	{

        Unit unit = transform.parent.GetComponentInChildren<Unit>(); 
        if (!unit.IsThisGridIsOpen())
        {
            return;
        }
        if (unit is IHandCaller)
		{
			((IHandCaller)unit).TakeHand(inSid);
		}
	}

	public void OnHarvest(int inSid)
	{
        Unit unit = transform.parent.GetComponentInChildren<Unit>();
        if (!unit.IsThisGridIsOpen())
        {
            return;
        }

        if (unit is IHandCaller)
		{
			((IHandCaller)unit).OnHarvest(inSid);
		}
	}

	public void OnFeed(int inSid)
	{
        Unit unit = transform.parent.GetComponentInChildren<Unit>();
        if (!unit.IsThisGridIsOpen())
        {
            return;
        }
        if (unit is IHandCaller)
		{
			((IHandCaller)unit).OnFeed(inSid);
		}
	}


	public void OnPlant(int inSid)
	{
        Unit unit = transform.parent.GetComponentInChildren<Unit>();
        if (!unit.IsThisGridIsOpen())
        {
            return;
        }
        if (unit is IHandCaller)
		{
			((IHandCaller)unit).OnPlant(inSid);
		}
	}

}
