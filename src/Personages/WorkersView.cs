/*
 * Keeps the top panel's fed/total worker label and stop button in step with the workers model. It
 * subscribes to count-change and collecting events on initialize and applies both updates once
 * right away.
 */
using System.Linq;
using System.Text;

namespace Personages {
    public class WorkersView {
        WorkersModel _model;

        public void Initialize(WorkersModel model) {
            _model = model;
            WorkersController.SafeSubscribe(EventType.OnFedWorkersCountChange, UpdateWorkersLabel);
            WorkersController.SafeSubscribe(EventType.OnWorkersCollecting, OnWorkersCollecting);
            UpdateWorkersLabel(_model.FedWorkers.Count);
            OnWorkersCollecting();
        }

        public void UpdateWorkersLabel(int workersCount) {
            var countBuilder = new StringBuilder();
            // For example, 3 fed workers out of 5 in total gives the label "3/5".
            countBuilder.Append(workersCount);
            countBuilder.Append("/");
            countBuilder.Append(WorkersController.GetAllWorkers().Count);
            TopPanelBridge.UIPanel.SetWorkersCount(countBuilder.ToString());
        }

        public void OnWorkersCollecting() {
            // The stop button shows if any personage is collecting, and an empty list hides it.
            bool show = _model.Personages.Any(personage => personage.Status.Equals(WorkerStatus.Collecting));
            TopPanelBridge.UIPanel.SetActiveStopButton(show);
        }

    }
}
