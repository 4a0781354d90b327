/*
 * Bootstraps shared data services. Awake creates the static DataController and
 * SerializedController, keeps this object across scene changes and subscribes to
 * LoadManager.SceneStartLoad. Each scene-load notification runs the one-time manager setup on the
 * first load and the per-load path afterwards, with IsInitialised as the switch. When the
 * application pauses, all data is written through DataContr.WriteAll.
 */
using Core.DataManagement;
using UnityEngine;

namespace Core.SceneConfigurator
{
    public class StartSceneMonoFile : MonoBehaviour
    {
        #region PublicFields

        public static DataController DataContr { get; private set; }
        public static SerializedController SerializedController { get; private set; }
        #endregion
        

        #region ConstFields

        private const string FirstInitSceneName = "PreGameScene";

        #endregion

        #region PrivateFields

        private bool IsInitialised ;

        #endregion
        
        #region LoadMethods

        private void Awake()
        {
            // BaseDataObject reads and writes go through SerializedController, so these must exist
            // first; a second instance's Awake would replace both statics.
            DataContr = new DataController();
            SerializedController = new SerializedController();
            DontDestroyOnLoad(this);
            LoadManagersFromPregame();
            LoadManager.SceneStartLoad += LoadManagerOnSceneLoad;

        }

        private void Start()
        {
            LoadManagersAfterStart();
        }

        private void LoadManagersAfterStart()
        {
        }

        /// <summary>
        /// Order matters. On the first call IsInitialised is still false, so InitFirst runs
        /// ManagersInit and InitEverySceneLoad returns early. From the second call on, InitFirst
        /// returns early and InitEverySceneLoad passes its check.
        /// </summary>
        private void LoadManagerOnSceneLoad()
        {
            InitFirst();
            InitEverySceneLoad();
            IsInitialised = true;
        }

        private void InitFirst()
        {
            if (IsInitialised)
            {
                return;
            }
        
        ManagersInit();
        }

        private void InitEverySceneLoad()
        {
            if (IsInitialised == false)
            {
                return;
            }

    }

        private void LoadManagersFromPregame()
        {
        }
        private static void ManagersInit()
        {
    }


        #endregion
        
        #region DataControl

        private void OnApplicationPause(bool pause)
        {
            // Only the transition into pause writes data; resuming returns without writing.
            if (pause == false)
            {
                return;
            }

            DataContr.WriteAll();
        }
        #endregion
    }
}
