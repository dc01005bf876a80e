/*
 * Holds one network player's name, bike colour and jump speed, and turns them into a
 * colon-separated string and back.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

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
    
    /// <summary>
    /// Gives name:colour:jump, e.g. name Rider, colour Pink and jump 2 become Rider:Pink:2.
    /// </summary>
    public virtual string Encode()
    {
        return RuntimeServices.op_Addition(
               RuntimeServices.op_Addition(
               RuntimeServices.op_Addition(
               RuntimeServices.op_Addition(playerName, ":"), bikeColor), ":"), jumpSpeed.ToString ());
    }
    
    public virtual void Decode(string playerString)
    {
        // The colour and jump speed are the last two fields, so a colon inside the name stays in
        // it.
        string[] fields = playerString.Split (
                new char[] { ':' }
        );
        // With Rider:X:Pink:2 the name is Rider:X; a string with one colon gives an empty name.
        playerName = string.Join(":", fields, 0, fields.Length - 2);
        bikeColor = fields[fields.Length - 2];
        jumpSpeed = int.Parse(fields[fields.Length - 1]);
    }
}
