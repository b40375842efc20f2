/*
 * A Food subtype that adds a starGuppy prefab reference to the usual sinking and despawn
 * behaviour.
 */
using UnityEngine;

public class StarPotion : Food
{
    public GameObject starGuppy;
}
