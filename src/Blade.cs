/*
 * Moves a followed Rigidbody2D to the mouse's world point each frame while IsEnable is set and the
 * left button is held, and reports through OnVelocityCheck whether this object's own movement
 * since the previous frame cleared a small threshold.
 */
using System;
using UnityEngine;

public class Blade : MonoBehaviour
{
	public event System.Action<bool> OnVelocityCheck;

	public bool IsEnable;

	[SerializeField]
	private Transform followTransform;
	private const float minCuttingVelocity = 0.002f;

	Rigidbody2D rb;
	private Vector3 previousPosition;

	private void Start()
	{
		rb = followTransform.GetComponent<Rigidbody2D>();
	}

	private void Update()
	{
		if (IsEnable)
		{
			Follow();
		}
	}

	private void Follow()
	{
		if (Input.GetMouseButton(0))
		{
			// Step length times frame time, e.g. a 1 unit step at 0.016 s gives 0.016, which is
			// above 0.002.
			float velocity = ((transform.position - previousPosition).magnitude) * Time.deltaTime;
			if (velocity > minCuttingVelocity)
			{
				if (OnVelocityCheck != null)
					OnVelocityCheck(true);
			}
			else if (OnVelocityCheck != null)
				OnVelocityCheck(false);
			previousPosition = transform.position;
			rb.position = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
		}
	}
}
