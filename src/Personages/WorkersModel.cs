/*
 * Tracks personages and other workers in separate lists, plus a map from resource IDs to the
 * controller attached to each. Personage-type entries go only to Personages. Other workers go to
 * AllWorkers and, unless hungry, to FedWorkers. Removal takes a worker out of FedWorkers whenever
 * it is there, but out of AllWorkers only when it is hungry. A fed worker that is removed
 * therefore still counts in AllWorkers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Personages {
    public class WorkersModel {
        public readonly List<PersonageController> Personages = new List<PersonageController>();
        public readonly List<PersonageController> FedWorkers = new List<PersonageController>();
        public readonly List<PersonageController> AllWorkers = new List<PersonageController>();
        public readonly Dictionary<int, PersonageController> AttachedToResources = new Dictionary<int, PersonageController>();

        public void AddWorker(PersonageController personage) {
            if (personage.WorkerType.Equals(WorkerType.Personage)) {
                if (!Personages.Contains(personage)) {
                    Personages.Add(personage);
                }
            } else {
                if (!AllWorkers.Contains(personage)) {
                    AllWorkers.Add(personage);
                }

                // The Contains checks keep each list free of duplicates, and a hungry worker is
                // counted in AllWorkers but kept out of FedWorkers.
                if (!FedWorkers.Contains(personage)) {
                    if (!personage.Status.Equals(WorkerStatus.Hungry)) {
                        FedWorkers.Add(personage);
                    }
                }
            }
        }

        public void RemoveWorker(PersonageController personage) {
            if (personage.WorkerType.Equals(WorkerType.Personage)) {
                if (Personages.Contains(personage)) {
                    Personages.Remove(personage);
                }
            } else {
                if (AllWorkers.Contains(personage)) {
                    // A worker that is not hungry stays in AllWorkers after removal.
                    if (personage.Status.Equals(WorkerStatus.Hungry)) {
                        AllWorkers.Remove(personage);
                    }
                }

                if (FedWorkers.Contains(personage)) {
                    FedWorkers.Remove(personage);
                }
            }
        }

        public PersonageController GetPersonageOnResource() {
            // Returns null when no personage is registered.
            return Personages.FirstOrDefault();
        }

        public int GetResourceID(PersonageController personage) {
            // When nothing matches, the default pair yields key 0, so a result of 0 also means the
            // controller is not attached.
            return AttachedToResources.FirstOrDefault(pair => pair.Value.Equals(personage)).Key;
        }

        public List<int> GetResourceList(PersonageController personage) {
            // A controller may hold several resource IDs, and this collects all of them in map
            // order.
            return AttachedToResources.Where(pair => pair.Value.Equals(personage)).Select(pair => pair.Key).ToList();
        }

        bool IsContainsWorker(Object personage) {
            return AttachedToResources.Any(pair => pair.Value.Equals(personage));
        }

        public void ClearModel() {
            Personages.Clear();
            FedWorkers.Clear();
            AllWorkers.Clear();
            AttachedToResources.Clear();
        }

    }
}
