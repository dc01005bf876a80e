using UnityEngine;

public class Explosion : MonoBehaviour
{
	public float explosionPower = 45;
	public int particleNumber = 200;	
	public Vector3 movingVelocity;

	public ParticleEmitter emitter;
	
	public bool explodeSound = true;
	public AudioSource explodeSoundEmitter;
	public AudioSource crashSoundEmitter;
	
	public AudioClip explodeSound1;
	public AudioClip explodeSound2;
	public AudioClip explodeSound3;
	public AudioClip explodeSound4;
	public AudioClip explodeSound5;
	
	public float explodeSoundPitch = 1.0f;
	public float crashSoundPitch = 1.0f;
	
	public bool kickBack = false;
	public int kickBackSign = 1;
	
	
	public void Start()
	{
		//correctly link the sound emitter to audio sources
		explodeSoundEmitter.clip = RandomSound();
				
		//emit particles once at the beginning
		emitter.Emit(particleNumber);
		
		//pass their velocity
		var particles = emitter.particles;
		
		Vector3 direction;
		
		for (int i = 0; i < particles.Length; i++)
		{
			//first get relative position of particle
			//to transform world position of center
			//the result is the voctor between center position
			//and particle, thus the direction vector
			direction = particles[i].position - transform.position;
			
			//normalize direction to make it only direction
			//default size is 1
			direction.Normalize();
			
			//multiply it with the explosion size
			if( kickBack )
			{
				// With kickBackSign 1, particles go outward and away from the moving object and
				// up; with -1 the outward term is zero and they go along the motion with less
				// lift.
				particles[i].velocity = ((kickBackSign+1)/2 * direction // direcion forward/backward
								- kickBackSign*movingVelocity.normalized // direction away from  colliding object
								+ ((kickBackSign+1.5f)/2 * Vector3.up)) // some upward motion
								* (explosionPower * UnityEngine.Random.value);
			}
			else
			{
				particles[i].velocity = direction * explosionPower + movingVelocity;
			}
		}
		
		//apply instant velocity
		emitter.particles = particles;
		
		// With explodeSound off, only the crash sound is muted.
		if ( crashSoundEmitter && !explodeSound) {
			crashSoundEmitter.mute = true;
		}
	}
	
	//if no sound is assigned (yet) it works but simply creates no sound
	private AudioClip RandomSound() {
		// Value times 5 plus 0.5, floored, gives 0 to 5; case 0 and 1 share the first clip and
		// only an exact 1.0 gives 5, so the first clip is picked about twice as often as the
		// others.
		int randomValue = Mathf.FloorToInt(UnityEngine.Random.value*5+0.5f);
		
		AudioClip playSound = null;
		
		switch(randomValue) {
			case 0:
			case 1:
				playSound = explodeSound1;
				break;
			case 2:
				playSound = explodeSound2;
				break;
			case 3:
				playSound = explodeSound3;
				break;
			case 4:
				playSound = explodeSound4;
				break;
				
			default:
				playSound = explodeSound5;
				break;
		}
		
		return playSound;
	}
	
	public void Update () {
		if (crashSoundEmitter) {
			crashSoundEmitter.pitch = crashSoundPitch;
		}
		explodeSoundEmitter.pitch = explodeSoundPitch;
		FilmstripAnimator filmstripAnimator = GetComponent(typeof(FilmstripAnimator)) as FilmstripAnimator;
		if (filmstripAnimator != null)
			filmstripAnimator.targetMaterial = renderer.material;
	}
	
}
