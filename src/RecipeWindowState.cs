/*
 * State of a recipe window item: none, available or locked.
 */
using UnityEngine;

public enum RecipeWindowState {
    None,
    Available,
    Locked
}
