/*
 * Declares the configuration tree for the galaxy minigame: starting time and event currency,
 * per-level settings for each kind of object, shape patterns and boosters. Every per-object
 * setting derives from MGGalaxyCommonData, so each has a time range and a speed range plus its own
 * tuning fields. All classes are plain serializable containers held in one ScriptableObject field.
 * Nothing here loads or validates the data, and UpdateObject is empty, so the asset keeps whatever
 * was serialized into it.
 */
using System;
using System.Collections.Generic;
using GameDataModel;
using LitJson;
using UnityEngine;

namespace GameDataModel
{
    [System.Serializable]
    public class MGGalaxyData
    {
        public int initialTime;
        public int eventCurrency;
        public MGGalaxyLevelData[] levels;
        public MGGalaxyPattern[] patterns;
        public MGGalaxyBoosterData[] boosters;
    }

    [System.Serializable]
    public class MGGalaxyLevelData
    {
        public int points;
        public MGGalaxyCommonData background;
        public MGGalaxyAsteroidData asteroid;
        public MGGalaxyCometData comet;
        public MGGalaxyFrozenStarData frozenStar;
        public MGGalaxySunBusterData sunBuster;
        public MGGalaxyClockBusterData clockBuster;
        public MGGalaxyStarData star;
        public int reward;
    }

    /// <summary>
    /// Base for every per-object setting; time and speed are each a min and max pair.
    /// </summary>
    [System.Serializable]
    public class MGGalaxyCommonData
    {
        public MGGalaxyBorders time;
        public MGGalaxyBorders speed;
    }

    [System.Serializable]
    public class MGGalaxyAsteroidData : MGGalaxyCommonData
    {
        public MGGalaxyDamage damage;
    }

    [System.Serializable]
    public class MGGalaxyCometData : MGGalaxyCommonData
    {
        public MGGalaxyDamage damage;
    }

    [System.Serializable]
    public class MGGalaxyFrozenStarData : MGGalaxyCommonData
    {
        public MGGalaxyBorders slowdown;
        public float duration;
    }

    [System.Serializable]
    public class MGGalaxySunBusterData : MGGalaxyCommonData
    {
        public float duration;
    }

    [System.Serializable]
    public class MGGalaxyClockBusterData : MGGalaxyCommonData
    {
        public float addTime;
    }

    [System.Serializable]
    public class MGGalaxyStarData : MGGalaxyCommonData
    {
        public float linearSpeed;
        public int[] pattern;
    }

    /// <summary>
    /// A float range; no code here checks that min is at most max.
    /// </summary>
    [System.Serializable]
    public class MGGalaxyBorders
    {
        public float min;
        public float max;
    }

    /// <summary>
    /// Integer counterpart of MGGalaxyBorders, used by asteroids and comets.
    /// </summary>
    [System.Serializable]
    public class MGGalaxyDamage
    {
        public int min;
        public int max;
    }

    /// <summary>
    /// A pattern is a grid: data holds rows, each row an int array, with scaleX and scaleY stored
    /// alongside.
    /// </summary>
    [System.Serializable]
    public class MGGalaxyPattern
    {
        public int ID;
        public float scaleX;
        public float scaleY;
        public MGGalaxyPatternLine[] data;
    }

    [System.Serializable]
    public class MGGalaxyPatternLine
    {
        public int[] line;
    }

    /// <summary>
    /// One booster price entry: a sid and how many of it are charged.
    /// </summary>
    [System.Serializable]
    public class MGGalaxyBoosterCostItem
    {
        public int sid;
        public int count;
    }

    [System.Serializable]
    public class MGGalaxyBoosterData
    {
        public int material;
        public int duration;
        public bool isSum;
        public MGGalaxyBoosterCostItem[] cost;
    }

    public class MGGalaxyDataModel : ScriptableObject, IUpdatebleScriptableObject
    {
        /// <summary>
        /// The whole minigame configuration lives in this single field.
        /// </summary>
        public MGGalaxyData minigameData;
        List<MGGalaxyPattern> tmpPatterns;
        public void UpdateObject()
        {

        }
    }
}
