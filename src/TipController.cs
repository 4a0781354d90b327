/*
 * Base for tip controllers; Handle and UnHandle are empty virtual hooks.
 */
using UnityEngine;

public class TipController : MonoBehaviour
{
    public virtual void Handle(object param = null, int sid = 0)
    {

    }

    public virtual void UnHandle()
    {
        
    }
}
