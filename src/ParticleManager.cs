using UnityEngine;

public class ParticleManager : MonoBehaviour {

	public static ParticleManager instance;
	public ParticleSystem simpleParticle;
	public ParticleSystem gemParticle;

	void Awake() {
		instance = this;
	}

	public void SimpleParticle(Vector3 position) {
		simpleParticle.transform.position = position;
		simpleParticle.Play();
	}

	/// <summary>
	/// One extra particle for each coin the gem was worth.
	/// </summary>
	public void SpawnGemParticle(Vector3 position, int bonus) {
		gemParticle.transform.position = position;
		gemParticle.Play();
		gemParticle.Emit(bonus);
	}
}
