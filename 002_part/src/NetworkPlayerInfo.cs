using System;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// A player's details packed into one colon-separated string for sending.
/// </summary>
[Serializable]
public class NetworkPlayerInfo
{
    public string playerName;
    public string bikeColor;
    public int jumpSpeed;
    public NetworkPlayer unityPlayer;
    
    public NetworkPlayerInfo()
    {
        bikeColor = 
            string.Empty;
    }
    
    public virtual string Encode()
    {
        // The format is name:colour:jumpSpeed; for example "Sam:Blue:2".
        return RuntimeServices.op_Addition(
               RuntimeServices.op_Addition(
               RuntimeServices.op_Addition(
               RuntimeServices.op_Addition(playerName, ":"), bikeColor), ":"), jumpSpeed.ToString ());
    }
    
    public virtual void Decode(string playerString)
    {
        // A colon inside a name or colour shifts the fields, and fewer than three parts throws.
        string[] array = playerString.Split (
                new char[] { ':' }
        );
        playerName = array[0];
        bikeColor = array[1];
        jumpSpeed = int.Parse(array[2]);
    }
}
