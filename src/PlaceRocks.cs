using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Класс, который создает камни на локации
/// </summary>
public class PlaceRocks : MonoBehaviour
{
	/// <summary>
	/// Указатели на префабы камней
	/// </summary>
	public GameObject[] rocks;

	/// <summary>
	/// Сколько камней будет на локации
	/// </summary>
	public int rockCount;

	/// <summary>
	/// Определяет диапазон, в котором генерится камень на локации, на неё нужно всунуть объект со значением в верхней левой точке диапазона
	/// </summary>
	public Transform first;

	/// <summary>
	/// Определяет диапазон, в котором генерится камень на локации, на неё нужно всунуть объект со значением в нижней правой точке диапазона
	/// </summary>
	public Transform second;

	/// <summary>
	/// Имя слоя тех камней, которые мы хаотично должны заспавнить
	/// </summary>
	public string sortingLayerName;

	/// <summary>
	/// Минимальное значение sortingOrder
	/// </summary>
	public int sortingOrderMin;

	/// <summary>
	/// Максимальное значение sortingOrder
	/// </summary>
	public int sortingOrderMax;

	void Start()
	{
		CreateRandomRocks();
	}

	/// <summary>
	/// Создание камней
	/// </summary>
	void CreateRandomRocks()
	{
		// Each rock gets a random prefab and a random point in the box between first and second.
		// Random.Range with float arguments includes both ends and works when the bounds are
		// reversed.
		for (int i = 0; i < rockCount; ++i)
		{
			//выбираем индекс нужного префаба камня на конкретной локации
			GameObject obj = rocks[Random.Range(0, rocks.Length)];
			//выбираем координаты, в которых будет расположен камень, с учётом диапазона
			Vector3 pos = new Vector3(Random.Range(first.position.x, second.position.x), Random.Range(first.position.y, second.position.y), Random.Range(first.position.z, second.position.z));
			//создаём объект
			GameObject go = Instantiate(obj, pos, Quaternion.identity) as GameObject;
			//для того, чтобы камни лежали, а не стояли и задаётся этот угол 
			go.transform.Rotate(new Vector3(-30, 0, 0));
			//устанавливаем параметр для создаваемого камня, чтобы они могли быть ОДИНАКОВЫМИ в правильном смысле этого слова - одинаковый слой
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			// Throws if a prefab has no SpriteRenderer.
			sprite.sortingLayerName = sortingLayerName;
			//и положение камня по отношению к другим игровым объектам 
			sprite.sortingOrder = (int)Mathf.Abs(go.transform.position.z);
		}
	}
}
