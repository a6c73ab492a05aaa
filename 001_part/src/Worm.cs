using UnityEngine;

/// <summary>
/// The worm the hero rides in the drill special: it trails toFollow (the hero) through the
/// ground, its head turned along its way, until the special ends and it explodes.
/// </summary>
public class Worm : BasicSimpleEntity
{
	public Transform toFollow;

	public override void OnInstantiate()
	{
		base.OnInstantiate();
		trans.rotation = new Quaternion();
	}

	public override void update()
	{
		if (toFollow == null)
		{
			return;
		}
		Vector3 pos = trans.position;
		Vector3 aim = toFollow.position;
		// The worm closes a third of the gap each frame, so it lags a little behind the hero.
		Vector2 step = ((Vector2)(aim - pos)) / 3f;
		trans.position = new Vector3(pos.x + step.x, pos.y + step.y, pos.z);
		if (step.sqrMagnitude > 1f)
		{
			trans.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(step.y, Mathf.Abs(step.x) + 20f) * Mathf.Rad2Deg);
		}
	}

	public void Explode()
	{
		toFollow = null;
		Puppet.instantiate("MainCharEffects/ExplosionBig", trans.position + new Vector3(0, 0, -30)).GetComponent<Explosion>().init2();
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/DrillMoleBigPart");
		AudioController.Play("BB3_SFX_Bomb_Squash");
		pup.Pool();
	}
}
