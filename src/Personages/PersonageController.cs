/*
 * Drives one worker through its life. Setup waits until the unit exists or all units have loaded,
 * then initializes the model, the view and the worker's registration with WorkersController.
 * Resource clicks feed a per-worker queue: the view plays a one-second collect and calls
 * OnCollectingProcessFinish, and the controller then moves to the next queued resource or resets
 * the worker to Ready. Crafting attaches the model to a building, switches status and pushes the
 * unit to WorldManager, with SwitchStatus raising OnStatusSwitch on each change.
 */
using System;
using System.Linq;
using UnityEngine;
using CustomLogger;

namespace Personages
{
    [RequireComponent(typeof(PersonageModel))]
    [RequireComponent(typeof(PersonageView))]
    public class PersonageController : MonoBehaviour
    {
        [SerializeField] private PersonageModel model;
        [SerializeField] private PersonageView view;

        /// <summary>
        /// Starts with an empty handler so SwitchStatus can invoke it without a null check.
        /// </summary>
        public event Action<WorkerStatus> OnStatusSwitch = a => { };
        
        #region Unit Interface

        public void Awake()
        {
            model = GetComponent<PersonageModel>();
            view = GetComponent<PersonageView>();

            // An already created unit initializes at once and moves to the global grid; otherwise
            // initialization waits for the all-units-loaded event.
            if (model.replace.IsCreated) {Initialize(); TransferToGlobalGrid();}
            else UnitsManager.instance.InvokedOnAllUnitsLoad += Initialize;
        }

        private void Initialize()
        {
            // Unsubscribing first makes initialization run at most once, whichever path called it.
            UnitsManager.instance.InvokedOnAllUnitsLoad -= Initialize;
            // Model first: its queue and dictionary are only allocated here, and every later call
            // uses them.
            model.Initialize();
            view.Initialize(this, model);
            WorkersController.AddWorker(this);
        }
        #endregion

        public void AttachBuilding(Building building)
        {
            model.attachedBuilding = building;
        }

        #region Collecting resources

        public void ResourceClick(Resource resourceUnit)
        {
            // Capacity bookkeeping runs on every click, even when the queue check then refuses the
            // resource.
            ChangeResourceCapacity(resourceUnit);
            // A worker already collecting only queues the resource; the running collect picks it
            // up when the current one finishes.
            if (model.status.Equals(WorkerStatus.Collecting))
            {
                if(CanAddPersonageToQueue(resourceUnit)) model.resourcesQueue.Enqueue(resourceUnit);
                return;
            }
            
            SwitchStatus(WorkerStatus.Collecting);
            
            model.resourcesQueue.Enqueue(resourceUnit);
            StartCollectResource();
        }
        
        private void StartCollectResource()
        {
            if (model.resourcesQueue.Count.Equals(0))
            {
                FinishCollectingResource();
                return;
            }
            
            // The head is peeked, not dequeued: it stays queued while being collected and is
            // removed after the collect ends.
            var resource = model.attachedResource = model.resourcesQueue.Peek();
            // A null head, or one RequiredForCollect rejects, ends the whole session and discards
            // everything queued behind it.
            if (resource != null && resource.RequiredForCollect())
            {
                resource.IsHandling = true;
                SwitchStatus(WorkerStatus.Collecting);
                view.StartResourceCollecting();
                return;
            }
            
            FinishCollectingResource();
        }
        
        /// <summary>
        /// Tracks, per resource id, how many more clicks this worker may spend on it. The first
        /// click stores capacity - 1; later clicks clamp the value to the current capacity and
        /// decrement it, never below 0. With capacity 3 the values run 2, 1, 0, 0, so the hand
        /// shows 1, 2, 3, 3.
        /// </summary>
        private void ChangeResourceCapacity(Resource resourceUnit)
        {
            var resourceId = resourceUnit.replace.id;
            var resourcesCapacity = model.resourcesCapacity;
            if (resourcesCapacity.ContainsKey(resourceUnit.replace.id))
            {
                if (resourcesCapacity[resourceId] > resourceUnit.capacity)
                    resourcesCapacity[resourceId] = resourceUnit.capacity;
                if(resourcesCapacity[resourceId] > 0) resourcesCapacity[resourceId]--;
            }
            else resourcesCapacity.Add(resourceId, resourceUnit.capacity-1);
            
            view.CreateResourceTextCount(resourceUnit, resourcesCapacity[resourceId]);
        }

        /// <summary>
        /// Accepts while fewer than capacity entries with the same resource id are queued, skipping
        /// nulls: with capacity 2 and two copies queued, a third is refused.
        /// </summary>
        private bool CanAddPersonageToQueue(Unit resourceUnit)
        {
            if (model.resourcesQueue.Count.Equals(0)) return true;
            var resourceCapacity = resourceUnit.capacity;

            var resourcesInQueue = model.resourcesQueue
                .Where(resource => resource != null);
            
            var amountOfPersonageOnResource = resourcesInQueue
                .Count(resource => resource.replace.id == resourceUnit.replace.id);
            
            var result = amountOfPersonageOnResource < resourceCapacity;
            return result;
        }
        
        /// <summary>
        /// Called when a view collect ends. With a resource attached it refreshes the hand,
        /// releases and collects the resource, then continues in FinishWorkWithResource; without
        /// one it either stops animating or drops the queue head and tries the next.
        /// </summary>
        public void OnCollectingProcessFinish()
        {
            var resource = model.attachedResource;
            if (resource != null)
            {
                var resourceId = resource.replace.id;
                // The hand is updated only if it still belongs to this resource and the worker
                // tracks a count for it.
                if (resourceId == resource.ResourceHand.replaceID && model.resourcesCapacity.ContainsKey(resourceId))
                {
                    var capacity = model.resourcesCapacity[resourceId];
                    view.UpdateResHand(resource, capacity);
                }
                // Released before Collect, whose result says whether this was the resource's last
                // collect.
                model.attachedResource = null;
                resource.IsHandling = false;
                var isLastResource = resource.Collect();
                FinishWorkWithResource(resource, isLastResource);
            }
            else
            {
                OnFinishResourceKick();
                
                if (model.resourcesQueue.Count.Equals(0))
                    view.ResetAnimation();
                else
                {
                    model.resourcesQueue.Dequeue();
                    StartCollectResource();
                }
            }
        }

        public void FinishWorkWithResource(Resource resource, bool isLastResource = false)
        {
            // A last collect removes only this resource's id from WorkersController's map; calls
            // with false remove every id in the worker's resource list.
            if(isLastResource) WorkersController.OnFinishResourceKick(this, true);
            
            QuestManager.instance.CheckAction("personage", "auto", resource.sid, 1, 0.5f);

            if (model.resourcesQueue.Count.Equals(0))
            {
                WorkersController.OnFinishResourceKick(this, false);
                FinishCollectingResource();
                return;
            }
            
            model.resourcesQueue.Dequeue();
            StartCollectResource();
        }

        public void OnFinishResourceKick()
        {
            WorkersController.OnFinishResourceKick(this, false);
        }

        /// <summary>
        /// Pins the worker and snaps it back onto its own node, resets animation and status, and
        /// clears the queue and per-resource counts so the next session starts fresh.
        /// </summary>
        private void FinishCollectingResource()
        {
            var replace = model.replace;
            replace.isStatic = true;
            replace.SetToPosition(replace.positionInGrid, replace.unitIsland);
            model.attachedResource = null;
            view.ResetAnimation();
            SwitchStatus(WorkerStatus.Ready);
            model.resourcesQueue.Clear();
            model.resourcesCapacity.Clear();

            WorkersController.OnFinishResourceKick(this, false);
        }

        public void StopCollecting()
        {
            // Stops the collect coroutine first so it cannot call OnCollectingProcessFinish after
            // the reset.
            view.StopAllCoroutines();
            FinishCollectingResource();
        }
        #endregion

        #region Crafting Items

        public void StartCrafting(Unit productionUnit)
        {
            // model.AttachBuilding also stores the building id in crafted, which
            // AttachedBuildingID returns, and marks the worker static.
            model.AttachBuilding(productionUnit as Building);
            SwitchStatus(WorkerStatus.Crafting);
            WorldManager.instance.UpdateUnit(model.replace.unitIsland.name, model);
        }

        public void FinishCrafting()
        {
            model.DetachBuilding();

            if (Capacity < 0) 
                DebugLogger.Error(this, $"Capacity can't be negative! Somewhere in logic present an error! Unit ID: {model.replace.id}", LogColor.red);
            // DetachBuilding has just decremented capacity, so a worker entering with 1 leaves
            // with 0 and becomes Hungry; any nonzero value gives Ready.
            if (Capacity.Equals(0)) SwitchStatus(WorkerStatus.Hungry);
            else SwitchStatus(WorkerStatus.Ready);

            WorldManager.instance.UpdateUnit(model.replace.unitIsland.name, model);
        }
        
        public void StartWorkingAnimation(float startDelay, Action callback = null)
        {
            var attachedBuilding = model.attachedBuilding;
            view.StartAnimationCycle(startDelay, attachedBuilding, callback);
        }

        public void EndWorkingAnimation(float startDelay, Unit attachedUnit)
        {
            view.StopCraftingAnimation(startDelay, attachedUnit);
        }
        #endregion

        private void TransferToGlobalGrid()
        {
            view.TransferToGlobalGrid();
        }
        
        private void SwitchStatus(WorkerStatus newStatus)
        {
            model.status = newStatus;
            OnStatusSwitch.Invoke(model.status);
        }

        #region Properties

        public int Sid => model.sid;
        public int ReplaceID => model.replace.id;
        public int Capacity => model.capacity;
        public string Type => model.type;
        public WorkerType WorkerType => model.workerType;
        public WorkerStatus Status => model.status;

        /// <summary>
        /// Unity's bool conversion treats a missing or destroyed building as false, giving 0.
        /// </summary>
        public int FullCraftingTime => model.attachedBuilding 
            ? model.attachedBuilding.GetFullCraftTime() : 0;
        public int CraftingTimeLeft => model.attachedBuilding 
            ? model.attachedBuilding.GetWorkTime() : 0;
        public int AttachedBuildingID => model.crafted;

        public Unit Unit => model;
        public GameDataModel.PersonagesData PersonageData => model.unitInfo;
        #endregion
    }
}
