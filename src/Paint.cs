/*
 * Serialized paint option pairing an id and color with a Price.
 */
using UnityEngine;

[System.Serializable]
public class Paint 
{
    [SerializeField] private int _id;
    [SerializeField] private Color _color;
    [SerializeField] private Price _price;

    public Price Price { get { return _price; } }
    public int Id { get { return _id; } }
    public Color Color { get { return _color; } }
}
