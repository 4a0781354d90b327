/*
 * Physics body of the pinata: while CanHit is set, any trigger entry pushes it with an impulse
 * along a random horizontal direction of length up to punchPower and raises OnPinataPunch so hits
 * can be counted.
 */
using System;
using UnityEngine;

public class Pinata : MonoBehaviour
{
	public event System.Action OnPinataPunch;

	public bool CanHit;

	private int level;

	[SerializeField]
	private Rigidbody2D rb;
	[SerializeField]
	private float punchPower;

	public CapsuleCollider2D collider;

	void Start()
	{
		if (rb == null)
			rb = GetComponent<Rigidbody2D>();
	}

	void Punch(Vector2 dir, Vector2 point, float power)
	{
		// The force is applied at the world origin rather than the body's centre, so it usually
		// spins the body as well as pushing it.
		rb.AddForceAtPosition(dir * power, point, ForceMode2D.Impulse);

		if (OnPinataPunch != null)
			OnPinataPunch();
	}

	public void SetPinataLevel(int pinataLevel)
	{
		level = pinataLevel;
	}

	public void SetPinataView(int pinataState)
	{
		Debug.Log(pinataState);
	}

	public void FinalBlow()
	{
		Debug.Log("FinalBlow");
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (!CanHit)
		{
			return;
		}
		Vector2 dir = new Vector2(UnityEngine.Random.Range(-1f, 1f), 0f);
		Vector2 point = Vector2.zero;
		Punch(dir, point, punchPower);

		Debug.Log(col.name);
	}
}
