/*
 * Turns the raw animal table and storage data into AnimalDTO entries for the window. Animals at or
 * below the player's level are all kept. Among locked animals only those at the smallest level gap
 * above the player are kept, so the next unlock tier is shown. The result is sorted by the storage
 * Order value.
 */
using GameDataModel;
using System;
using System.Collections.Generic;
using System.Linq;

using Object = UnityEngine.Object;

public class CreateAnimalWindowAnimalDataParser
{
    private readonly AnimalDataCollection _animalData;
    private readonly StorageDataModel _storageData;

    public CreateAnimalWindowAnimalDataParser( AnimalDataCollection animalData, StorageDataModel storageData )
    {
        if ( animalData == null )
        {
            throw new ArgumentNullException( "DataParser! animalData is null" );
        }
        if ( storageData == null )
        {
            throw new ArgumentNullException( "DataParser! storageData is null" );
        }

        _animalData = animalData;
        _storageData = storageData;
    }

    public List<AnimalDTO> ParseAnimalData()
    {
        var items = new List<AnimalDTO>();
        var availableByLevelItems = new List<AnimalDTO>();

        int lastMinLevelDiff = 10000;

        foreach ( var data in _animalData )
        {
            StorageData storage = _storageData.GetData( data.Key );

            // The first entries of Outs and Price supply the bonus item and the cost; First()
            // throws if either collection is empty.
            AnimalDTO animal = new AnimalDTO
            {
                Sid = data.Key,
                Name = Lang.localeDictionary[storage.Title],
                Order = storage.Order,
                Ico = SpriteManager.instance.GetSprite( data.Key ),
                BonusItemIco = SpriteManager.instance.GetSprite( data.Value.Outs.First().Key ),
                BonusItemSid = data.Value.Outs.First().Key,
                BonusTime = TimeConverter.timeToCuts( data.Value.Duration ),
                Currency = data.Value.Price.First().Key,
                Price = data.Value.Price.First().Value,
                LifeTime = TimeConverter.timeToCuts( data.Value.Finish ),
                BonusName = Lang.localeDictionary[_storageData.GetTitle( data.Value.Outs.First().Key )],
                RequiredLevel = data.Value.Level
            };

            // Positive values mean the animal is still locked, with the value being how many
            // levels are missing.
            int levelDiff = animal.RequiredLevel - UserManager.instance.userLevel;

            // Example with player level 5 and animals at levels 3, 7, 7 and 9: level 3 is kept as
            // available, gap 2 starts the locked list, the second level-7 animal joins it, and gap
            // 4 is dropped.
            if ( levelDiff > 0 )
            {
                if ( levelDiff == lastMinLevelDiff )
                {
                    availableByLevelItems.Add( animal );
                    continue;
                }

                if ( lastMinLevelDiff > levelDiff )
                {
                    // A smaller gap discards the locked animals gathered so far and starts a new
                    // list with this one.
                    availableByLevelItems = new List<AnimalDTO>
                    {
                        animal,
                    };
                    lastMinLevelDiff = levelDiff;
                }
            }
            else
            {
                items.Add( animal );
            }
        }

        items.AddRange( availableByLevelItems );

        // Available and locked entries are merged and sorted by Order, so locked animals are not
        // grouped at the end.
        return items.OrderBy( item => item.Order ).ToList();
    }
}
