/// <summary>
/// Интерфейс для объектов которые предоставляют данные о квестах
/// </summary>
namespace GameDataModel
{
    public interface IQuestDataParser
    {
        /// <summary>
        /// Возвращает объект с данными о квестах
        /// </summary>
        /// <returns>QuestData</returns>
        QuestData[] GetQuestData();
    }
}
