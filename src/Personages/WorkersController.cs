/*
 * Keeps the global roster of workers behind static methods, backed by a lazily created singleton
 * that holds a WorkersModel and a WorkersView. Controllers register through AddWorker, resource
 * clicks go to a personage chosen by the model and are recorded in a resource-id map, and
 * buildings start and stop crafting for groups of workers. Count and collecting changes are
 * broadcast through three events that outside code joins with SafeSubscribe and SafeUnsubscribe,
 * keyed by EventType. Each scene unload clears the model while the singleton itself stays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CustomLogger;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Personages
{
    public class WorkersController
    {
        private static WorkersController _instance;

        private WorkersModel _workersModel;
        private WorkersView _workersView;
        private Unit _parentHut;
        public static Action OnStopCollecting;

        /// <summary>
        /// Empty default handlers let the methods below invoke these events without null checks.
        /// </summary>
        private event Action<int> OnWorkersCountChange = a => { };
        private event Action<int> OnFedWorkersCountChange = a => { };
        private event Action OnWorkersCollecting = () => { };

        private WorkersController() { }

        #region Initialize

        /// <summary>
        /// _instance is assigned before Initialize, which reads Instance itself; in the other order
        /// the getter would recurse forever. sceneUnloaded is hooked once, on first access.
        /// </summary>
        private static WorkersController Instance
        {
            get
            {
                if (_instance != null) return _instance;

                _instance = new WorkersController();
                SceneManager.sceneUnloaded += ClearModel;
                Initialize();

                return _instance;
            }

        }

        private static void Initialize()
        {
            Instance._workersModel = new WorkersModel();
            Instance._workersView = new WorkersView();
            Instance._workersView.Initialize(Instance._workersModel);
        }

        private static WorkersModel Model => Instance._workersModel;
        private static WorkersView View => Instance._workersView;

        /// <summary>
        /// A handler already in the list is ignored, so repeated calls never stack duplicates.
        /// method must be an Action for OnWorkersCollecting or an Action&lt;int&gt; for the count
        /// events, or the cast throws.
        /// </summary>
        public static void SafeSubscribe(EventType type, object method)
        {
            if (IsEventHandlerRegistered(type, method)) return;
            
            switch (type)
            {
                case EventType.OnWorkersCollecting: 
                    Instance.OnWorkersCollecting += (Action) method;
                    break;
                
                case EventType.OnWorkersCountChange: 
                    Instance.OnWorkersCountChange += (Action<int>) method;
                    break;
                
                case EventType.OnFedWorkersCountChange: 
                    Instance.OnFedWorkersCountChange += (Action<int>) method;
                    break;
            }
        }
        
        public static void SafeUnsubscribe(EventType type, object method)
        {
            if (!IsEventHandlerRegistered(type, method)) return;
            
            switch (type)
            {
                case EventType.OnWorkersCollecting: 
                    Instance.OnWorkersCollecting -= (Action) method;
                    break;
                
                case EventType.OnWorkersCountChange: 
                    Instance.OnWorkersCountChange -= (Action<int>) method;
                    break;
                
                case EventType.OnFedWorkersCountChange: 
                    Instance.OnFedWorkersCountChange -= (Action<int>) method;
                    break;
            }
        }

        /// <summary>
        /// Any type other than the two named cases is checked against OnWorkersCountChange.
        /// Delegate equality compares target and method, so a new delegate for the same method on
        /// the same object counts as registered.
        /// </summary>
        private static bool IsEventHandlerRegistered(EventType type, object searchDel)
        {
            Delegate handler;
            switch (type)
            {
                case EventType.OnWorkersCollecting: handler = Instance.OnWorkersCollecting; break;
                case EventType.OnFedWorkersCountChange: handler = Instance.OnFedWorkersCountChange; break;
                default: handler = Instance.OnWorkersCountChange; break;
            }

            return handler != null 
                   && searchDel != null
                   && handler.GetInvocationList()
                       .Any(curDelegate => curDelegate == (Delegate)searchDel);
        }
        #endregion

        #region Interface
        
        public static List<PersonageController> GetAllWorkers()
        {
            return Model.AllWorkers;
        }

        public static List<PersonageController> GetFedWorkers()
        {
            return Model.FedWorkers;
        }

        public static List<PersonageController> GetPersonages()
        {
            return Model.Personages;
        }

        public static Unit GetParentHut()
        {
            // The lookup is cached after its first non-null result; a null result is looked up
            // again on the next call.
            return Instance._parentHut ??
                   (Instance._parentHut = UnitsManager.instance.FindBySid(90));
        }
        #endregion

        #region Work with personages :  Create, Remove, Montage, Satiety

        public static void AddWorker(PersonageController worker)
        {
            Model.AddWorker(worker);
            Instance.OnFedWorkersCountChange.Invoke(Model.FedWorkers.Count);
            Instance.OnWorkersCountChange.Invoke(Model.AllWorkers.Count);
        }
        
        public static void RemoveWorker(PersonageController worker)
        {
            Model.RemoveWorker(worker);
            Instance.OnFedWorkersCountChange.Invoke(Model.FedWorkers.Count);
            Instance.OnWorkersCountChange.Invoke(Model.AllWorkers.Count);
        }

        public static void OnResourceClick(Resource resourceUnit)
        {
            // The model picks which personage serves the click; with none available the click is
            // logged and dropped.
            var personage = Model.GetPersonageOnResource();
            if (personage == null)
            {
                DebugLogger.Log(null, $"Personage not found for this resource! ReplaceID: {resourceUnit.replace.id}",
                    LogColor.cyan);
                return;
            }

            personage.ResourceClick(resourceUnit);
            StartWorkWithResource(personage, resourceUnit.replace.id);
        }

        private static void StartWorkWithResource(PersonageController personage, int replaceID)
        {
            // Only the first personage recorded for a resource id is kept, and OnWorkersCollecting
            // fires only when a new entry is added.
            if (IsAttachedToResource(replaceID)) return;
            
            Model.AttachedToResources.Add(replaceID, personage);
            Instance.OnWorkersCollecting.Invoke();
        }

        private static bool IsAttachedToResource(int replaceID)
        {
            return Model.AttachedToResources.Any(keyValue => keyValue.Key == replaceID);
        }

        public static void OnFinishResourceKick(PersonageController personage, bool isLastResource = false)
        {
            // Uses the id Model.GetResourceID returns for this personage; OnWorkersCollecting
            // fires whether or not anything was removed.
            var resourceIterator = Model.GetResourceID(personage);
            
            if (Model.AttachedToResources.ContainsKey(resourceIterator)) 
                RemovePersonageFormResourcesDictionary(personage, isLastResource);
            
            Instance.OnWorkersCollecting.Invoke();
        }

        private static void RemovePersonageFormResourcesDictionary(PersonageController personage, bool isLastResource = false)
        {
            var resourceIterator = Model.GetResourceID(personage);
            var resourceList = Model.GetResourceList(personage);
            // A last collect removes just that one id; otherwise every id in the personage's
            // resource list is removed, and Remove ignores absent ids.
            if (isLastResource) Model.AttachedToResources.Remove(resourceIterator);
            else
            {
                foreach (var replaceID in resourceList)
                {
                    Model.AttachedToResources.Remove(replaceID);
                }
            }
        }

        private static List<PersonageController> GetAttachedWorkers(int count, int replaceID)
        {
            // Workers tied to the building are removed only when none or exactly count are found,
            // each removal raising both count events. Any other number, such as count 2 with 1
            // found, is logged and returns null with nothing removed.
            var workers = Model.AllWorkers
                .Where(worker => worker.AttachedBuildingID.Equals(replaceID)).ToList();
            if (workers.Count.Equals(0) || workers.Count.Equals(count))
            {
                workers.ForEach(RemoveWorker);
                return workers;
            }

            DebugLogger.Error(null, 
                $"Critical error in Workers system! Need workers {count}. Found workers: {workers.Count}", LogColor.red);
            return null;
        }

        public static void DetachWorkers(IEnumerable<PersonageController> freeWorkers, int replaceID)
        {
            var attachedWorkers = Model.AllWorkers
                .Where(worker => worker.AttachedBuildingID.Equals(replaceID)).ToList();

            // Union drops duplicates, so a worker both passed in and attached to the building is
            // stopped only once.
            var allWorkers = freeWorkers.Union(attachedWorkers.Select(worker => worker)).ToList();
            
            StopCrafting(allWorkers);

            foreach (var worker in allWorkers)
            {
                // Every worker goes back through Model.AddWorker after crafting; those with
                // capacity 0 or less are removed from the model first.
                if (worker.Capacity <= 0) 
                    Model.RemoveWorker(worker);
                Model.AddWorker(worker);
            }
            
            Instance.OnWorkersCountChange.Invoke(Model.AllWorkers.Count);
            Instance.OnFedWorkersCountChange.Invoke(Model.FedWorkers.Count);
        }

        public static void StartCrafting(Unit attachedBuilding, List<PersonageController> workers)
        {
            foreach (var worker in workers)
            {
                worker.StartCrafting(attachedBuilding);
            }
        }

        private static void StopCrafting(List<PersonageController> workers)
        {
            foreach (var worker in workers)
            {
                worker.FinishCrafting();
            }
            
            EndWorkAnimationCycle(workers);
        }
        
        public static void StartWorkAnimationCycle(List<PersonageController> workers, Action callback)
        {
            float startDelay = 0;
            foreach (var worker in workers)
            {
                // Delays accumulate, staggering workers by 1.5 to 2 s each: three workers start
                // after about 1.7, 3.5 and 5.3 s. Only the first worker carries the callback, so a
                // cycle is reported once.
                startDelay += UnityEngine.Random.Range(1.5f, 2f);
                if (workers.First().Equals(worker))worker.StartWorkingAnimation(startDelay, callback);
                else worker.StartWorkingAnimation(startDelay);
            }
        }

        private static void EndWorkAnimationCycle(ICollection<PersonageController> workers)
        {
        }

        public static void OnSatiety(PersonageController personage)
        {
            Model.AddWorker(personage);
            Instance.OnWorkersCountChange.Invoke(Model.AllWorkers.Count);
            Instance.OnFedWorkersCountChange.Invoke(Model.FedWorkers.Count);
        }

        public static void OnSatietyEnd(PersonageController personage)
        {
            Model.RemoveWorker(personage);
            Instance.OnWorkersCountChange.Invoke(Model.AllWorkers.Count);
            Instance.OnFedWorkersCountChange.Invoke(Model.FedWorkers.Count);
        }
        #endregion

        public static void StopResourcesCollecting()
        {
            // Only personages currently Collecting are stopped. Both notifications fire even if
            // none was collecting; OnStopCollecting has no default handler, hence the
            // null-conditional call.
            foreach (var personage in Model.Personages)
            {
                if (personage.Status.Equals(WorkerStatus.Collecting)) personage.StopCollecting();
            }
            
            Instance.OnWorkersCollecting.Invoke();
            OnStopCollecting?.Invoke();
        }

        private static void ClearModel(Scene activeScene)
        {
            // The singleton and its event subscribers survive the unload; only the model's data is
            // cleared.
            Model.ClearModel();
        }

        public static void CreateNewWorker(int SID, Vector2 positionInGrid, Action<Unit> callback = null)
        {
            UnitsCreator.CreateUnit(SID, positionInGrid, callback);
        }

        /// <summary>
        /// -1 until PersonageModel.Clicked stores a clicked worker's replace id.
        /// </summary>
        public static int searchID = -1;
    }



    /// <summary>
    /// Hungry comes from FinishCrafting when capacity reaches 0 and from the initial status of
    /// non-hero workers that are not attached to a building; Collecting lasts only for a resource
    /// session.
    /// </summary>
    public enum WorkerStatus
    {
        Ready,
        Collecting,
        Crafting,
        Hungry
    }

    public enum WorkerType
    {
        SimpleWorker,
        Personage
    }

    public enum EventType
    {
        OnWorkersCollecting,
        OnWorkersCountChange,
        OnFedWorkersCountChange,
    }
}
