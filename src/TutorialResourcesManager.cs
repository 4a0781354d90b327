/*
 * Holds tutorial assets set in the Inspector and loads the tutorial hero prefabs from Resources,
 * picking the girl or boy variant from the hero view in SceneGameDataManager.
 */
using UnityEngine;

public class TutorialResourcesManager : MonoBehaviour {

    public Sprite arrowSprite;
    public GameObject tutorialFinger;
    public GameObject uiTutorialFinger;
    public GameObject uiArrow;
    public Material outlineMaterial;
    public GameObject placeCircle;

    private static TutorialResourcesManager _instance;
    /// <summary>
    /// FindObjectOfType runs on first use and the result is cached; the property returns null when
    /// no instance is in the scene.
    /// </summary>
    public static TutorialResourcesManager instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<TutorialResourcesManager>();
            }
            return _instance;
        }
    }

    public GameObject tutorialHero {
        get {
            if (SceneGameDataManager.instance.HeroView == HeroType.Female)
                return LoadGOFromResource("TutorialGirl");
            return LoadGOFromResource("TutorialBoy");
        }
    }

    public GameObject tutorialHero2 {
        get {
            if (SceneGameDataManager.instance.HeroView == HeroType.Female)
                return LoadGOFromResource("TutorialGirl2");
            return LoadGOFromResource("TutorialBoy2");
        }
    }

    /// <summary>
    /// Loads "TutorialResources/&lt;name&gt;" as a GameObject on every call, with no caching; the
    /// "as" cast yields null when nothing is found.
    /// </summary>
    private GameObject LoadGOFromResource(string name) {
        string path = "TutorialResources/" + name;
        GameObject resObject = Resources.Load(path, typeof(GameObject)) as GameObject;
        return resObject;
    }
}
