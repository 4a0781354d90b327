/*
 * Places an object for a tutorial step in one of two ways. A non-empty Name picks a prefab: three
 * names map to TutorialResourcesManager fields, and others load from Resources under
 * "TutorialResources/". The prefab is instantiated under the scene's Island and the step finishes
 * at once. An empty Name builds UnitData from the parameters and runs placeUnit. placeUnit first
 * loads the unit prefab from an asset bundle when PrefabsManager lacks it, then places it on the
 * Island. When NeedSave is set, it records the unit in WorldManager before finishing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TutorialScripts.NewCutScene.Instantiate
{
    public class InstantiateAct : BaseAct 
    {
        private Camera mainCamera;
        public CameraControl mainCameraControl;

        private InstantiateParameters _instantiateParameters;

        public override void Execute(BaseParameters parameters)
        {            
            mainCamera = Camera.main;
            base.Execute(parameters);
            if (this.parameters.Target == null) { Complete(); return; }

            _instantiateParameters = parameters as InstantiateParameters;
            checkParalelComplete();
            mainCameraControl = mainCamera.GetComponent<CameraControl>();

            if (parameters.Name.Length > 0)
            {
                var go = Instantiate(LoadGOFromResource(parameters.Name));
                go.transform.parent = FindObjectOfType<Island>().transform;
                go.name = parameters.Name;
                go.transform.localRotation = (parameters as InstantiateParameters).Rotation;
                // Position goes through Island.ConvertToUnityDimention before it is used as the
                // local position under the Island.
                go.transform.localPosition = Island.ConvertToUnityDimention((parameters as InstantiateParameters).Position);
                go.GetComponentInChildren<SpriteRenderer>().sortingOrder = (parameters as InstantiateParameters).SortingOrder;
                onInstantiateComplete();
            }
            else
            {
                UnitData data = new UnitData()
                {
                    rotation = (int)(parameters as InstantiateParameters).Rotation.x,
                    x = (int)(parameters as InstantiateParameters).Position.x,
                    z = (int)(parameters as InstantiateParameters).Position.y,
                    sid = (parameters.SID).ToString(),
                    id = parameters.ID,
                };
                StartCoroutine(placeUnit(data));
            }
        }

        public IEnumerator placeUnit(UnitData data)
        {
            int pSid = int.Parse(data.sid);
            if (!PrefabsManager.instance.ContainsUnit(pSid))
            {
                // Waiting on the nested coroutine keeps GetUnit below from running before the
                // bundle has filled PrefabsManager.
                yield return StartCoroutine(AssetBundleLoader.instance.AddToPrefabsManager(pSid, PrefabsManager.PrefabsType.Unit));
            }

            GameObject unitObject = Instantiate(PrefabsManager.instance.GetUnit(pSid), Vector3.zero, Quaternion.identity);
            // The unit is spawned at the origin and then handed, with the UnitData, to the Island
            // for placement.
            FindObjectOfType<Island>().PlaceOnIsland(unitObject, data);

            if (_instantiateParameters.NeedSave)
            {
                // NeedSave requires both a Unit and a Replace component under the spawned prefab;
                // the island name comes from Replace.
                Unit unit = unitObject.GetComponentInChildren<Unit>();
                Replace replace = unitObject.GetComponentInChildren<Replace>();
                WorldManager.instance.UpdateUnit(replace.unitIsland.islandName, unit);
            }
            onInstantiateComplete();
        }

        private GameObject LoadGOFromResource(string name)
        {
            GameObject result;
            switch (name)
            {
                case "TutorialHero":
                    result = TutorialResourcesManager.instance.tutorialHero;
                    break;
                case "TutorialHero2":
                    result = TutorialResourcesManager.instance.tutorialHero2;
                    break;
                case "GreenPiece":
                    result = TutorialResourcesManager.instance.placeCircle;
                    break;
                default:
                    // Any other name is a path under a Resources folder; a missing asset yields
                    // null here.
                    string GOpath = "TutorialResources/" + name;
                    result = Resources.Load(GOpath, typeof(GameObject)) as GameObject;
                    break;
            }

            return result;
        }

        private void onInstantiateComplete()
        {            
            checkSequenceComplete();
        }

        public override void OnDestroyEvent()
        {
        }
    }
}
