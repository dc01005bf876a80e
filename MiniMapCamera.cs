using System;
using UnityEngine;

/// <summary>
/// This script produces a minimap used as a proximity view on the screen. For one-player
/// games, the viewport is centered near the bottom of the screen; for two players, you can
/// choose whether it pops up in the top or the bottom half. Also offers two view modes.
/// </summary>
[Serializable]
public partial class MiniMapCamera : MonoBehaviour
{
    // This boolean shifts the camera's position with the target's movements so that it looks at
    // the player all the time, similar to an actual GPS view.
    public bool trackTarget;
    public GameObject target;
    
    // True means iso.
    public bool isometric;
    
    public int width = 160;
    public int height = 160;
    public bool twoPlayer;
    // Useful for 2-players only: is the viewport on top or at the bottom ?
    public bool top = true;
    
    public void Start()
    {
        // In split screen the bottom variant sits below the 193-pixel HUD plus a 21.12-pixel gap.
        float twoPlayerMargin = (!twoPlayer) ? 0 :
            ((top) ? (Screen.height/2) : (Screen.height/2 - 193 - 21.12f));
        // pixelRect is measured from the bottom-left of the screen, so 42.24 is a bottom margin
        // and the view is centred horizontally.
        camera.pixelRect = new Rect(Screen.width/2 - width/2, 42.24f + twoPlayerMargin, width, height);
        // Relatively ad hoc sizings ...
        if (isometric)
        {
            // The top view mirrors the z offset and is turned 180° in yaw and roll, so each
            // split-screen half is seen from its own side.
            transform.position = new Vector3(-0.0557f, 212.7975f, !top ? -(72.86290999F)
                : 72.86290999F);
            Vector3 totalRotation = (!top) ? new Vector3(76.97168f, 0, 0)
                : new Vector3(76.97168f, -180, -180);
            Quaternion newRotation = transform.rotation;
            newRotation.eulerAngles = totalRotation;
            transform.rotation = newRotation;
        }
        else
        {
            transform.position = new Vector3(-0.0557f, 10, -2.34185f);
            Vector3 totalRotation = new Vector3(90, 180, 0);
            Quaternion newRotation = transform.rotation;
            newRotation.eulerAngles = totalRotation;
            transform.rotation = newRotation;
        }
    }
    
    public void Update()
    {
        // Tracking mode follows the target at a fixed offset with a narrower field of view.
        // Without a target it falls back to the fixed whole-map view at 65°.
        if (target!= null && trackTarget)
        {
            // Adjust camera scope when you know you're with humans
            camera.fieldOfView = 55;
            if(isometric)
            {
                // These values have been computed by hand to get the best proximity view
                transform.position = target.transform.position +
                    new Vector3(-0.0557f, 212.7975f, !top ? -(75.98367f) : 75.98367f);
                Vector3 totalRotation = (!top) ? new Vector3(76.97168f, 0, 0)
                    : new Vector3(76.97168f, -180, -180);
                Quaternion newRotation = transform.rotation;
                newRotation.eulerAngles = totalRotation;
                transform.rotation = newRotation;
            }
            else
            {
                transform.position = target.transform.position + new Vector3(-0.0557f, 10, -2.34185f);
                Vector3 totalRotation = new Vector3(90, 180, 0);
                Quaternion newRotation = transform.rotation;
                newRotation.eulerAngles = totalRotation;
                transform.rotation = newRotation;
            }
        }
        else
        {
            camera.fieldOfView = 65;
            if(isometric)
            {
                transform.position = new Vector3(-0.0557f, 212.7975f, !top ? -(75.98367f)
                    : 75.98367f);
                Vector3 totalRotation = (!top) ? new Vector3(76.97168f, 0, 0)
                    : new Vector3(76.97168f, -180, -180);
                Quaternion newRotation = transform.rotation;
                newRotation.eulerAngles = totalRotation;
                transform.rotation = newRotation;
            }
            else
            {
                transform.position = new Vector3(-0.0557f, 10, -2.34185f);
                Vector3 totalRotation = new Vector3(90, 180, 0);
                Quaternion newRotation = transform.rotation;
                newRotation.eulerAngles = totalRotation;
                transform.rotation = newRotation;
            }
        }
    }
}
