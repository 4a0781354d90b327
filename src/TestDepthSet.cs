/*
 * At start, puts this renderer on the Unit sorting layer at order -29999, behind the higher orders
 * on that layer.
 */
using UnityEngine;

public class TestDepthSet : MonoBehaviour
{

    // Use this for initialization
	void Start ()
	{

        GetComponent<Renderer>().sortingLayerName = "Unit";
        GetComponent<Renderer>().sortingOrder = -29999;
        
	}

    private void Call()
    {
        
    }

}
