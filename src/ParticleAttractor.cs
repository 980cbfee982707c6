/*
 * Pulls the live particles of the attached particle system toward destinationTarget each frame.
 * Any particle within 20 units is removed, and each arrival is signalled through scoreAnimator and
 * particleDelegate.
 */
using UnityEngine;

public class ParticleAttractor : MonoBehaviour
{
	public delegate void Del ();


	public ParticleSystem particleSystem;
	public float speed = 10;
	public float speedIncr = 0.1f;
	public Vector3 acceleration; //particle's accelleration towards a target
	public Transform destinationTarget;// a target that the particles are attracted to.
	//In the editor, you can add a target

	public Animator scoreAnimator;

	public Del particleDelegate;

	void Start ()
	{
		particleSystem = gameObject.GetComponent<ParticleSystem> ();
	}

	void Update ()
	{
		// Speed grows by speedIncr every frame, so the pull gets stronger the longer this runs,
		// and how fast it grows depends on frame rate.
		speed += speedIncr;
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
		int count = particleSystem.GetParticles (particles);
		for (int i = 0; i < count; i++) {
			acceleration = destinationTarget.position - particles [i].position;
			if (acceleration.magnitude < 20) {
				// Setting lifetime to 0 makes the system remove the particle. The pulse and the
				// delegate fire once for each arriving particle.
				particles [i].lifetime = 0f;
				if (scoreAnimator != null) {
					scoreAnimator.CrossFade ("scorePulse", 0.1f);
				}

				if (particleDelegate != null) {
					particleDelegate ();
				}
				continue;
			}
			acceleration.Normalize ();
			particles [i].velocity = particles [i].velocity + (acceleration * Time.deltaTime * speed);
		}
		particleSystem.SetParticles (particles, count);
	}
}
