/*
 * Gives the player controller this object's Text as bolt display and reassigns its bolt count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoltLister : MonoBehaviour {
	// Use this for initialization
	void Start () {
        Player.Get<PlayerController>().boltText = GetComponent<Text>();
        Player.Get<PlayerController>().crossBowBolts = Player.Get<PlayerController>().crossBowBolts;
    }
}
