using System.Collections;
using UnityEngine;

/// <summary>
/// Объект облако, раздающее бонусы.
/// </summary>
public class CloudPromoter : Unit
{
    /// <summary>
    /// Анимации облака-промоутера
    /// </summary>
    private enum AnimState
    {
        Stay = 1, // стоять
        Play = 2, // летать
    }

    /// <summary>
    /// Аниматор облака-промоутера
    /// </summary>
    private Animator _animator;

    /// <summary>
    /// Состояние анимации
    /// </summary>
    private AnimState _animState;

    public override void Start()
    {
        base.Start();

        _animator = GetComponent<Animator>();

        StartCoroutine(FurriAnimation());

        CreateBonusItem();
    }

    /// <summary>
    /// Отображение излучающего бонус значка над облаком
    /// </summary>
    private void CreateBonusItem()
    {
        GameObject bonPanel = Instantiate(PrefabsManager.instance.bonusItem);
        bonPanel.transform.parent = transform;

        // The gift icon is raised to 90% of the sprite height in world units.
        float bonPanelDeltaHeight = GetComponent<SpriteRenderer>().sprite.rect.height * 0.01f * 0.9f;

        bonPanel.transform.localPosition =
            new Vector3(0, bonPanelDeltaHeight, 0);
        bonPanel.transform.localEulerAngles = Vector3.zero;

        SpriteRenderer bonPanel_SR = bonPanel.GetComponent<SpriteRenderer>();
        bonPanel_SR.sprite = SpriteManager.instance.GetMaterialSpriteByName("totem_lum_ico_gift");
    }

    /// <summary>
    /// Изменение состояния анимации на следующее
    /// </summary>
    private void RandomlyChooseAnimState()
    {
        // The upper bound is exclusive, so the result is only 1 or 2, Stay or Play.
        _animState = (AnimState) Random.Range(1, 3);
    }

    /// <summary>
    /// Время до следующего проигрывания анимации
    /// </summary>
    private float TimeToWait()
    {
        return Random.Range(3f, 10f);
    }

    /// <summary>
    /// Проигрывание анимации
    /// </summary>
    private IEnumerator FurriAnimation()
    {
        // Endless loop; it ends only when the coroutine is stopped or the object is destroyed.
        for (;;)
        {
            RandomlyChooseAnimState();

            switch (_animState)
            {
                case AnimState.Stay:
                    _animator.SetTrigger("stay");
                    break;
                case AnimState.Play:
                    _animator.SetTrigger("play");
                    break;
            }

            // Waits between 3 and 10 seconds before choosing again.
            yield return new WaitForSeconds(TimeToWait());
        }
        
    }

    /// <summary>
    /// Открытие окна "Бонусы"
    /// </summary>
    public override void Clicked()
    {
        base.Clicked();
    }

    /// <summary>
    /// Нажатие на облако-промоутер
    /// </summary>
    public override void OpenWindow()
    {
        base.OpenWindow();

        WindowManager.instance.AddWindowToQueue(WindowUtility.promotionWindow, WindowPriority.Normal, null);
    }
}
