/*
 * Spawns stars in grid patterns picked at random from the current level's pattern list, handing
 * sun, clock and frozen-star cells to their own managers so everything moves at one speed. Each
 * level change resolves the level's pattern IDs into pattern objects and swaps in the star timing
 * that the base class uses to decide when spawnObject runs.
 */
using UnityEngine;

public class MGGalaxyStarManager : MovingObjectManager<MGGalaxyStar,
        GameDataModel.MGGalaxyStarData>
{
    private const int STAR = 1;
    private const int SUN = 2;
    private const int CLOCK = 3;
    private const int FROZEN_STAR = 4;
    private const float SCALE_X = 0.7f;
    private const float SCALE_Y = 0.7f;
    private const int START_X = 20;
    [SerializeField]
    private MGGalaxySunBusterManager sunBusterManager;
    [SerializeField]
    private MGGalaxyClockBusterManager clockBusterManager;
    [SerializeField]
    private MGGalaxyFrozerStarManager frozenStarManager;

    private GameDataModel.MGGalaxyStarData levelStarData;
    private GameDataModel.MGGalaxyPattern[] patternList;

    #region testpattern
    private int[][] testPattern = new int[][]{
        new int[] { 1, 1, 0, 0, 4, 4, 1, 4, 4, 1, 1, 0, 0},
        new int[] { 1, 1, 0, 0, 4, 1, 2, 1, 4, 1, 1, 0, 0},
        new int[] { 1, 1, 0, 0, 4, 1, 2, 1, 4, 1, 1, 0, 0},
        new int[] { 1, 1, 1, 1, 4, 1, 2, 1, 4, 1, 1, 1, 1},
        new int[] { 1, 1, 1, 1, 4, 4, 1, 4, 4, 1, 1, 1, 1}};
    #endregion


    void Update()
    {
        base.Update();
        // Pressing Space places an extra random pattern at (10, 2) on top of the timed spawns.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            setPattern(patternList[Random.Range(0, patternList.Length)], new Vector2(10, 2));
        }
    }

    protected override void spawnObject()
    {
        GameDataModel.MGGalaxyPattern pattern = patternList[Random.Range(0, patternList.Length)];
        // Rows are laid out downward from y, so this range keeps the bottom row in the field: with
        // 5 rows and scaleY 0.5, startY is 2.5, y falls in [-1.5, 4], and the last row lands at y
        // - 2, never below -3.5.
        float startY = pattern.data.Length * pattern.scaleY;
        float y = Random.Range(-4 + startY, 4);
        setPattern(pattern, new Vector2(START_X, y));
    }

    private void setupObject(Vector2 position)
    {
        MGGalaxyStar obj = getEmtyObject();
        obj.setPosition(position);
        obj.Initialize(position, new Vector2(levelStarData.linearSpeed, 0));
    }

    public override void InitializeObject(MGGalaxyStar newObject)
    {
    }

    private void setPattern(GameDataModel.MGGalaxyPattern pattern, Vector2 startPosition)
    {
        float x = 0;
        float y = 0;
        Vector2 speed = new Vector2(levelStarData.linearSpeed, 0f);
        for (int i = 0; i < pattern.data.Length; i++)
        {
            int[] units = pattern.data[i].line;
            for (int b = 0; b < units.Length; b++)
            {
                x = b * pattern.scaleX + startPosition.x;
                y = (-i) * pattern.scaleY + startPosition.y;
                // Codes: 1 star, 2 sun, 3 clock, 4 frozen star; 0 or any other value leaves a gap.
                // With startPosition.x 20 and scaleX 0.5, column 3 lands at x = 21.5.
                switch (units[b])
                {
                    // Goes through the base setupObject(position, speed), which pools, scales and
                    // places the star.
                    case STAR:setupObject(new Vector3(x, y), speed);
                        break;
                    case SUN:
                        sunBusterManager.setupObject(new Vector3(x, y),speed);
                        break;
                    case CLOCK:
                        clockBusterManager.setupObject(new Vector3(x, y), speed);
                        break;
                    case FROZEN_STAR:
                        frozenStarManager.setupObject(new Vector3(x, y), speed);
                        break;

                }
            }
        }
    }

    protected override void OnLevelChange(int level)
    {
        levelStarData = Levels[level].star;
        // Slots follow the order of the level's pattern IDs; an ID with no match in the global
        // list leaves a null slot, and if two global patterns share an ID the later one wins.
        patternList = new GameDataModel.MGGalaxyPattern[levelStarData.pattern.Length];
        foreach (GameDataModel.MGGalaxyPattern pattern in MGGalaxyDataManager.instance.mgGlaxyData.patterns)
        {
            for (int i = 0; i < levelStarData.pattern.Length; i++)
            {
                if (levelStarData.pattern[i] == pattern.ID)
                {
                    patternList[i] = pattern;
                }
            }
        }
        // Hands the star timing ranges to the base spawn timer.
        levelData = levelStarData;
      
    }
}
