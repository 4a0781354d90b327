using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

/// <summary>
/// Класс, управляющий всеми подсветками ресурсов простым способом.
/// </summary>
public class ResourceHighlightManager : MonoBehaviour
{
    

    public static ResourceHighlightManager Instance{
        get;
        private set;
    }
    
    /// <summary>
    /// Основной материал подсветки резурсов
    /// </summary>
    public Material GeneralLight;
    
    /// <summary>
    /// Материал, подсвечивающий цель выполнения квеста
    /// </summary>
    public Material SingleLight;

    /// <summary>
    /// Материал, взаимодействующий с невидимым слоем цели для прозрачности пола
    /// </summary>
    public Material Transparancy;

    /// <summary>
    /// Состояние
    /// </summary>
    private RState rstate;

    /// <summary>
    /// Инициализация класса
    /// </summary>
    void Awake()
    {
        Instance = this;
        // Starts in the simple state; the quest 106 state replaces it until that quest completes.
        rstate = new SimpleRState(this);
    }

    public void Quest106(int[] targets)
    {
        // Repeated calls while already in the 106 state do nothing, so the completion handler is
        // added only once.
        if (rstate.Name != "106")
        {
            QuestManager.OnQuestComplete += handleQuestComp;
            try
            {
                rstate = new Q106RState(this, new List<int>(targets));
            }
            catch (Exception e)
            {
                // An empty target list throws in Q106RState; the simple state is then used, but
                // the handler stays subscribed until quest 106 completes.
                rstate = new SimpleRState(this);
                Debug.LogError(e.Message);
            }
        }
    }



    /// <summary>
    /// Снимаем подсветку с ресурса
    /// </summary>
    /// <param name="resource">Ресурс, с которого снимается подсветка</param>
    public void TargetResource(Resource resource)
    {
        resource.Highlight(false);
    }

    /// <summary>
    /// Подсветить резурс с определённым выбором материала
    /// </summary>
    /// <param name="light">Включить ли свет</param>
    /// <param name="resource">Ресурс для подсветки</param>
    public void HighlightSingle(bool light, Resource resource)
    {
        rstate.HighlightSingle(light, resource);
    }

    /// <summary>
    /// Подсветить резурс на определённое время
    /// </summary>
    /// <param name="resource">Ресурс для подсветки</param>
    /// <param name="time">Время в секундах.</param>
    public void HighlightSingle(Resource resource, float time)
    {
        // Runs on the resource, so the timer stops if that resource is destroyed.
        resource.StartCoroutine(highlight_time(resource, time));
    }

    /// <summary>
    /// Подсветить все резурсы
    /// </summary>
    /// <param name="light">Включить ли свет</param>
    /// <param name="sids">Идентификаторы ресурсов, которые нужно вывести</param>
    public void HighlightAll(bool light,string[] sids)
    {
        rstate.HighlightAll(light, sids);
    }

    private IEnumerator highlight_time(Resource res, float time) {
        rstate.HighlightSingle(true, res);
        yield return new WaitForSeconds(time);
        // Turned off directly, so a state change during the wait does not matter.
        res.Highlight(false);
    }

    private void handleQuestComp(object sender, QuestEventArgs e)
    {
        if (e.QuestID == 106)
        {
            QuestManager.OnQuestComplete -= handleQuestComp;
            rstate = new SimpleRState(this);
        }
    }

    /// <summary>
    /// Состояние подсветки
    /// </summary>
    private abstract class RState
    {
        public string Name { get; protected set; }
        public abstract void HighlightSingle(bool light, Resource resource);
        public abstract void HighlightAll(bool light, string[] sids);
    }

    /// <summary>
    /// Простое состояние, когда вся подсветка вообще не меняется
    /// </summary>
    private class SimpleRState : RState
    {
        protected ResourceHighlightManager rhigh;

        public SimpleRState(ResourceHighlightManager res_high)
        {
            this.rhigh = res_high;
            Name = "Simple";
        }

        /// <summary>
        /// Подсветить там, где главная цель (Для обычного состояния это совершенно не так)
        /// </summary>
        /// <param name="light">Включить ли свет</param>
        /// <param name="resource">Ресурс для подсветки</param>
        public override void HighlightSingle(bool light, Resource resource)
        {
            // Both branches turn the light on; the flag only picks the material.
            if (light)
                resource.Highlight(true, rhigh.SingleLight);
            else
                resource.Highlight(true, rhigh.GeneralLight);

        }

        /// <summary>
        /// Подсветить все резурсы
        /// </summary>
        /// <param name="light">Включить ли свет</param>
        /// <param name="sids">Идентификаторы ресурсов, которые нужно вывести</param>
        public override void HighlightAll(bool light,string[] sids)
        {
            foreach (List<Unit> @row in AppManager.instance.openMapResources.Values)
            {
                foreach (Resource resource in @row)
                {
                    resource.Highlight(light, rhigh.GeneralLight);
                }
            }
        }

        protected void highlightArray(IEnumerator<Unit> list, bool light)
        {
            while (list.MoveNext())
            {
                var resource = list.Current as Resource;
                if (resource != null)
                {
                    resource.Highlight(light, rhigh.GeneralLight);
                }
            }
        }
    }

    /// <summary>
    /// Quest 106 state: only target resources that are open get the general light, and non-targets
    /// use the single-target material.
    /// </summary>
    private class Q106RState : SimpleRState
    {
        private List<int> targets;

        public Q106RState(ResourceHighlightManager res_high, List<int> targets)
            : base(res_high)
        {
            // Only an empty list is refused here; a null list would throw on Count before this
            // check.
            if (targets.Count == 0)
            {
                throw new Exception("Q106RState: targets can't be null!");
            }
            this.targets = targets;
            Name = "106";
        }

        public override void HighlightSingle(bool light, Resource resource)
        {
            if (targets.Contains(resource.sid))
            {
                if (light)
                    resource.Highlight(true, rhigh.SingleLight);
                else
                    resource.Highlight(true, rhigh.GeneralLight);
            }
            else
            {
                // For non-targets the flag turns the light on or off.
                resource.Highlight(light, rhigh.SingleLight);
            }
        }

        public override void HighlightAll(bool light, string[] sids)
        {
            foreach (Unit unit in UnitPool.Instance.Units.Values)
            {
                if (targets.Contains(unit.sid))
                {
                    var resource = unit as Resource;
                    if (resource != null)
                    {
                        if (AppManager.instance.IsResourceOpen(resource))
                        {
                            resource.Highlight(light, rhigh.GeneralLight);
                        }
                    }
                }
            }
        }
    }

}
