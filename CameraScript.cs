using System;
using UnityEngine;

/// <summary>
/// This script makes the camera handling. The camera works so that it looks at a
/// fixed point on the bike (one for each direction of the player), and the camera
/// keeps its steady, artificial dynamics.
/// </summary>
/// <remarks>
/// The camera is not fixed on the .y axis because of the bike's jumps, but seems
/// locked with the .xz plane. As a matter of fact, it smoothly translates on the .xz
/// plane (think of the mouse moving slowly towards its cursor) and rotates itself so
/// that it looks towards the bike. This allows for a somewhat natural feel, as if
/// there really was a lazy guy moving towards the action and always (never really)
/// looking at it.
/// What’s more, the camera can have different speeds, to deal with crash scenarios
/// (slow it down a bit as the death is relatively far from the camera).
/// </remarks>
[Serializable]
public partial class CameraScript : MonoBehaviour
{
    BikeScript bikeScript;
    public GameObject target;
    string targetName;
    
    public ScoreManager scoreManager;
    public MiniMapCamera minimap;
    public CameraEffects cameraEffects;
    public GameModerator moderator;
    
    float accumulatedAngle;
    public float initialCameraAngularSpeed = 1.1f;
    
    
    // These are the constants used for normal camera rotation
    [NonSerialized]
    public static float cameraAngularSpeed = 5f;
    [NonSerialized]
    public static float deathCameraAngularSpeed = 2.5f;

    [NonSerialized]
    public static float pivotAltitude = 2.5f;
    [NonSerialized]
    public static float pivotDesiredHorizontalDistance = 0.15f;
	
    [NonSerialized]
    public static float pivotLength = 4.5f;
	
    [NonSerialized]
    public static float deathCameraAltitude = 50f;

    Vector3 pivotPosition;
    Vector3 lastTargetPosition;
    Vector3 lastTargetDirection;
    /// <summary>
    /// The <c>initialCameraWork</c> boolean variable is used to know whether the initial
    /// rotation sequence of the game has already began, or finished.
    /// </summary>
    public bool initialCameraWork = true;
    public Texture2D hudTexture;
    public GUISkin guiSkin;
    public bool isUpsideDown;
    public bool isTwoPlayer;
    public bool jumping = false;
    
    public bool triggerSloMo = true;
    
    /// <summary>
    /// The <c>bulletTimePos</c> vector stores the pivot's position when the game
    /// experiences slow motion.
    /// </summary>
    Vector3 bulletTimePos;
    
    bool bulletTimeOn = false;
    public float bulletTimeHeight = 5;

    // for HUD
    [NonSerialized]
    public static float scoreIncrementSpeed = 3;

    public bool showingBulletTimeMessage;

    public Texture2D blackTexture;
    public float blackTextureAlpha = 0;

    public bool drawHud = true;
    public Font font14;
    public Font font16;
    public Font font18;
    public Font font24;
    public Font font36;
    public Font font45;

    public Rect pinkBox;
    public Texture2D pinkIcon;
    public Rect greenBox;
    public Texture2D greenIcon;
    public Rect yellowBox;
    public Texture2D yellowIcon;
    public Rect blueBox;
    public Texture2D blueIcon;

    float lastDisplayedScore = 0;
    public Rect scoreTextRect;
    public Rect scoreRect;
    public Texture2D[] leftTicks;
    public Texture2D[] rightTicks;

    public Rect speedometerRect;
    public Rect accelerometerRect;
    bool speedometerOn = true;
    bool accelerometerOn = true;

    public void Start()
    {
        tag = "Human";
        blackTextureAlpha = 0;
        bikeScript = (BikeScript)target.GetComponent(typeof(BikeScript));
        moderator = (GameModerator)(GameObject.Find("Moderator").
            GetComponent(typeof(GameModerator)));
        lastDisplayedScore = 0;
        InitialPosition();
        initialCameraWork = true;
        targetName = bikeScript.bikeName;
	}
    
    public string TargetName()
    {
        return targetName;
    }
    
    public Vector3 TargetPosition()
    {
        return target.transform.position;
    }
    
    public void SetSpeedometerOffset(float offset)
    {
    }
    
    /// <summary>
    /// This function computes the sweet point coordinates (i.e. where the camera pivot must
    /// be) on the .xz plane only.
    /// </summary>
    Vector2 SweetPoint2()
    {
        Vector3 bikeRearDirection = bikeScript.BikeRearDirection();
        Vector3 pivotWellPlacedAbove = bikeScript.RotationFixedPoint() + bikeRearDirection *
            pivotDesiredHorizontalDistance;
        return new Vector2(pivotWellPlacedAbove.x, pivotWellPlacedAbove.z);
    }
    
    /// <summary>
    /// The point above returns the 3D, i.e. including .y coordinates. The .y coordinate is
    /// always at the value specified in the class header, unless the bike is jumping, in
    /// which case it is slightly above the bike.
    /// </summary>
    Vector3 SweetPoint3()
    {
        Vector3 bikeRearDirection = bikeScript.BikeRearDirection();
        Vector3 pivotWellPlacedAbove = bikeScript.RotationFixedPoint() + bikeRearDirection *
            pivotDesiredHorizontalDistance;
        pivotWellPlacedAbove.y = (!jumping) ? pivotAltitude :
            target.transform.position.y + pivotAltitude;
        return pivotWellPlacedAbove;
    }
    
    /// <summary>
    /// This function is used to place the camera before the race begins. Needs
    /// bikeScript to be set prior to this use. A lazy self-placement sequence will be
    /// used in the <c>Update()</c> method instead, using other ad hoc functions.
    /// </summary>
    void InitialPosition()
    {
        Vector3 forward = bikeScript.BikeForwardDirection();
        forward.Normalize();
        Vector3 currentCameraPosition = SweetPoint3() + forward * pivotLength;
        /* We don't want the camera to be too low. We want a clear understanding of the
        bike's 3D position while it is moving, and fixing the camera altitude with its
        y coordinate won't work with the jumps. */
        currentCameraPosition.y = (!jumping) ? pivotAltitude :
            target.transform.position.y + pivotAltitude;
        transform.position = currentCameraPosition;
        transform.LookAt(TargetFixedRotationPosition(), (!isUpsideDown) ? (Vector3.up) : (-Vector3.up));
    }
    
    public Vector3 TargetFixedRotationPosition()
    {
        return bikeScript.RotationFixedPoint();
    }
    
    public float TargetSpeed()
    {
        return (target == null)? 0 : bikeScript.Speed();
    }
    
    public Vector3 TargetVelocity()
    {
        return bikeScript.Velocity();
    }
    
    public Vector2 TargetVelocity2()
    {
        Vector3 velocity3 = TargetVelocity();
        return new Vector2(velocity3.x, velocity3.z);
    }
    
    /// <summary>
    /// This function translates the camera pivot position toward the desired sweet
    /// point, while taking into account the bike's direction to keep a rounded, round
    /// aspect of the path.
    /// </summary>
    void MovePivot()
    {
        Vector2 pivotPosition2 = new Vector2(pivotPosition.x, pivotPosition.z);
        // Exponential pull toward the sweet point: the new value is a weighted mean of old pivot
        // (weight 1) and sweet point (weight deltaTime), plus the bike's travel this frame. At
        // deltaTime 0.02 the pivot closes about 2% of the gap per frame, and adding velocity keeps
        // it from lagging behind a moving bike.
        pivotPosition2 = ((pivotPosition2 + SweetPoint2() * Time.deltaTime)
            / (1 + Time.deltaTime)) + TargetVelocity2() * Time.deltaTime;
        // The y coordinate is not smoothed; it snaps to pivotAltitude, or to the bike height plus
        // pivotAltitude while jumping.
        pivotPosition = new Vector3(pivotPosition2.x,
            (!jumping)? pivotAltitude : target.transform.position.y + pivotAltitude,
            pivotPosition2.y);
    }
    
    /// <summary>
    /// This function makes the camera rotate its own axis so that it looks where it should
    /// if it were placed at the pivot position with its desired rotation.
    /// </summary>
    void RotatePivot()
    {
        // Aims from the sweet point rather than the camera position, so the rotation is the one
        // the camera would have if it sat on the pivot.
        Vector3 lookDirection = WhereToLookAt() - SweetPoint3();
        Quaternion wellRotatedLookRotation = Quaternion.LookRotation(lookDirection,
            (!isUpsideDown) ? (Vector3.up) : (-Vector3.up));
        Quaternion cameraRotation = transform.rotation;
        // The Slerp factor is cameraAngularSpeed * deltaTime, so at 5 and 60 fps each frame closes
        // about 8% of the remaining angle; a factor of 1 or more would snap straight to the
        // target.
        transform.rotation = Quaternion.Slerp(cameraRotation, wellRotatedLookRotation,
            cameraAngularSpeed * Time.deltaTime);
    }
    
    /// <summary>
    /// This function sets the camera distance from the camera pivot position once it's
    /// sensed that it must be in place, and sets the camera at the right, fixed position
    /// on the straight line coming from the pivot position and making a pivotLength angle
    /// with the axis where the camera <c>forward</c> is.
    /// </summary>
    void PlaceCamera()
    {
        // Puts the camera behind its own forward axis, pivotLength away from the pivot, so
        // RotatePivot must run before this step for the placement to use the new rotation.
        Vector3 directionToPivot = transform.TransformDirection(-Vector3.forward);
        directionToPivot *= pivotLength;
        // After a blow-up the distance doubles to 9 units, keeping the crash in frame.
        if (bikeScript.wasBlownUp)
            directionToPivot *= 2;
        transform.position = pivotPosition + directionToPivot;
    }
    
    /// <summary>
    /// This function senses whether the bike's trajectory is disturbed by an upcoming
    /// obstacle, e.g. a wall, a car to dodge, anything. The camera will look at a point
    /// between the fixed point of the bike and the point of the obstacle, proportionately.
    /// To date, this is done with a 9/10 - 1/10 composition point, without taking the
    /// camera into consideration.
    /// </summary>
    public Vector3 WhereToLookAt()
    {
        ObstacleDetector obstacleDetector = (ObstacleDetector)
            bikeScript.gameObject.GetComponent(typeof(ObstacleDetector));
        RaycastHit obstacleHit = obstacleDetector.FrontObstacleRaycastHit();
        Vector3 obstaclePoint = obstacleHit.collider != null ? obstacleHit.point : TargetFixedRotationPosition();
        // Fixed 90/10 blend between the bike point and the obstacle hit point. When the raycast
        // hits nothing, the look point is the bike point.
        return TargetFixedRotationPosition() * 0.9f + obstaclePoint * 0.1f;
    }
    
    /// <summary>
    /// The initial camera sequence prior to race start.
    /// </summary>
    void InitialCameraWork()
    {
        pivotPosition = SweetPoint3();
        // Guards the division by timeScale below; while paused the sweep simply holds.
        if (Time.timeScale <= 0)
            return;
        // Dividing deltaTime by timeScale gives unscaled time, so the intro sweep runs at the same
        // real speed even in slow motion. The sweep ends after 0.75π rad (135°); at 1.1 rad/s that
        // takes about 2.1 s.
        accumulatedAngle += Time.deltaTime / Time.timeScale * initialCameraAngularSpeed;
        if (accumulatedAngle >= (Mathf.PI * 0.75f))
            initialCameraWork = false;
        // Rotates the offset by this frame's angle in camera space and places the camera
        // pivotLength from the pivot, so over the sweep it orbits the pivot while looking at it.
        Vector3 newDirectionRelativeToCamera  = transform.TransformDirection
            ( - new Vector3( Mathf.Sin( Time.deltaTime / Time.timeScale * initialCameraAngularSpeed), 0,
                Mathf.Cos( Time.deltaTime / Time.timeScale * initialCameraAngularSpeed)));
        transform.position = pivotPosition + newDirectionRelativeToCamera * pivotLength;
        transform.LookAt(pivotPosition, (!isUpsideDown) ? (Vector3.up) : (-Vector3.up));
    }
    
    /// <summary>
    /// Unity refuses to execute physics during a pause, it always waits for the end of
    /// the Update method. Therefore I've put these camera functions in LateUpdate so that
    /// pausing the game still allow for the user to navigate within the game menu. If the
    /// game is paused there is no difference.
    /// </summary>
    public void LateUpdate()
    {
        // Read before the target null check, so bikeScript must stay valid after the target is
        // gone.
        UsesPowerups powerups = bikeScript.powerups;
        if (target)
        {
            // Cached every frame so the bullet-time and death orbits still have a centre once the
            // target is destroyed.
            lastTargetPosition = target.transform.position;
            lastTargetDirection =  target.transform.TransformDirection(-BikeScript.forwardVector);
            if (initialCameraWork)
                InitialCameraWork();
            else
            {
                MovePivot();
                RotatePivot();
                PlaceCamera();
            }
            
            /* Depending on the situation (crash, slow motion, etc.), the camera may have
             * an additional behaviour, taking precedence over the normal mode. */
            if (bikeScript.wasBlownUp)
            {
                // Clearing triggerSloMo stops the no-target branch from calling HumanCrashed a
                // second time.
                triggerSloMo = false;
                moderator.HumanCrashed();
                // Runs after the normal placement and overwrites the position, so the orbit wins
                // this frame.
                BulletTimeRotate(Constants.PowerupBulletTimeRotation);
            }
            else if ((Time.timeScale < 1 || bikeScript.jumping)
                && Time.timeScale != 0 && powerups.poweredUp)
                BulletTimeRotate(-Constants.PowerupBulletTimeRotation);
            else
                bulletTimeOn = false;
        }
        else
        {
            tag = "Death Human";
            // Needed to remove the effects of the slow motion.
            if (triggerSloMo)
            {
                moderator.HumanCrashed();
                triggerSloMo = false;
            }
            // The death rise and orbit run only offline.
            if (Network.peerType == NetworkPeerType.Disconnected)
            {
                DeathMove();
                BulletTimeRotate(Constants.DeathBulletTimeRotation);
                minimap.camera.enabled = false;
            }
        }
    }

    /// <summary>
    /// This function is used to make the camera move up concurrently with its rotation
    /// when the human bike has crashed.
    /// </summary>
    void DeathMove()
    {
        // Climbs 1 unit per scaled second, so from 2.5 it reaches 50 after about 47.5 s, then the
        // wink-out is triggered every frame.
        if (transform.position.y < deathCameraAltitude)
        {
            float newY = transform.position.y + Time.deltaTime;
            Vector3 newPosition = transform.position;
            newPosition.y = newY;
            transform.position = newPosition;
            // The orbit that follows places the camera at its own height, so the climb goes there too.
            bulletTimeHeight += Time.deltaTime;
        }
        else
            cameraEffects.DeathWinkout();
    }
    
    /// <summary>
    /// This function makes the camera rotates on itself following the interpolation
    /// described in http://en.wikipedia.org/wiki/Slerp.
    /// </summary>
    void DeathRotate()
    {
        Vector3 cameraTarget = moderator.CenterOfAttention() - transform.position;
        Quaternion wellRotatedLookRotation = Quaternion.LookRotation(cameraTarget, (!isUpsideDown) ? (Vector3.up)
            : (-Vector3.up));
        Quaternion cameraRotation = transform.rotation;
        transform.rotation = Quaternion.Slerp(cameraRotation, wellRotatedLookRotation,
            deathCameraAngularSpeed * Time.deltaTime);
    }
    
    /// <summary>
    /// This function makes the camera to perform a round move by turning around the
    /// last position of the target.
    /// </summary>
    void BulletTimeRotate(float dTheta)
    {
        // On the first orbit frame the offset is seeded from the bike's rear direction at
        // pivotLength; it is only rotated from the next frame on.
        if (!bulletTimeOn)
        {
            bulletTimePos = lastTargetDirection * pivotLength;
            bulletTimeOn = true;
        }
        else if (Time.timeScale > 0)
        {
            // dTheta is in degrees per unscaled second; dividing by timeScale keeps the orbit
            // speed steady through slow motion.
            float beta = dTheta * Time.deltaTime / Time.timeScale;
            bulletTimePos = Quaternion.Euler(0, beta, 0) * bulletTimePos;
        }
        // bulletTimeHeight is added on top of the orbit offset and is never folded into the stored
        // offset.
        transform.position = lastTargetPosition + bulletTimePos + Vector3.up * bulletTimeHeight;
        transform.LookAt(lastTargetPosition,
            (!isUpsideDown) ? (Vector3.up) : (-Vector3.up));
    }

    public void OnGUI()
    {
        GUI.skin = guiSkin;

        // Only at full time scale and offline, so the wink-out waits until slow motion has ended.
        if 
		(tag == "Death Human" 
		 && Time.timeScale == 1f && Network.peerType == NetworkPeerType.Disconnected)
		{
			cameraEffects.DeathWinkout();
		}

        if (drawHud)
            DrawHUD();

        if (Network.peerType != NetworkPeerType.Disconnected)
            LabelPlayers();
    }

    void LabelPlayers()
    {
        if (!target)
            return;
        GUI.skin.label.font = font18;
        // The label box is two screens wide and centred on the player, so long names are not
        // clipped.
        int width = Screen.width * 2;
        int height = 50;
        GameObject[] otherPlayers = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject otherPlayer in otherPlayers)
        {
            // WorldToScreenPoint has y growing upward; GUI y grows downward, hence Screen.height -
            // point.y.
            Vector3 point = camera.WorldToScreenPoint(otherPlayer.transform.position);
            Vector3 viewportPoint = camera.WorldToViewportPoint(otherPlayer.transform.position);
            // This is necessary because the camera will also see what is BEHIND itself :
            if (viewportPoint.z >= 0)
                GUI.Label(new Rect(point.x - width/2, (Screen.height - point.y) - height/2, width, height),((BikeScript)otherPlayer.GetComponent(typeof(BikeScript))).playerName);
        }
    }

    public float FadingAlpha()
    {
        return 1 - blackTextureAlpha;
    }

    void DrawHUD()
    {
        // flipFactor is -1 normally and +1 upside down. Negative rect heights flip the HUD for the
        // top split-screen half.
        int flipFactor = ((isUpsideDown) ? (1) : (-1));
        Rect hudRect = new Rect();
        if (isTwoPlayer)
            hudRect = new Rect(Screen.width / 2 - 217, Screen.height / 2 - flipFactor * 193, 434, flipFactor*193);
        else
            // 193 is the height of the HUD
            hudRect = new Rect(Screen.width/2 - 217, Screen.height - 193, 434, 193);
        if (target!= null)
        {
            BikeScript targetBike = (BikeScript)target.GetComponent(typeof(BikeScript));

            if (font45)
                GUI.skin.label.font = font45;

            Rect middleTopTextRect = new Rect(Screen.width / 2 - 450, 
                camera.pixelHeight/2 - 50, 900, -flipFactor * 200);
            if (targetBike.falling)
                GUI.Label(middleTopTextRect, "Off the edge!");

            // The countdown shows the remaining slow-motion time in real seconds, rounded up.
            if (moderator.startingGame && Time.timeScale > 0 && !Loader.tutorialMode)
                GUI.Label (middleTopTextRect, Mathf.CeilToInt (moderator.sloMoTimeRemaining /
                    Time.timeScale).ToString());
            UsesPowerups userPowerups = (UsesPowerups)bikeScript.GetComponent(typeof(UsesPowerups));
            // The powerup label is drawn into the same rect after the countdown, so both can
            // overlap. Under 3 seconds, a countdown powerup shows the rounded-up seconds instead
            // of its message.
            if (targetBike != null && userPowerups.currentPowerup != null)
                GUI.Label (middleTopTextRect, (userPowerups.powerupTimeLeft <= 3 && userPowerups.currentPowerup.hasCountdown) ? Mathf.CeilToInt (userPowerups.powerupTimeLeft). ToString() : userPowerups.currentPowerup.message);

			Color oldColor = GUI.color;
			GUI.color = targetBike.bikeColor;
			Color newColor = GUI.color;
			newColor.a = 1.0f;
			GUI.color = newColor;
			
            GUI.DrawTexture(hudRect, hudTexture);
            DrawSpeedometer(hudRect);
                                    
			GUI.color = oldColor;
        }
    }

    void DrawSpeedometer(Rect hudRect)
    {
        if (!isTwoPlayer || isUpsideDown)
        {
            speedometerRect = new Rect(hudRect.xMin + 16, hudRect.yMax - 46 - 115, 90, 115);
            accelerometerRect = new Rect(hudRect.xMin + 328, hudRect.yMax - 46 - 115, 90, 115);
        }
        else
        {
            speedometerRect = new Rect(hudRect.xMin + 16, hudRect.yMax + 46 + 115, 90, -115);
            accelerometerRect = new Rect(hudRect.xMin + 328, hudRect.yMax + 46 + 115, 90, -115);
        }

        float speedDialPercentage = bikeScript.speed/BikeScript.bikeBaseMaximumSpeed;
        // The ratio is clamped to 0..1, then scaled to a tick count. With 10 ticks, 0.43 gives
        // ceil(4.3) = 5, which draws leftTicks[4]; a count of 0 draws nothing.
        int speedTick = Mathf.CeilToInt(Mathf.Clamp(speedDialPercentage, 0, 1) * leftTicks.Length);

        // Ceiling the IF prevents the tick from refreshing.
        if (speedDialPercentage * leftTicks.Length < leftTicks.Length - 0.5)
            speedometerOn = true;
        if (speedTick != 0 && speedometerOn)
            GUI.DrawTexture(speedometerRect, leftTicks[speedTick - 1]);

        float accelDialPercentage = bikeScript.AccelerationOutput() / BikeScript.bikeBaseAcceleration;
        int accelTick = Mathf.CeilToInt(Mathf.Clamp(accelDialPercentage, 0, 1) * rightTicks.Length);

        if (accelDialPercentage <= 1)
            accelerometerOn = true;
        if (accelTick != 0 && accelerometerOn)
            GUI.DrawTexture(accelerometerRect, rightTicks[accelTick - 1]);
    }
};
