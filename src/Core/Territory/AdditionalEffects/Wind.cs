/*
 * Applies a wind effect to a rectangle of grid cells. Wind walks the cells and calls UseItem on
 * every item each node reports. Each wind object responds by logging, and WindUnit also
 * punch-rotates its GameObject by a random angle over a random time. The grid is passed in once
 * and read on every call.
 */
using System.Collections;
using UnityEngine;

namespace Core.Territory.AdditionalEffects
{
    public class Wind
    {
        private IGridNode[,] grid;

        public Wind(IGridNode[,] islandGrid)
        {
            grid = islandGrid;
        }

        public void MakeWind(Vector2 startPoint, Area windArea)
        {
            // The start coordinates are truncated to cell indices, and the rectangle spans
            // windArea.x columns and windArea.y rows from there. Every index must lie inside the
            // grid, because nothing here checks bounds.
            var x = (int) startPoint.x;
            var y = (int) startPoint.y;
            for (int i = x; i < x + windArea.x; i++)
            {
                for (int j = y; j < y + windArea.y; j++)
                {
                    IGridItem[] gridItems = grid[i, j].GetItems();
                    foreach (var item in gridItems)
                    {
                        item.UseItem();
                    }
                }
            }
        }
    }


    public class AbstractWindObject :IWindIObject,IGridItem
    {
        public void UseItem()
        {
            MakeWind();
        }

        public virtual void MakeWind()
        {
            Debug.Log("Make Wind");
        }
    }

    public class WindUnit : AbstractWindObject
    {
        private GameObject unit;
        private float height;
        private float curTime;
        
        
        
        
        private float ANGLE_MIN_ROTATE = 7.0f;
        private float ANGLE_MAX_ROTATE = 12.0f;
        private float ROTATE_TIME_MIN = 1.75f;
        private float ROTATE_TIME_MAX = 3.0f;

        
        
        
        public WindUnit(GameObject unit)
        {
            this.unit = unit;
        }


        public override void MakeWind()
        {
            base.MakeWind();
            
            CalculateUnitHeight();
            MakeTween();
        }

        private void CalculateUnitHeight()
        {
          SpriteRenderer sR =  unit.GetComponent<SpriteRenderer>();
          if (sR == null)
          {
              Debug.LogError("Object don't have sprite or sprite component");
              // Without a SpriteRenderer, height keeps its earlier value, and the rotation in
              // MakeWind still runs.
              return;
          }
          height = sR.sprite.rect.height;
        }

        private void MakeTween()
        {
            RotateResource(unit);
        }

        private void RotateResource(GameObject go)
        {
            Hashtable htRotate = new Hashtable();
            float angle = Random.Range( ANGLE_MIN_ROTATE, ANGLE_MAX_ROTATE);
            // Integer Range excludes its upper bound, so side is 0 or 1 and each sign is equally
            // likely. For example, an angle of 9 with side 1 becomes -9.
            int side = Random.Range(0, 2);
            angle = (side == 0) ? angle : -angle;

            float rotateTime = Random.Range( ROTATE_TIME_MIN, ROTATE_TIME_MAX);

            curTime = rotateTime;
            htRotate.Add("z", angle);
            htRotate.Add("islocal", false);
            htRotate.Add("time", rotateTime);
            htRotate.Add("easetype", iTween.EaseType.easeInOutElastic);

            iTween.PunchRotation(go, htRotate);
            
        }
    }
}
