/*
 * Serializable parameters that add nothing; UIHighlightAct reads only the inherited Name and
 * Target.
 */
namespace TutorialScripts.NewCutScene.UIHighlight
{
    using System;

    [Serializable]
    public class UIHighlightParameters : BaseParameters
    {
        public UIHighlightParameters(): base()
        {
        }
    }
}
