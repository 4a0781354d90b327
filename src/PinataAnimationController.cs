/*
 * Drives the pinata's visual parts: idle and hit animator triggers fire by chance against
 * currentChance, a coroutine jitters the head, and balloons sway on iTween loops until they break
 * away. SetStageView sets the chance and the stage effects from the damage stage, and FinalBlow
 * releases all balloons, throws its six parts into free physics and marks IsBlow. Init captures
 * headStartPosition before the head coroutine reads it and starts both coroutines by name, so
 * FinalBlow can stop the head one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PinataAnimationController : MonoBehaviour
{
	[SerializeField]
	private Animator leftHand;
	[SerializeField]
	private Animator rightHand;
	[SerializeField]
	private Animator leftPaw;
	[SerializeField]
	private Animator rightPaw;
	[SerializeField]
	private Animator head;
	[SerializeField]
	private Animator body;

	[SerializeField]
	private TweenScale bodyTweenScale;
	[SerializeField]
	private TweenPosition allPartsShakeTween;


	[SerializeField]
	private List<GameObject> balloons;

	private const int maxChanceNumber = 10;
	[SerializeField]
	private int chanceFactor;
	[SerializeField]
	private int currentChance;

	private void Start()
	{
		GetBallons();
	}
	public int PinataLevel { get; set; }

	public bool IsBlow { get; private set; }

	private void GetBallons()
	{
		// Balloons are found under a direct child named Ballons; without that child the list keeps
		// its inspector value.
		Transform ballonsContainer = transform.Find("Ballons");
		if (ballonsContainer == null)
			return;

		balloons = new List<GameObject>();

		foreach (Transform ballon in ballonsContainer)
		{
			balloons.Add(ballon.gameObject);
			// Each balloon sways one unit right and back in local space, with its own period
			// between 1 and 1.7 seconds.
			iTween.MoveTo(ballon.gameObject, iTween.Hash("position", ballon.localPosition + Vector3.right * 1, "islocal", true, "time", UnityEngine.Random.Range(1, 1.7f), "easeType", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
		}
	}

	public void Init()
	{
		// Clears the coroutines of a previous round so repeated Init calls don't stack idle or
		// head loops.
		StopAllCoroutines();

		headStartPosition = head.transform.parent.localPosition;

		StartIdle();
		StartCoroutine("HeadPositionCoro");
	}

	private void BreakBalon(bool final = false)
	{
		if (balloons == null || balloons.Count == 0)
			return;

		GameObject currentBallon = balloons[UnityEngine.Random.Range(0, balloons.Count)];
		balloons.Remove(currentBallon);
		Destroy(currentBallon, 5);
		// Reparenting to the grandparent lets the balloon rise on its own instead of following the
		// pinata; it is destroyed five seconds later.
		currentBallon.transform.SetParent(transform.parent.parent);
		iTween.MoveTo(currentBallon, iTween.Hash("position", currentBallon.transform.localPosition + Vector3.up * 800, "islocal", true, "time", UnityEngine.Random.Range(1.5f, 4), "easeType", iTween.EaseType.linear));
		if (final)
		{
			// With final set, this recurses until every balloon has been released.
			if (balloons.Count != 0)
				BreakBalon(true);
		}
	}

	void Blow(GameObject go)
	{
		iTween tw = go.GetComponent<iTween>();
		// Removes any iTween first so the tween does not keep moving the part against the physics
		// added next.
		if (tw != null)
			Destroy(tw);
		Vector2 dir = new Vector2(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(0f, 5f));
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		CircleCollider2D coll = go.AddComponent<CircleCollider2D>();

		rb.AddForceAtPosition(dir, body.transform.parent.position, ForceMode2D.Impulse);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.B))
		{
			BreakBalon();
		}
	}

	public void PinataHit()
	{
		if (RandomNeedPlayAnimation(-2))
		{
			head.SetTrigger("Slide");
		}
		if (RandomNeedPlayAnimation(0))
		{
			leftHand.SetTrigger("FastFlap");
		}
		if (RandomNeedPlayAnimation(0))
		{
			rightHand.SetTrigger("FastFlap");
		}
	}

	public void PinataStart()
	{

	}
	public void SetStageView(int stage)
	{
		// Each stage step down raises the bar by one: with chanceFactor 5, stage 2 gives 6 and
		// stage 0 gives 8, so chance-driven animations get rarer as the stage drops.
		currentChance = chanceFactor + (3 - stage);
		allPartsShakeTween.enabled = stage == 0 ? true : false;

		// Each call with stage 0 or 1 releases one balloon.
		if (stage < 2)
		{
			BreakBalon();

		}

		SetHeadStage(stage);
		SetBodyStage(stage);
	}

	public void FinalBlow()
	{
		IsBlow = true;
		BreakBalon(true);
		StopCoroutine("HeadPositionCoro");
		Blow(head.transform.parent.gameObject);
		Blow(leftHand.transform.parent.gameObject);
		Blow(leftPaw.transform.parent.gameObject);
		Blow(rightPaw.transform.parent.gameObject);
		Blow(rightHand.transform.parent.gameObject);
		Blow(body.transform.parent.gameObject);
	}

	public void StartIdle()
	{
		StartCoroutine("IdleDelay");
	}

	IEnumerator HeadPositionCoro()
	{
		while (true) {
			// Waits between half and all of headPositionDelay, then moves the head to between -2
			// and +0.5 times headPositinOffset from its start, so it mostly dips.
			yield return new WaitForSeconds(UnityEngine.Random.Range(headPositionDelay / 2, headPositionDelay));
			iTween.MoveTo(head.transform.parent.gameObject, iTween.Hash("position", headStartPosition + Vector3.up * UnityEngine.Random.Range(-headPositinOffset * 2, headPositinOffset / 2), "islocal", true, "time", 0.2f, "easeType", iTween.EaseType.linear));
		}
	}

	IEnumerator IdleDelay()
	{
		while (true)
		{
			// The integer overload is used, so waits are 3 to 9 whole seconds.
			yield return new WaitForSeconds(UnityEngine.Random.Range(3, maxChanceNumber));
			if (RandomNeedPlayAnimation(0))
			{
				string triggerName = UnityEngine.Random.Range(0, 2) == 0 ? "Rotate" : "LookToRight";
				head.SetTrigger(triggerName);
			}
			if (RandomNeedPlayAnimation(0))
			{
				leftHand.SetTrigger("FastFlap");
			}
			if (RandomNeedPlayAnimation(0))
			{
				rightHand.SetTrigger("FastFlap");
			}
			if (RandomNeedPlayAnimation(-2))
			{
				leftPaw.SetTrigger("Shake");
			}
		}
	}

	private void SetBodyStage(int stage)
	{
		bodyTweenScale.enabled = stage == 0 ? true : false;
	}

	private void SetHeadStage(int stage)
	{

	}

	public void PinataEnd()
	{
		// Resets to the base chance without the stage bonus.
		currentChance = chanceFactor;
		bodyTweenScale.enabled = false;
	}

	[SerializeField]
	private float headPositinOffset;
	[SerializeField]
	private float headPositionDelay;
	private Vector3 headStartPosition;
	bool RandomNeedPlayAnimation(int chanceOffset)
	{
		// Draws 0 to 9; with currentChance 6, offset 0 passes on 7, 8 or 9 (30%) and offset -2
		// only on 9 (10%).
		int chanceNumber = UnityEngine.Random.Range(0, maxChanceNumber);
		return chanceNumber + chanceOffset > currentChance;
	}

	public Vector2 ColliderSize;
	public float YOffset;
}
