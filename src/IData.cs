/*
 * A data object that writes itself through Write.
 */
using UnityEngine;

public interface IData
{
    void Write();
}
