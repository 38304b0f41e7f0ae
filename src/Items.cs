/*
 * Lets a field item expose its GameObject, so callers can destroy the item without knowing its
 * concrete type.
 */
using UnityEngine;

public interface Items
{
    GameObject GetGameObject();
}
