/*
 * Runs one wind pass on construction, starting at cell (30, 30) with an Area built from (20, 20).
 */
using Core.Territory.AdditionalEffects;
using UnityEngine;

public class WindTest
{
    private Wind wind;

    public WindTest(Wind wind)
    {
        this.wind = wind;
        StartTest();
    }

    void StartTest()
    {
        Vector2 startPoint = new Vector2(30, 30);
        Area area = new Area(20, 20);
        wind.MakeWind(startPoint,area);
    }

    
    
}
