/*
 * Adds a step's materials to the stock through Stock.TakeAll, optionally first playing a resource
 * animation that starts at the step's target. Execute takes the animated path when SID is above
 * zero, then reports the step complete in the same call.
 */
using UnityEngine;

namespace TutorialScripts.NewCutScene.GetMaterials
{
	public class GetMaterialsAct : BaseAct
	{
		GetMaterialsParameters handParams;
		public GetMaterialsAct()
		{
		}

        public override void Execute(BaseParameters parameters)
        {
            base.Execute(parameters);

            if (parameters.Target == null)
            {
                Complete();
                return;
            }
            // Parameters must be GetMaterialsParameters; otherwise the as-cast yields null and the
            // SID read below throws.
            handParams = parameters as GetMaterialsParameters;

            checkParalelComplete();
            if (handParams.SID > 0)
            {
                AddMaterialsToStock(handParams.Materials, handParams.Target);
            }
            else
            {
                AddMaterialsToStock(handParams.Materials);
            }
			checkSequenceComplete();

        }


		public override void OnDestroyEvent()
		{
		}

		/// <summary>
		/// The animation is only visual; the stock is updated on both paths.
		/// </summary>
		public void AddMaterialsToStock(DictInt_Int materials, GameObject fromTarget = null)
		{
			if (fromTarget != null)
			{
				DrawTakeAnimation(materials, fromTarget);
			}
			Stock.instance.TakeAll(materials.AsDictionary);
		}

		public void DrawTakeAnimation(DictInt_Int materials, GameObject fromTarget)
		{
			// gameObject here is the step's target, since CutSceneActCreator attaches this act to
			// it. The bonus coroutine runs on TreasuresManager, so it keeps going after this act
			// is destroyed.
			TreeCollectTween.AnimateResource(gameObject);
            var convertedResources = materials.AsDictionary;
			TreasuresManager.instance.StartCoroutine(
                TreasuresManager.instance.InstantiateBonus(TreasuresManager.instance.ConvertToTreasureFormat(convertedResources), fromTarget.transform.position, true, 2));
		}
    }
}
