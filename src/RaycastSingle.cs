/*
 * Maps the pointer, or the screen centre when center is true, to a cell on an island's grid. It
 * raycasts onto the World layer, finds the Ground 2D collider at the hit point, and turns the
 * offset from that collider's position into row and column values. It then clamps those values to
 * the Island's size. The last hit point and the island used are kept in the public statics
 * pointGridPos and _island.
 */
using UnityEngine;

public class RaycastSingle
{
    private static Ray rayGridPos;
    private static RaycastHit hitGridPos;
    public static Vector3 pointGridPos;
    private static Collider2D tempHit2D;
    private static Collider2D hit2D;
    public static Island _island;
   

    public static Vector2Int GetPositionInGrid(bool center = false)
    {
        Vector3 temVP = new Vector3(0.5f, 0.5f, 0f);
        Vector3 tempScreenPoint = Camera.main.ViewportToScreenPoint(temVP);

        Vector3 pos = center ? tempScreenPoint : Input.mousePosition;
        rayGridPos = Camera.main.ScreenPointToRay(pos);

        // Every failure below returns (0, 0), the same value as a real first cell. By then
        // pointGridPos may already hold the new hit point, while _island keeps its previous value.
        if(Physics.Raycast(rayGridPos,out hitGridPos,Mathf.Infinity,1<<LayerMask.NameToLayer("World")))
        {
            pointGridPos =  hitGridPos.point;
        }
        else
        {        
            return new Vector2Int();
        }

        tempHit2D = Physics2D.OverlapPoint(pointGridPos,1<<LayerMask.NameToLayer("Ground"));
        if(tempHit2D!=null)
        {
            hit2D = tempHit2D;
        }   
        else 
        {
            return new Vector2Int();
        }

        if(hit2D!=null)
        {
            if(hit2D.transform!=null)
            {
            pointGridPos -= hit2D.transform.position;
            }
        }
        else 
        {
            return new Vector2Int();
        }

        
        float col = pointGridPos.y / 0.24225f + pointGridPos.x / 0.44175f;
        float row = pointGridPos.y / 0.24225f - pointGridPos.x / 0.44175f;

        Island tmpIsland = null;

        if(hit2D!=null)
        {
            tmpIsland = hit2D.GetComponent<Island>();
        } 
        else
        {
        Debug.Log("hit2d is null");
        return new Vector2Int();
        }
            

        int columns = 0;
        int rows = 0;
        

        if(tmpIsland!=null)
        {
            columns = tmpIsland.cells;
            rows = tmpIsland.rows;
        }
        else
        {
            Debug.Log("island is null");
            return new Vector2Int();
        }



        // Clamping example with cells 10: row -3.7 is kept and becomes x 3; row 2.5 becomes 0; row
        // -12 becomes -10, giving x 10. col is clamped the same way against rows and becomes y.
        if(row > 0) 
        {
            row = 0;
        }   
        else if(row < -columns)
        {
            row = -columns;
        } 

        if(col > 0)
        {
            col = 0;
        } 
        else if(col < -rows)
        {
            col = -rows;
        }


        Vector2 tempVec =  new Vector2((int)Mathf.Abs(row),(int)Mathf.Abs(col));
        Vector2Int tempVecInt = new Vector2Int();
        tempVecInt.x = (int)tempVec.x;
        tempVecInt.y = (int)tempVec.y;

        _island = tmpIsland;

        return tempVecInt;
    }
}
