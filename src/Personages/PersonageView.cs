/*
 * Animates and moves one worker on the grid. It runs a random idle walk loop, the one-second
 * resource collect that reports back to the controller, and the crafting cycle: teleport invisibly
 * into a building, fade in while walking out, sit and work, stand up, walk back and fire a
 * callback. Leaving a building goes through TransferToGlobalGrid, which teleports to a free node
 * when no walk starts. Steps are chained through walk.OnStateChange and animator state-behaviour
 * events, each handler removing itself once it has fired.
 */
using System.Collections;
using System.Collections.Generic;
using CustomLogger;
using FreeNodeSearching;
using UnityEngine;

namespace Personages
{
    public class PersonageView : MonoBehaviour
    {
        [SerializeField] protected Walk walk;
        [SerializeField] protected Animator animator;
        [SerializeField] protected SpriteRenderer spriteRenderer;
        
        protected PersonageController _controller;
        protected PersonageModel _model;
        
        private WorkerFeedSample _sample;
        private System.Action _animationCycleCallback;
        private string _currentAnimatorName;
        private float _animationStartDelay;
        private const int GrabbingAnimationCyclesMaximum = 10;


        #region Initialize

        public virtual void Initialize(PersonageController controller, PersonageModel model)
        {
            _controller = controller;
            _model = model;

            // Paired with the unsubscribe in OnDestroy.
            walk.OnTeleportHero += GoFromAlpha;
            walk.walkCenter = _model.replace.positionInGrid;

            // The idle walk loop is not started during the tutorial.
            if (!WorldManager.instance.IsTutorial) StartCoroutine(StartWalk());
        }

        #endregion

        private static string GetAnimationName(Resource resource)
        {
            switch (resource.collectInstrument)
            {
                case Resource.CollectInstrument.Axe:
                    return "Timber";
                case Resource.CollectInstrument.Pick:
                    return "Mining";
                default:
                    return "Gather";
            }
        }
        
        /// <summary>
        /// Restores every bool, float and int parameter to its controller default; triggers are
        /// left as they are.
        /// </summary>
        public void ResetAnimation()
        {
            var animatorParameters = animator.parameters;

            foreach (var param in animatorParameters)
            {
                switch (param.type)
                {
                    case AnimatorControllerParameterType.Bool:
                        animator.SetBool(param.name, param.defaultBool);
                        break;
                    case AnimatorControllerParameterType.Float:
                        animator.SetFloat(param.name, param.defaultFloat);
                        break;
                    case AnimatorControllerParameterType.Int:
                        animator.SetInteger(param.name, param.defaultInt);
                        break;
                }
            }
        }

        #region Alpha Smooth Animations

        protected void GoFromAlpha()
        {
            const bool inAlpha = false;
            StartCoroutine(SmoothAlphaAnimation(inAlpha));
        }

        /// <summary>
        /// Fades over 0.75 s: inAlpha true fades out, false fades in. Fading in with 0.375 s left
        /// gives progress 0.5 and alpha 0.5. The final assignment sets the exact end value and also
        /// resets RGB to white.
        /// </summary>
        private IEnumerator SmoothAlphaAnimation(bool inAlpha)
        {
            var maxTime = 0.75f;
            while (maxTime > 0)
            {
                var timeProgress = inAlpha ? maxTime / 0.75f : 1 - (maxTime / 0.75f);
                var alpha = Mathf.Lerp(0, 1, timeProgress);
                var color = spriteRenderer.color;
                spriteRenderer.color = new Color(color.r, color.g, color.b, alpha);
                maxTime -= Time.deltaTime;
                yield return null;
            }
            spriteRenderer.color = inAlpha ? new Color(1, 1, 1, 0) : Color.white;
        }
        #endregion

        #region Collecting resource
        
        public void StartResourceCollecting()
        {
            if (_model.attachedResource == null) return;
            
            var resourceReplace = _model.attachedResource.replace;
            var newPosition = resourceReplace.positionInGrid;
            // Stands the worker at +1 x, -1 y from the resource on the resource's island: a
            // resource at (4, 7) puts the worker at (5, 6).
            newPosition.x++;
            newPosition.y--;
            _model.replace.SetToPosition(newPosition, resourceReplace.unitIsland);
            StartCoroutine(ResourceCollecting());
        }
        
        private IEnumerator ResourceCollecting()
        {
            OnResourceCollecting();
            float currentTime = 0;
            
            // Waits about one second of frame time, then hands control back to the controller,
            // which may start the next collect.
            while (currentTime < 1)
            {
                currentTime += Time.deltaTime;
                yield return null;
            }
            
            _controller.OnCollectingProcessFinish();
        }

        private void OnResourceCollecting()
        {
            StopWalk();
            _currentAnimatorName = GetAnimationName(_model.attachedResource);
            // Clears the previous instrument flag before setting this resource's one, then resets
            // scale to one.
            ResetAnimation();
            animator.SetBool(_currentAnimatorName, true);
            transform.localScale = Vector3.one;
        }
        
        public void CreateResourceTextCount(Resource resourceUnit, int capacity)
        {
            // Shows collected so far out of capacity: capacity 3 with 2 clicks remaining shows 1
            // of 3.
            resourceUnit.CreateHand(resourceUnit.capacity - capacity, resourceUnit.capacity);
        }
        
        public void UpdateResHand(Resource resource, int capacity)
        {
            resource.ResourceHand.UpdateCapacity(resource.capacity - capacity, resource.capacity);
        }
        #endregion

        #region Crafting Item

        public void StartCrafting(Unit productionUnit)
        {
            // This only sets model.attachedBuilding; unlike the model's AttachBuilding, crafted
            // and isStatic stay unchanged.
            _controller.AttachBuilding(productionUnit as Building);
            ResetAnimation();
            StopWalk();
            SetWorkerPosition(productionUnit.replace.positionInGrid);
        }

        private void SetWorkerPosition(Vector2 workerStartPosition)
        {
            _model.replace.SetToPosition(workerStartPosition, _model.replace.unitIsland);
            Replace.ScaleX(transform);
        }

        public void StopCrafting()
        {
            ResetAnimation();
            walk.StartWalk();
        }
        #endregion

        /// <summary>
        /// Waits 10–15 s, then re-schedules itself outside the tutorial (IsWalkStoped and IsWalked
        /// together cover every walk state). walk.StartWalk runs only when the worker is not already
        /// walking and not being placed from shop or stock.
        /// </summary>
        public IEnumerator StartWalk()
        {
            var randomTime = Random.Range(10f, 15f);
            yield return new WaitForSeconds(randomTime);
            if (walk.IsWalkStoped || walk.IsWalked || _model.replace.fromShopOrStock)
            {
                if (!WorldManager.instance.IsTutorial) StartCoroutine(StartWalk());
                if (walk.IsWalked || _model.replace.fromShopOrStock) yield break;
            }

            walk.StartWalk();
        }

        public void StopWalk()
        {
            walk.StopWalk();
        }
        
        public void StartAnimationCycle(float startDelay, Unit attachedUnit, System.Action callback = null)
        {
            // Cancels the idle walk loop, any fade and any earlier cycle on this object before the
            // new one begins.
            StopAllCoroutines();
            _animationStartDelay = startDelay;
            TeleportInObject(attachedUnit);
            StartCoroutine(StartAnimationCycleWithDelay(attachedUnit, callback));
        }

        private IEnumerator StartAnimationCycleWithDelay(Unit attachedUnit, System.Action callback = null)
        {
            _animationCycleCallback = callback;
            yield return new WaitForSeconds(_animationStartDelay);
            
            // The path starts from the building position the teleport just set, and the worker
            // fades in as it walks out.
            var path = attachedUnit.LocalPathGrid.CreateLocalPath(_model.replace.positionInGrid, true);
            walk.WalkWithPath(path);
            walk.OnStateChange += OnArrivedToPlace;
            GoFromAlpha();
        }

        private void OnArrivedToPlace(WalkState state)
        {
            // Only Stay counts as arrival; the handler removes itself so it fires once per walk,
            // and a building detached meanwhile sends the worker to the global grid.
            if (!state.Equals(WalkState.Stay)) return;
            
            walk.OnStateChange -= OnArrivedToPlace;
            if (_model.attachedBuilding) StartSitDownAnimation();
            else TransferToGlobalGrid();
        }

        #region SitAndWork Animation Cycle

        private void StartSitDownAnimation()
        {
            walk.SwitchAnimatorTrigger("StartWorkCycle");

            var stateBehaviour = animator.GetBehaviour<GrabbingBehaviour>();
            // Subscribes to the behaviour on each sit-down, removing the earlier handler first.
            stateBehaviour.OnGrabbingBegin -= OnGrabbingAnimationBegin;
            stateBehaviour.OnGrabbingBegin += OnGrabbingAnimationBegin;
        }

        private void OnGrabbingAnimationBegin()
        {
            StartCoroutine(SitAndWorkCycle());
        }
        
        private IEnumerator SitAndWorkCycle()
        {
            // Work time shrinks by the start delay rounded up: a 3.4 s delay gives 10 - 4 = 6 s.
            yield return new WaitForSeconds(10 - Mathf.Ceil(_animationStartDelay)); //10 - cycle's length!
            walk.SwitchAnimatorTrigger("StandUp");
            var stateBehaviour = animator.GetBehaviour<StandUpBehaviour>();
            // The same remove-then-add pattern as the grabbing handler keeps a single subscription
            // per stand-up.
            stateBehaviour.OnEmptyStateEnter -= OnStandUpAnimationFinish;
            stateBehaviour.OnEmptyStateEnter += OnStandUpAnimationFinish;
        }

        public void OnStandUpAnimationFinish()
        {
            // A building detached during the cycle sends the worker to the global grid instead of
            // walking back.
            if (!_model.attachedBuilding)
            {
                TransferToGlobalGrid();
                return;
            }

            var pathToCraft = _model.attachedBuilding.LocalPathGrid.CreateLocalPath(_model.replace.positionInGrid, false);
            walk.WalkWithPath(pathToCraft, true);
            walk.OnStateChange += OnArrivedToStartPoint;
        }

        private void OnArrivedToStartPoint(WalkState state)
        {
            if (!state.Equals(WalkState.Stay)) return;
            
            walk.OnStateChange -= OnArrivedToStartPoint;
            // Only the first worker in StartWorkAnimationCycle carries a callback, so for the
            // others this does nothing.
            _animationCycleCallback?.Invoke();
        }
        #endregion

        public void StopCraftingAnimation(float startDelay, Unit attachedHut)
        {
            // Cleared before stopping, so an arrival still in progress cannot report the cancelled
            // cycle.
            _animationCycleCallback = null;
            StopAllCoroutines();
            
            if (attachedHut)
            {
                StartCoroutine(StopCraftingWithSmoothAlpha(startDelay, attachedHut));
                return;
            }
            
            TransferToGlobalGrid();
        }
        
        private IEnumerator StopCraftingWithSmoothAlpha(float startDelay, Unit attachedUnit)
        {
            // Waits for the fade-out to finish, then restarts the cycle without a callback.
            yield return StartCoroutine(SmoothAlphaAnimation(true));
            StartAnimationCycle(startDelay, attachedUnit);
        }
           
        private void TeleportInObject(Unit unit)
        {
            StopWalk();
            // Fully transparent so the jump into the building is hidden;
            // StartAnimationCycleWithDelay fades it back in.
            spriteRenderer.color = new Color(1, 1, 1, 0);
            _model.replace.SetToPosition(unit.replace.positionInGrid);
        }
        
        public void TransferToGlobalGrid()
        {
            // The worker's node is freed only while walk.StartWalk runs and is filled again right
            // after. If no walk began, the worker plays stand-up and teleports with fades to a
            // free node near its position; with no free node it stays put.
            var replace = _model.replace;
            var startPosition = replace.positionInGrid;
            replace.FreeNode(startPosition);
            walk.StartWalk();
            replace.FillNode(startPosition);
            if (walk.IsWalked) return;

            walk.SwitchAnimatorTrigger("StandUp");
            
            var result = NodeFinder.FindFreeNode(replace.unitIsland.grid, replace.positionInGrid);
            
            if(!result.Result.Equals(SearchResult.Success)) return;
            StartCoroutine(TeleportToNode(result.Position));
        }

        private IEnumerator TeleportToNode(Vector2 positionInGrid)
        {
            // The fade-out is awaited before moving; the fade-in then runs on its own.
            yield return StartCoroutine(SmoothAlphaAnimation(true));
            _model.replace.SetToPosition(positionInGrid);
            StartCoroutine(SmoothAlphaAnimation(false));
        }

        private void OnDestroy()
        {
            walk.OnTeleportHero -= GoFromAlpha;
        }
    }
}
