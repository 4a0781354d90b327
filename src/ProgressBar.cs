using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    //This bar element will be scaled proportionally to fit the progress
    public GameObject FillBar;
    //Progress - [0; +1]
    public float Progress;

    void Start()
    {
        SetProgress(0);
    }

    public void SwitchBar(bool on_off) {
        gameObject.SetActive(on_off);
    }

    /// <summary>
    /// Clamps to the range 0 to 1 before scaling. With no FillBar even Progress stays unchanged.
    /// </summary>
    public void SetProgress(float prog)
    {
        float amountToFill = Mathf.Clamp01(prog);
        if (FillBar == null)
        {
            //Trying to scale non existent fill bar
            return;
        }
        Vector3 scale = FillBar.transform.localScale;
        scale.x = amountToFill;
        FillBar.transform.localScale = scale;
        Progress = amountToFill;
    }
}
