/*
 * Toggles a star's glow object when MGGalaxyDataManager switches the sun-buster effect on or off;
 * other effects are ignored.
 */
using UnityEngine;

public class MGGalaxyStar : MGGalaxyMovingObject
{
    [SerializeField]
    private GameObject glow;

    void Start()
    {
        // Removing before adding keeps a single subscription per handler; OnDestroy removes them
        // so the static events stop calling a destroyed star.
        MGGalaxyDataManager.OnEnableEffect -= OnEnableBooster;
        MGGalaxyDataManager.OnEnableEffect += OnEnableBooster;
        MGGalaxyDataManager.OnDisableEffect -= OnDisableBooster;
        MGGalaxyDataManager.OnDisableEffect += OnDisableBooster;
    }

    void OnDestroy()
    {
        MGGalaxyDataManager.OnEnableEffect -= OnEnableBooster;
        MGGalaxyDataManager.OnDisableEffect -= OnDisableBooster;
    }

    private void OnEnableBooster(MGGalaxyDataManager.Effect effect)
    {
        if (effect!=MGGalaxyDataManager.Effect.ESunBuster)
        {
            return;
        }
        glow.SetActive(true);
    }
    private void OnDisableBooster(MGGalaxyDataManager.Effect effect)
    {
        if (effect != MGGalaxyDataManager.Effect.ESunBuster)
        {
            return;
        }
        glow.SetActive(false);
    }
}
