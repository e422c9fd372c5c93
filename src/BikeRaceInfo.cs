/*
 * Holds one racer's race state: position, time, finish flag, flag sprite, name, player flag, bike
 * object and Z position.
 */
using UnityEngine;

public class BikeRaceInfo {

    public int Position { get; set; }
	public float Time { get; set; }
	public bool Finish { get; set; }
	public Sprite Flag;
    public string PlayerName;
    public bool IsPlayer { get; set; }
    public GameObject Bike { get; set; }
    public float ZPosition { get; set; }
}
