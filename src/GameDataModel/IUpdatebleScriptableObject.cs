/// <summary>
/// Интерфейс для объектов которые содержат данные
/// </summary>
namespace GameDataModel
{
    public interface IUpdatebleScriptableObject
    {
        /// <summary>
        /// Обновлние данных
        /// </summary>
        void UpdateObject();
    }
}
