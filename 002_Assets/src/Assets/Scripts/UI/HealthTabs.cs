/*
 * Serializable wrapper around an array of tab objects, created with five empty slots.
 */
using UnityEngine;

[System.Serializable]
public class HealthTabArray
{
    public GameObject[] numTabs = new GameObject[5];
}
