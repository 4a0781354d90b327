/*
 * Holds shared materials and a font assigned in the inspector, exposed through an instance found
 * in the scene.
 */
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
    private static MaterialManager _instance;
    public Material outlineMaterial;
    public Material fallingSpriteMaterial;
    public Material replaceOutlineMaterial;
    public Font mainFont;

    public static MaterialManager instance
    {
        get
        {
            // The lookup repeats on each access until an instance exists in the scene.
            if (_instance == null)
                _instance = FindObjectOfType<MaterialManager>();
            return _instance;
        }
    }

}
