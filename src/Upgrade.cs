/*
 * Serialized upgrade entry pairing a level with its Price.
 */
using UnityEngine;

[System.Serializable]
public class Upgrade 
{
    [SerializeField] private int _level;
    [SerializeField] private Price _price;

    public int Level { get { return _level; } }
    public Price Price { get { return _price; } }
}
