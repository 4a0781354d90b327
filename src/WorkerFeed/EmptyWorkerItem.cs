/*
 * Fills a worker-feed slot with an item that only offers a hut upgrade. It meets the
 * IWorkerFeedItem interface with empty methods, so its getters return an empty string and
 * Vector3.zero and its setters discard the value. Initialization caches the worker-feed window,
 * and OnUpgradeClick later needs it to get the hut for the upgrade window. That makes
 * Initialization a precondition for OnUpgradeClick. The personage argument is ignored.
 */
using System.Collections;
using Personages;
using UnityEngine;

namespace WorkerFeed
{
    public class EmptyWorkerItem : MonoBehaviour, IWorkerFeedItem
    {
        [SerializeField] private UILabel titleRequireLabel;
        [SerializeField] private UILabel levelLabel;
        [SerializeField] private UILabel upgradeButtonLabel;

        private WorkerFeedWindow _workerFeedWindow;

        public void Initialization(PersonageController personage)
        {
            // The cast gives null if the open window isn't a WorkerFeedWindow.
            _workerFeedWindow = WindowManager.instance.GetWindow(WindowUtility.workerFeedWindow) as WorkerFeedWindow;
            TranslateLabels();
        }

        public void UpdateItem()
        {
        }

        public void Tick()
        {
        }

        private void OnPress(bool isDown)
        {
            if (isDown)
            {
                // Negative punch values make the button briefly shrink, then spring back
                // elastically over one second.
                iTween.PunchScale(upgradeButtonLabel.parent.gameObject,
                    iTween.Hash("x", -0.2f, "y", -0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
            }

        }

        /// <summary>
        /// Queues the hut upgrade window above the other windows, passing the hut that opened the
        /// worker-feed window under the "unit" key.
        /// </summary>
        public void OnUpgradeClick()
        {
            SoundManager.Instance.PlaySingle("Click");
            Hashtable parameters = new Hashtable
            {
                {"unit", _workerFeedWindow.GetCalledHut()}
            };

            WindowManager.instance.AddWindowToQueue(WindowUtility.hutUpgradeWindow, WindowPriority.OverOtherWindows, parameters);
        }

        private void TranslateLabels()
        {
        }

        public void OnStatusSwitch(WorkerStatus newStatus)
        {
        }

        public void PlayAppearAnimation()
        {
        }

        public void Highlight()
        {
        }

        public string PharseLocaleKey
        {
            get { return string.Empty; }
            set { }
        }

        public Vector3 FoodFlyFromPosition
        {
            get { return Vector3.zero; }
            set { }
        }
    }
}
