/*
 * A hero view that applies the boy or girl animator controller and material for the chosen hero
 * type, or queues the personage choice window when no type has been chosen yet. Once initialized,
 * it listens to hero clicks, mouse releases on empty ground and teleport events, and it drops
 * those subscriptions when destroyed. A ground release becomes a walk only onto an open island
 * grid cell and only while the hero is not collecting.
 */
using UnityEngine;
using System.Collections;

public class HeroView : Personages.PersonageView {

	[SerializeField]
	RuntimeAnimatorController boyAnimatorController;
	[SerializeField]
	RuntimeAnimatorController girlAnimatorController;

	[SerializeField]
	Material boyMaterial;
	[SerializeField]
	Material girlMaterial;

	/// <summary>
	/// Controller and model must be set before subscribing, because the handlers cast and read
	/// _model.
	/// </summary>
	public override void Initialize (Personages.PersonageController controller, Personages.PersonageModel model) {
		_controller = controller;
		_model = model;
		SubscribeOnEvents ();
		UpdateView ();
	}
	/// <summary>
	/// The model passed to Initialize must be a HeroModel, or the cast here throws.
	/// </summary>
	void SubscribeOnEvents () {
		((HeroModel)_model).OnClick += OpenChoosePersonageWindow;

		RaycastThrow.OnEmptyMouseUpNotDrag += MoveToPosition;
		walk.OnTeleportHero += GoFromAlpha;
	}
	void UnsubscribeFromEvents () {
		walk.OnTeleportHero -= GoFromAlpha;
		RaycastThrow.OnEmptyMouseUpNotDrag -= MoveToPosition;
		((HeroModel)_model).OnClick -= OpenChoosePersonageWindow;
	}



	void MoveToPosition (Vector3 basicPosition, Vector3 targetPosition) {
		// The two pointer positions are converted into an island grid cell, and the walk starts
		// only if that cell is open.
		Vector2 gridPosition = _model.replace.unitIsland.ConvertToGrid (basicPosition, targetPosition);

		if (TargetGridIsOpen(gridPosition) && !_model.status.Equals(Personages.WorkerStatus.Collecting)) {
			walk.HeroWalkTo (gridPosition);
		}
	}

	public bool TargetGridIsOpen (Vector2 position) {
		Island island = _model.replace.unitIsland;
		return island.IsThisGridIsOpen ((int)position.x, (int)position.y);
	}

	void OpenChoosePersonageWindow (bool openByClick) {
		// No window is queued while viewing a friend's world or while the hero is collecting.
		if (WorldManager.instance.IsFriendWorld || _model.status.Equals(Personages.WorkerStatus.Collecting)) {
			return;
		}
		Hashtable param = new Hashtable () {
			{ "personageView", this },
			{ "openByClick", openByClick }
		};
		WindowManager.instance.AddWindowToQueue (WindowUtility.choosePersonageWindow, WindowPriority.Low, param);
	}

	void OnDestroy () {
		UnsubscribeFromEvents ();
	}

	public void UpdateView () {
		switch (SceneGameDataManager.instance.HeroView) {
		case HeroType.Default:
			// With no hero chosen, the choice window is queued after a 0.1 second delay, and the
			// animator is left unchanged.
			WindowManager.instance.AddToQueueWithDelay (WindowUtility.choosePersonageWindow, WindowPriority.Low, new Hashtable { { "personageView", this }, { "openByClick", false } }, 0.1f);
			return;
		case HeroType.Male:
			animator.runtimeAnimatorController = boyAnimatorController;
			spriteRenderer.material = boyMaterial;
			break;
		case HeroType.Female:
			animator.runtimeAnimatorController = girlAnimatorController;
			spriteRenderer.material = girlMaterial;
			break;
		}
		// Rebind makes the animator pick up the newly assigned controller.
		animator.Rebind ();
	}
}
