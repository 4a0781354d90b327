using System;

namespace TutorialScripts.NewCutScene
{
    /// <summary>
    /// One step of a cut-scene: runs with its parameters and raises OnComplete when done.
    /// </summary>
    public interface IAct
    {
        Action OnComplete { get; set; }
        void Execute(BaseParameters parameters);
    }
}
