/*
 * Owns one pinata round: it spawns the view prefab for a level, turns each punch into lost
 * capacity, maps the remaining capacity to a damage stage and pushes stage changes to the views,
 * and reports remaining capacity through the callback given to Initialization. Initialization sets
 * capacity and the callback before StartGame enables hits.
 */
using System;
using UnityEngine;

public class PinataController : MonoBehaviour
{
	private System.Action<int> onPinataHit;

	[SerializeField]
	private GameObject[] pinataPrefabs;

	[SerializeField]
	private Pinata pinata;

	[SerializeField]
	private PinataAnimationController pinataAnim;

	[SerializeField]
	private PinataParticleController particleController;

	[SerializeField]
	private Vector2 pinataStartPosition;

	private const int maxStates = 3;
	private int lastState;

	[SerializeField]
	private int maxCapacity;
	[SerializeField]
	private int capacity;
	private int capacityPerHit;

	private void Awake()
	{
		particleController.Initialization(pinata.transform);
		pinata.OnPinataPunch += OnPinataPunch;
	}

	private void CreatePinata(int pinataLevel)
	{
		// DestroyImmediate removes the old view before the new prefab is added under the same
		// parent.
		if (pinataAnim != null)
			DestroyImmediate(pinataAnim.gameObject);

		if (pinataLevel < 0)
			pinataLevel = 0;
		pinataAnim = Instantiate(pinataPrefabs[pinataLevel], pinata.transform).GetComponent<PinataAnimationController>();
		pinataAnim.PinataLevel = pinataLevel;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.F))
		{
			Debug.Log(GetState());
		}
	}

	public void EnableDisableCollider(bool enable)
	{
		pinata.collider.enabled = enable;
	}

	public void Initialization(int pinataCapacity, int removeCapacityPerHit, int pinataLevel, System.Action<int> onPinataHit)
	{
		// A view is reused only when it exists, matches the level and has not been blown apart.
		if (pinataAnim == null || pinataAnim.PinataLevel != pinataLevel || pinataAnim.IsBlow)
		{
			CreatePinata(pinataLevel);
		}
		pinataAnim.Init();
		pinata.transform.localPosition = new Vector3(pinataStartPosition.x, pinataStartPosition.y, 0);
		capacity = pinataCapacity;
		maxCapacity = pinataCapacity;
		capacityPerHit = removeCapacityPerHit;
		this.onPinataHit = onPinataHit;
		pinata.SetPinataLevel(pinataLevel);
		SetPinataView(2);
	}

	public void StartGame()
	{
		lastState = 2;
		pinata.CanHit = true;
	}

	private void DestroyPinataParts()
	{
		Destroy(pinataAnim.gameObject, 3);
		// Clearing the reference makes the next Initialization create a fresh view while the old
		// one is destroyed after three seconds.
		pinataAnim = null;
	}

	public void StopGame(bool succes)
	{
		pinata.CanHit = false;
		if (succes)
		{
			pinata.FinalBlow();
			pinataAnim.FinalBlow();
			particleController.FinalBlow();
			DestroyPinataParts();
		}
	}

	private void SetPinataView(int pinataState)
	{
		pinata.SetPinataView(pinataState);
		pinataAnim.SetStageView(pinataState);
	}

	private int GetState()
	{
		// Integer steps: with maxCapacity 30 the part is 10, so capacity 25 gives stage 2, 15
		// gives 1 and 10 or less gives 0; a full 30 also gives 2, matching the stage set at start.
		int statePartValue = maxCapacity / maxStates;
		for (int i = maxStates; i > 0; i--)
		{
			if (capacity > i * statePartValue)
				return i;
		}
		return 0;
	}

	private void CheckCapacity()
	{
		int currentState = GetState();
		if (lastState != currentState)
		{
			lastState = currentState;
			SetPinataView(lastState);
		}
	}

	private void OnPinataPunch()
	{
		pinataAnim.PinataHit();
		particleController.PinataHit();
		// Capacity may drop below zero; the listener treats zero or less as the end of the round.
		capacity -= capacityPerHit;
		CheckCapacity();
		if (onPinataHit != null)
			onPinataHit(capacity);
	}
}
