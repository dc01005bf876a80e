/*
 * Drives one powerup pickup. A server or offline game picks a random type at Start and, when
 * hosting, sends the same index to other peers, and SetType applies it. PowerupAction repeats the
 * pickup on clients by RPC, plays an optional tinted explosion, passes the data to the bike and
 * removes the object.
 */
using UnityEngine;

[System.Serializable]
public partial class Powerup : MonoBehaviour {

  public MeshRenderer model;
  public bool shouldForceType;
  public PowerupType typeToForce;
  public PowerupType pType;
  public PowerupData[] data;
  public PowerupFactory parentFactory;
  private GameObject[] bikes;

  public bool explosionEnabled;
  public Explosion explosion;
  public Color explosionColor;
  
  public StaticAnimator Static;
  
  public virtual void Start () {
    // The app types its powerups through SetType(PowerupType) as GameObjectFactory builds them.
    if(AySingleton<GameObjectFactory>.instance != null)
      return;
    bikes = GameObject.FindGameObjectsWithTag("Player");
    if(data.Length == 0)
      Destroy(gameObject);
    else if(Network.peerType != NetworkPeerType.Client){
      // The multiplier is one less than the data count unless DeathMatch is 1: with five entries
      // and DeathMatch 0, draws below 1 give 0 to 3.
      int type = Mathf.FloorToInt(
          Random.value * (data.Length - 1 + 
                           PlayerPrefs.GetInt("DeathMatch")));
      SetType(type);
      if(Network.peerType == NetworkPeerType.Server && networkView != null)
        networkView.RPC("SetType", RPCMode.Others, type);
    }
  }
  
  [RPC]
  public virtual void SetType(int type){
    // A forced type overrides the received index, and an out-of-range type is ignored.
    PowerupType newType = shouldForceType ? typeToForce : (PowerupType) type;
    if((int) newType < 0 || (int) newType >= data.Length)
      return;
    pType = newType;
    model.material = data[(int) pType].color;
    if(pType == PowerupType.OneUp){
      // OneUp doubles in size and rises by half its height, so a model at 2 moves to 3.
      model.transform.localScale *= 2;
      float raisedHeight = model.transform.position.y * 1.5f;
      Vector3 adjustedPosition = model.transform.position;
      adjustedPosition.y = raisedHeight;
      model.transform.position = adjustedPosition;
      Destroy((Beacon) gameObject.GetComponent(typeof(Beacon)));
    }
    Static.StartStatic(Constants.PowerupStaticTime);
  }
  
  public virtual void PowerupAction(BikeScript bike){
    Debug.Log("Powerup of type " + pType + " hit by " + bike.bikeName);


    // Only the server sends this; clients reach this method through PowerupActionRemote with the
    // Client peer type, so they send nothing further.
    if(Network.peerType == NetworkPeerType.Server)
      networkView.RPC("PowerupActionRemote", RPCMode.Others,
                       bike.networkView.viewID);

    if(explosion == null)
      Debug.Log("Explosion prefab is null");
    if(explosionEnabled){
      Explosion explosionClone = (Explosion) 
        Instantiate(explosion, transform.position, transform.rotation);
      if(explosionClone == null)
        Debug.Log("Explosion is null");
      explosionClone.renderer.material.SetColor("_TintColor", explosionColor);
    }
    // A powerup the app built carries its data from GameObjectFactory.
    bike.powerups.acceptPowerUp(myData != null ? myData : data[(int)pType]);
    
    parentFactory.Despawn(gameObject);
    Destroy(gameObject);
  }
  
  [RPC]
  public virtual void PowerupActionRemote(NetworkViewID viewID){
    Debug.Log("Remote powerup call");
    // The view ID leads to the observed object of the bike's network view, which holds its
    // BikeScript.
    PowerupAction((BikeScript) NetworkView.Find(viewID).observed.GetComponent(typeof(BikeScript)));
  }
}
