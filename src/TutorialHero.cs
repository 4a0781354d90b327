/*
 * Drives a tutorial character. It plays its stand-up animation, shows or dismisses its speech
 * bubble through the dialog manager, and swaps between itself and a spawned copy by changing
 * sprite colors.
 */
using UnityEngine;

public class TutorialHero : MonoBehaviour
{
    Animator animator;
    GameObject tutorialHero;

    void OnEnable()
    {
        // StandUp uses this cached animator, so the object must have been enabled once before
        // StandUp is called.
        animator = GetComponent<Animator>();
    }

    public void StandUp()
    {
        animator.SetTrigger("StandUp");
    }

    public void ShowDialogBox(string message)
    {
        UnitDialogBox unitDialogBox = GetComponent<UnitDialogBox>();
        TalkDialogManager.Instance.ShowDialog(message, unitDialogBox, 3f, true, true);
    }

    public void HideDialogBox()
    {
        if (GetComponent<UnitDialogBox>() != null)
            GetComponent<UnitDialogBox>().KillDialogManually();
    }

    /// <summary>
    /// Makes this sprite fully transparent and spawns the tutorial hero prefab under the same
    /// parent, with the same local pose and sorting order. SwitchToReal uses that copy, so this
    /// must run first.
    /// </summary>
    public void SwitchToFake()
    {
        GetComponent<SpriteRenderer>().color = new Color32(0, 0, 0, 0);
        tutorialHero = Instantiate(TutorialResourcesManager.instance.tutorialHero);
        tutorialHero.name = "FakeHero";
        tutorialHero.transform.parent = transform.parent;
        tutorialHero.transform.localRotation = transform.localRotation;
        tutorialHero.transform.localPosition = transform.localPosition;
        tutorialHero.GetComponent<SpriteRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
    }

    public void SwitchToReal()
    {
        GetComponent<SpriteRenderer>().color = Color.white;
        // Hides the copy rather than destroying it; OnDestroy removes it.
        tutorialHero.GetComponent<SpriteRenderer>().color = new Color32(0, 0, 0, 0);
    }

    void OnDestroy()
    {
        // Destroys the copy and restores this sprite's color, so the character is never left
        // invisible.
        Destroy(tutorialHero);
        GetComponent<SpriteRenderer>().color = Color.white;
    }
}
