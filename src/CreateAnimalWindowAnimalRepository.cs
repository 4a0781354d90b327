/*
 * Holds the parsed animal list and serves it in fixed-size pages for the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreateAnimalWindowAnimalRepository
{
    private List<AnimalDTO> _animals;

    public CreateAnimalWindowAnimalRepository( List<AnimalDTO> animalData )
    {
        if ( animalData == null )
        {
            throw new ArgumentNullException("AnimalRepository! animaldata is null");
        }
        _animals = animalData;
    }

    public int GetPagesCount( int itemsPerPage )
    {
        // Rounds up: 7 animals at 3 per page gives 3 pages.
        return Mathf.CeilToInt( (float)_animals.Count / (float)itemsPerPage );
    }

    public int GetItemPage( int sid, int itemsPerPage )
    {
        // An unknown Sid gives index -1, which truncates to page 0.
        int pos = _animals.FindIndex( item => item.Sid == sid );
        int page = (int)decimal.Truncate(pos / (decimal)itemsPerPage);
        return page;
    }

    public List<AnimalDTO> GetItems( int pageNum, int itemsPerPage )
    {
        var margin = Mathf.CeilToInt( (float)_animals.Count / (float)itemsPerPage );
        // Pages outside 0 to count minus 1 return an empty list; the last page can be partial, for
        // example page 2 of 7 items at 3 per page holds 1 item.
        if ( pageNum < 0 || pageNum >= margin )
        {
            return new List<AnimalDTO>();
        }

        var itemViewData = _animals.Skip( pageNum * itemsPerPage ).Take( itemsPerPage ).ToList();

        return itemViewData;
    }

    public int GetFirstItemSid()
    {
        if ( _animals.Count == 0 )
        {
            CustomLogger.DebugLogger.Log(null, "animal data count is 0", CustomLogger.LogColor.Panther, CustomLogger.LogPriority.Critical);
            // -1 marks an empty list to callers.
            return -1;
        }

        return _animals[0].Sid;
    }

}
