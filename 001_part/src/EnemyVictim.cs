/*
 * A particle thrown from a knocked enemy. Start2 launches it, and Unity's Update and FixedUpdate
 * drive the movement. It moves relative to the capped world speed, spins, and when fY is nonzero
 * bounces off the shared tile colliders.
 */
using UnityEngine;

public class EnemyVictim : PhysicalParticle {
	public override void Awake() {
		base.Awake();
		pup = GetComponent<Puppet>();
	}

	public override void begin() {

	}

	public void Start2(bool onDoor) {		
		// Launch speed is capped through generalSpeed at 45, plus a random bonus; on a door it
		// flies back.
		if(onDoor) vX = -20;
		else vX = Mathf.Min(45,GameHelper.instance.generalSpeed) + UnityEngine.Random.Range(40f,30f);
		vY = UnityEngine.Random.Range(30f,40f);
	}

	void Update() {
		update();
	}

	void FixedUpdate() {
		fixUpdate();
	}
	
	public override void update() {
		if(enabled == false) return;

		// Horizontal motion subtracts the world speed capped at 45. For example, vX 80 at speed 60
		// moves 35 per 60 fps frame.
		trans.Translate((vX-Mathf.Min(45,GameHelper.instance.generalSpeed+10)) * pup.time.timeScale* Time.smoothDeltaTime / 0.016666f, vY * pup.time.timeScale* Time.smoothDeltaTime / 0.016666f, 0);
		trans.Rotate(0, 0, vR * pup.time.timeScale);

		if(fY == 0) return;
		
		// Colliders parked at or below x -1000 are skipped.
		for (int i = UnityParticleExplosion.allColliders.Count; i-- > 0;) {
			Transform t = UnityParticleExplosion.allColliders[i];

			if(t.position.x > -1000) {
				Vector2 tileNormal = ((Vector2)(trans.position - (t.up * size) - t.position)).normalized;
				Vector2 tileUp = new Vector2(t.up.x, t.up.y).normalized;
				// A negative dot means its bottom, offset by size, is below the tile's surface, so
				// it bounces upward at no less than 10.
				if(Vector2.Dot(tileNormal, tileUp) < 0) {
					this.HitCollider(tileUp, t.position);
					vY = Mathf.Max(vY, 10.0f);
				}
			}
		}
	}
}
