/*
 * Rolls treasure rewards and spawns their visual drops. Generate picks one treasure variant from
 * TreasureDataModel based on world and treasure type, then rolls its items, one random material
 * and collection stones. It returns the won entries and also adds their counts into the caller's
 * bonus dictionary. InstantiateBonus and BankWindowDrop are coroutines that spawn bonus objects
 * over time, and GetItemsFromTreasure lists a treasure's contents without rolling. The data models
 * are cached in Start, so Generate and GetItemsFromTreasure need Start to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameDataModel;

public class TreasuresManager : MonoBehaviour
{
    public enum TreasureType
    {
        SIMPLE,
        FRIEND,
        RESOURCE_REMOVE
    }

    private static TreasuresManager _instance;

    public static TreasuresManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<TreasuresManager>();
            }

            return _instance;
        }
    }

    public GameObject bonusItem = null;

    public Dictionary<string, List<int>> collections;
    private Dictionary<string, List<string>> collectionMaterials;
    private TreasureDataModel treasureData;
    private CollectionDataModel collectionDataModel;
    private MaterialsDataModel materialsDataModel;
    List<TreasuresItemVO> treasureItem;


    void Start()
    {
        treasureData = GameData.GetModel<TreasureDataModel>();
        collectionDataModel = GameData.GetModel<CollectionDataModel>();
        materialsDataModel = GameData.GetModel<MaterialsDataModel>();
    }

    public List<TreasuresItemVO> Generate(string stringTreasure, bool needAdditional, ref Dictionary<int, int> bonus,
        TreasuresManager.TreasureType treasureType = TreasureType.SIMPLE)
    {
        List<TreasuresItemVO> treasureInfo = new List<TreasuresItemVO>();
        // A null or empty treasure id returns an empty list and leaves bonus untouched.
        if (string.IsNullOrEmpty(stringTreasure))
            return treasureInfo;

        TreasureData sureData = null;
        sureData = treasureData.GetTreasureData(stringTreasure);

        Treasure additionalTreasure = null;
        Treasure currentTreasure = null;
        //friendworld
        if (WorldManager.instance.IsFriendWorld && needAdditional)
        {
            needAdditional = false;
            currentTreasure = sureData.GetGuestTreasure();
        }
        else if (treasureType == TreasureType.RESOURCE_REMOVE)
        {
            currentTreasure = sureData.GetRemoveTreasure();
        }
        else
        {
            // Outside the other cases, the kick treasure is primary when present and the main
            // treasure is the extra. Without a kick treasure the main treasure becomes primary and
            // the kick lookup is repeated for the extra.
            currentTreasure = sureData.GetKickTreasure();
            if (currentTreasure == null)
            {
                currentTreasure = sureData.GetMainTreasure();
                if (needAdditional)
                    additionalTreasure = sureData.GetKickTreasure();
            }
            else
            {
                if (needAdditional)
                    additionalTreasure = sureData.GetMainTreasure();
            }
        }

        // ToList makes a new list, so appending the additional items leaves currentTreasure.Items
        // unchanged.
        var items = currentTreasure != null ? currentTreasure.Items.ToList() : null;
        if (needAdditional && currentTreasure != null && additionalTreasure != null)
        {
            items.AddRange(additionalTreasure.Items);
        }

        // score of generated items
        if (currentTreasure == null)
            return treasureInfo;

        for (int i = 0; i < items.Count; i++)
        {
            for (int j = 0; j < items[i].Try; j++)
            {
                // Each Try is an independent roll, with Probability on a 0–100 scale compared
                // against 0..999. Probability 25 gives 250 >= r, which holds for 251 of the 1000
                // values.
                if (items[i].Probability*10 >= UnityEngine.Random.Range(0, 1000))
                {
                    // Wins are summed into bonus by id, while treasureInfo gets one entry per
                    // successful roll, so an item won twice appears twice there.
                    if (bonus.ContainsKey(items[i].Id))
                    {
                        bonus[items[i].Id] += items[i].Count;
                    }
                    else
                    {
						bonus.Add(items[i].Id, items[i].Count);
                    }

                    treasureInfo.Add(new TreasuresItemVO(items[i].Id, items[i].Count));
                }
            }
        }

        // score of random materials
        if (currentTreasure.RandomMaterials != null && currentTreasure.RandomMaterials.Count > 0)
        {
            List<int> materialIds = new List<int>();
            foreach (RandomMaterial randomMaterial in currentTreasure.RandomMaterials)
            {
                materialIds.Add(randomMaterial.Id);
            }

            // Exactly one random material is granted whenever the list is non-empty. The same
            // uniform index selects both the id and its count, since materialIds keeps the list's
            // order.
            int rndIndex = UnityEngine.Random.Range(0, materialIds.Count);
            int rndId = materialIds[rndIndex];
            int rndCount = currentTreasure.RandomMaterials[rndIndex].Count;

            if (bonus.ContainsKey(rndId))
                bonus[rndId] += rndCount;
            else
                bonus.Add(rndId, rndCount);

            treasureInfo.Add(new TreasuresItemVO(rndId, rndCount));
        }

        // collections
        // score how many material from collection
        for (int i = 0; i < currentTreasure.TryRndCollectionCount; i++)
        {
            // выбираем коллекционный камень
            List<int> collectionKeys = new List<int>(collectionDataModel.GetCollectionList());
            // Each try picks a collection and one of its materials uniformly. An empty list makes
            // Range return 0, and indexing then throws.
            int collectionKey = collectionKeys[UnityEngine.Random.Range(0, collectionKeys.Count)];
            // выбираем один из доступных материалов для данной коллекции
            List<int> matIds = collectionDataModel.GetCollection(collectionKey).Materials;
            int matId = matIds[UnityEngine.Random.Range(0, matIds.Count)];
			int dropPercent = currentTreasure.TryRndCollectionPercent;
            // Random.value lies in 0..1, so TryRndCollectionPercent 30 drops one of the chosen
            // material about 30% of the time.
            if (UnityEngine.Random.value * 100 <= dropPercent)
            {
                if (bonus.ContainsKey(matId))
                    bonus[matId] += 1;
                else
                    bonus.Add(matId, 1);
                treasureInfo.Add(new TreasuresItemVO(matId, 1));
            }
        }


        return treasureInfo;
    }

    public IEnumerator InstantiateBonus(List<TreasuresItemVO> treasureItemVO, Vector3 position, bool showHUD = true,
        int minItemCountForShowHUD = 2)
    {
        SoundManager.Instance.PlaySingle("TreasureCollect");
        for (int i = 0; i < treasureItemVO.Count; i++)
        {
            // Entries spawn at position, tilted to the camera rotation and drawn on OverCloud at
            // order 32000. A pause follows only when the next entry has a different sid, 0.1 s for
            // lists under five entries and 0.2 s otherwise, so equal neighbours appear together.
            float time = treasureItemVO.Count < 5 ? 0.1f : 0.2f;


            GameObject parentToObject = null;
            GameObject go = GameObject.Instantiate(bonusItem, position, Quaternion.Euler(new Vector3(CameraControl.CAMERA_Z_ROTATION, 0, 0)));
			BonusItemResource itemRes = go.GetComponent<BonusItemResource>();
			itemRes.sid = treasureItemVO[i].sid;
			var bonusItemSprite = itemRes.SpriteRenderer;
            bonusItemSprite.sortingLayerName = "OverCloud";
            bonusItemSprite.sortingOrder = 32000;

            parentToObject = go;


            if (i < (treasureItemVO.Count - 1))
            {
                if (treasureItemVO[i].sid != treasureItemVO[i + 1].sid)
                {
                    yield return new WaitForSeconds(time);
                }
            }



            int materialCount = treasureItemVO[i].count;

            // A floating "+count" label with a random x offset within ±2.5 appears only when
            // showHUD is set and the count reaches minItemCountForShowHUD, which is 2 by default.
            if (parentToObject != null && showHUD && materialCount >= minItemCountForShowHUD)
            {
                Vector3 hudPos = new Vector3(UnityEngine.Random.Range(-2.5f, 2.5f), 0, 0);
                HUDText.CreateTextUnparent("+" + materialCount, 32000, hudPos, parentToObject.transform, true);
            }
        }
    }

    //метод для конвертации словаря в тип ТреачерИтемВо для метода +INSTA BONUS
    public List<TreasuresItemVO> ConvertToTreasureFormat(Dictionary<int, int> dict)
    {
        List<TreasuresItemVO> TreasureProfit = new List<TreasuresItemVO>();
        // The result holds one entry per key, in dictionary enumeration order.
        foreach (var d in dict)
        {
            TreasureProfit.Add(new TreasuresItemVO(d.Key, d.Value));
        }

        return TreasureProfit;
    }

    public int FindDropCount(int Count, bool isExp = false)
    {
        // Separate tables for materials and for experience map an amount to a number of drop
        // objects. For example, 160 gives 15 for materials and 7 for experience. Zero or negative
        // counts fall through to the last branch and give 15 or 12.
        int DropCount = 1;
        if (!isExp)
        {
            if (Count > 0 && Count <= 10)
            {
                DropCount = 1; //0-10 
            }
            else if (Count > 10 && Count <= 30)
            {
                DropCount = 2; // 11-30
            }
            else if (Count > 30 && Count <= 40)
            {
                DropCount = 3; //31-40;
            }
            else if (Count > 40 && Count <= 50)
            {
                DropCount = 5; // 41-50
            }
            else if (Count > 50 && Count <= 70)
            {
                DropCount = 7; // 51-70
            }
            else if (Count > 70 && Count <= 150)
            {
                DropCount = 10; // 71-150
            }
            else
            {
                DropCount = 15;
            }
        }
        else
        {
            //lvl
            if (Count > 0 && Count <= 10)
            {
                DropCount = 1; //0-10 
            }
            else if (Count > 10 && Count <= 25)
            {
                DropCount = 2; // 11-25
            }
            else if (Count > 25 && Count <= 75)
            {
                DropCount = 3; //26-75;
            }
            else if (Count > 75 && Count <= 125)
            {
                DropCount = 5; // 76-125
            }
            else if (Count > 125 && Count <= 200)
            {
                DropCount = 7; // 126-200
            }
            else if (Count > 200 && Count <= 300)
            {
                DropCount = 10; // 201-300
            }
            else
            {
                DropCount = 12;
            }
        }


        return DropCount;
    }


    public float CalculateDivider(int count)
    {
        float divider = 0;
        // Upper bounds are inclusive: up to 5 gives 1, 6–10 gives 1.2, 11–21 gives 1.5, 22–40
        // gives 2, 41–80 gives 3, and anything above gives 5; zero and negatives give 1.
        if (count <= 5)
            divider = 1;
        else if ((count > 5) && (count <= 10))
            divider = 1.2f;
        else if ((count > 10) && (count <= 21))
            divider = 1.5f;
        else if ((count > 21) && (count <= 40))
            divider = 2;
        else if ((count > 40) && (count <= 80))
            divider = 3;
        else
            divider = 5;
        return divider;
    }

    public IEnumerator BankWindowDrop(int dropSize, int sid, Vector3 position)
    {
        int count = 0;
        // dropSize 1–6 maps to 10, 15, 20, 30, 40 or 50 objects, and any other value leaves count
        // at 0 so nothing spawns.
        switch (dropSize)
        {
            case 1:
                count = 10;
                break;
            case 2:
                count = 15;
                break;
            case 3:
                count = 20;
                break;
            case 4:
                count = 30;
                break;
            case 5:
                count = 40;
                break;
            case 6:
                count = 50;
                break;
        }

        float time;
        if (count < 5)
        {
            time = 0.1f;
        }
        else
        {
            // Spacing of 1/count seconds makes each drop take about one second in total; size 3,
            // for example, spawns 20 objects 0.05 s apart.
            time = 1f / count;
        }


        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(PrefabsManager.instance.bonusItemResource, position, Quaternion.Euler(new Vector3(CameraControl.CAMERA_Z_ROTATION, 0, 0)));
            go.GetComponent<BonusItemResource>().sid = sid;
            var bonusItemSprite = go.GetComponent<SpriteRenderer>();
            bonusItemSprite.sortingLayerName = "OverCloud";
            bonusItemSprite.sortingOrder = 32000;

            yield return new WaitForSeconds(time);
        }
    }

    //метод для добавления сундука в словарь
    public Dictionary<int, int> GetItemsFromTreasure(string treasure, bool withRandomMaterials = false)
    {
        // Only the main treasure is read, and nothing is rolled. Random materials, when requested,
        // go in first, and for a repeated id the first count is kept rather than summed, so a
        // random material shadows an item with the same id.
        Dictionary<int, int> result = new Dictionary<int, int>();
        TreasureData sureData = null;
        sureData = treasureData.GetTreasureData(treasure);
        Treasure currentTreasure = sureData.GetMainTreasure();
        if (withRandomMaterials && currentTreasure.RandomMaterials != null && currentTreasure.RandomMaterials.Count > 0)
        {
            foreach (RandomMaterial randomMaterial in currentTreasure.RandomMaterials)
            {
                if (!result.ContainsKey(randomMaterial.Id))
                    result.Add(randomMaterial.Id, randomMaterial.Count);
            }
        }

        for (int i = 0; i < currentTreasure.Items.Count; i++)
        {
            if (!result.ContainsKey(currentTreasure.Items[i].Id))
                result.Add(currentTreasure.Items[i].Id, currentTreasure.Items[i].Count);
        }

        return result;
    }
    public void GenerateFallingObjects(Dictionary<int, int> dict, GameObject parent)
    {
        // Creates an empty GameObject carrying a FallingProduct and passes it the counts and the
        // parent; the falling and askance variants differ only in which initializer they call.
        GameObject objectUnderFalling = new GameObject();
        objectUnderFalling.AddComponent<FallingProduct>();
        objectUnderFalling.GetComponent<FallingProduct>().InitializationFalling(dict, parent);
    }

    public void GenerateAskanceObjects(Dictionary<int, int> dict, GameObject parent)
    {
        GameObject objectUnderFalling = new GameObject();
        objectUnderFalling.AddComponent<FallingProduct>();
        objectUnderFalling.GetComponent<FallingProduct>().InitializationAskance(dict, parent);
    }
}
