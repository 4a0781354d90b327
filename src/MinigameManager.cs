using UnityEngine;
using UnityEngine.SceneManagement;

public class MinigameManager : MonoBehaviour
{
    public static MinigameData minigameData;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // Pressing "a" jumps straight to the MGGalaxy scene, replacing the current one.
        if (Input.GetKeyDown("a"))
        {
            SceneManager.LoadScene("MGGalaxy", LoadSceneMode.Single);
        }
    }
}
