/*
 * A help window with three tabs that shows one of three pages at a time. Start attaches a click
 * handler to the "BackgroundIcon" UIButton of each tab and then selects the description tab as the
 * default. Each handler shows its own page through SetActivePage and sets the backgrounds of all
 * three tabs through SetTabActive. GetButtonForTip comes from IButtonTip and can only be set from
 * inside this class.
 */
using UnityEngine;

namespace Assets.Scripts.Client.Game.MGGalaxy
{
    public class MGGalaxyHelpWindowController : Window, IButtonTip
    {
        /******************
		* NESTED TYPES
		* ***************/
        public enum HelpTab
        {
            /// <summary>
            /// These values select the page that SetActivePage turns on. Description is explicitly
            /// 0, so Booster and Debuff follow as 1 and 2.
            /// </summary>
            Description = 0,
            Booster,
            Debuff
        }

        /************
         * SERIALIZE FILEDS
         * **********/
        [Header("Tabs")]
        [SerializeField]
        private GameObject _descriptionTab;
        [SerializeField]
        private GameObject _boosterTab;
        [SerializeField]
        private GameObject _debuffTab;

        [Header("Pages")]
        [SerializeField]
        private GameObject _descriptionPage;
        [SerializeField]
        private GameObject _boosterPage;
        [SerializeField]
        private GameObject _debuffPage;

        public UnityEngine.GameObject GetButtonForTip
        {
            get;
            private set;
        }

        /************
		 * UNITY METHODS
		 * ***********/
        private void Start()
        {
            // Set button listeners
            _descriptionTab.transform.Find("BackgroundIcon").GetComponent<UIButton>().onClick.Add(new EventDelegate(SetActiveTabDescription));
            _boosterTab.transform.Find("BackgroundIcon").GetComponent<UIButton>().onClick.Add(new EventDelegate(SetActiveTabBooster));
            _debuffTab.transform.Find("BackgroundIcon").GetComponent<UIButton>().onClick.Add(new EventDelegate(SetActiveTabDebuff));

            // Set description as default
            SetActiveTabDescription();
        }

        /*****************
		* BUTTON CALLBACKS
		* ***************/
        private void SetActiveTabDescription()
        {
            // The page is shown first and then the tab backgrounds are set. Every handler sets all
            // three tabs, so the tab that was active before is always cleared.
            SetActivePage(HelpTab.Description);
            SetTabActive(_descriptionTab, true);
            SetTabActive(_boosterTab, false);
            SetTabActive(_debuffTab, false);
        }

        private void SetActiveTabBooster()
        {
            SetActivePage(HelpTab.Booster);
            SetTabActive(_descriptionTab, false);
            SetTabActive(_boosterTab, true);
            SetTabActive(_debuffTab, false);
        }

        private void SetActiveTabDebuff()
        {
            SetActivePage(HelpTab.Debuff);
            SetTabActive(_descriptionTab, false);
            SetTabActive(_boosterTab, false);
            SetTabActive(_debuffTab, true);
        }

        /// <summary>
        /// Each tab must have children named InactiveBackground and ActiveBackground. The two are
        /// always set to opposite states, so exactly one background shows. If a child is missing,
        /// Find returns null and the .gameObject access throws.
        /// </summary>
        private void SetTabActive(GameObject tab, bool active)
        {
            tab.transform.Find("InactiveBackground").gameObject.SetActive(!active);
            tab.transform.Find("ActiveBackground").gameObject.SetActive(active);
        }

        private void SetActivePage(HelpTab tab)
        {
            // All three pages are hidden before the switch, so at most one page ends up visible. A
            // value outside the enum leaves every page hidden.
            _descriptionPage.SetActive(false);
            _boosterPage.SetActive(false);
            _debuffPage.SetActive(false);

            switch (tab)
            {
                case HelpTab.Description:
                    _descriptionPage.SetActive(true);
                    break;
                case HelpTab.Booster:
                    _boosterPage.SetActive(true);
                    break;
                case HelpTab.Debuff:
                    _debuffPage.SetActive(true);
                    break;
            }
        }
    }
}
