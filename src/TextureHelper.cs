/*
 * Component that only holds a water material reference set in the Inspector.
 */
using UnityEngine;

public class TextureHelper : MonoBehaviour
{
    public Material waterMat;
}
