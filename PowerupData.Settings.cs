using UnityEngine;

/// <summary>
/// Settings for one powerup type. Powerup.data is indexed by PowerupType, so entry i describes type
/// i.
/// </summary>
[System.Serializable]
public partial class PowerupData : MonoBehaviour {

  public PowerupType ptype;
  public Material color;
  public string message;
  public float length; //The time the powerup lasts
  public bool hasCountdown; //Whether to write a number on the screen
  public bool hasTrail; // Whether the bike has a smoke trail
  public bool hasSmoke; // Whether the powerup creates an explosion cloud
                        // around the bike
  public Color smokeColor;
  public Color trailColor;

  public float accelerationBonus; // Powerup may give some acceleration
  public float jumpBonus;  // Some velocity to help jump higher or farther
  public bool ghosted;     // Cannot Collide
  public bool juggernauted; // Any collision causes the other guy to lose points
  public bool timeSlowed;
  public float timeFactor; //What factor the powerup slows down time by
  
  public float wallScaleFactor;
  
  // Lotterized Powerups are ones that have no points, but give you a random
  // increase in the form of multiple or divided points
  public bool lotterized;
  /// <summary>
  /// The amount a lotterized powerup multiplies or divides points by.
  /// </summary>
  public int lotteryAmount;

  public bool flipped;
}
