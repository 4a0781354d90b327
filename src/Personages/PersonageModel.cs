/*
 * Holds a worker's state on top of Unit: static data, type, status, the attached building or
 * resource, and the collecting queue with per-resource counts. Initialize must run before the
 * collections are used; attaching a building records its id in crafted and pins the unit, while
 * detaching undoes both and uses up one capacity.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Personages
{
    public class PersonageModel : Unit
    {
        [HideInInspector] public GameDataModel.PersonagesData unitInfo;
        [HideInInspector] public WorkerType workerType;
        [HideInInspector] public WorkerStatus status;
        [HideInInspector] public Building attachedBuilding;
        [HideInInspector] public Resource attachedResource;
        [HideInInspector] public Dictionary<int, int> resourcesCapacity;
        [HideInInspector] public Queue<Resource> resourcesQueue;


        public void Initialize()
        {
            Start();
            resourcesCapacity = new Dictionary<int, int>();
            resourcesQueue = new Queue<Resource>();

            unitInfo = GameData.GetModel<GameDataModel.PersonagesDataModels>().GetPersonage(sid);
            SetWorkerType();
            SetStatus();
        }

        public override void Clicked()
        {
            base.Clicked();
            // Stores this unit's id in WorkersController.searchID before FindManager.Find runs.
            WorkersController.searchID = replace.id;
            Others.FindManager.Find(90);
        }    

        public void AttachBuilding(Building building)
        {
            attachedBuilding = building;
            crafted = building.replace.id;
            replace.isStatic = true;
        }

        public void DetachBuilding()
        {
            attachedBuilding = null;
            crafted = 0;
            replace.isStatic = false;

            DecrementCapacity();
        }

        private void DecrementCapacity()
        {
            // Capacity drops once per detach, so each finished crafting job costs one;
            // FinishCrafting reads the result.
            capacity--;
        }

        private void SetWorkerType()
        {
            if (this is HeroModel) workerType = WorkerType.Personage;
            else workerType = WorkerType.SimpleWorker;
        }

        private void SetStatus()
        {
            if (this is HeroModel)
            {
                status = WorkerStatus.Ready;
                return;
            }

            // Heroes always start Ready; other workers start Hungry unless crafted is nonzero,
            // meaning they are attached to a building.
            status = crafted.Equals(0) ? WorkerStatus.Hungry : WorkerStatus.Ready;

        }

    }
}
