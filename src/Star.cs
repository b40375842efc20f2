/*
 * A Money item whose isEaten flag StarCatcher sets so that a star is eaten only once.
 */
using UnityEngine;

public class Star : Money
{
    public bool isEaten;
}
