using UnityEngine;

/// <summary>
/// A crate of the chipmunk special: it crosses the screen with the world and bursts when the
/// hero touches it (colIdentity "bonusChipmunk").
/// </summary>
public class CrateForChipmunkBonus : BasicSimpleEntity
{
	public override void OnInstantiate()
	{
		base.OnInstantiate();
		colIdentity = "bonusChipmunk";
		col.enabled = true;
	}

	public override void update()
	{
		base.update();
		x -= GameHelper.instance.generalSpeed * GameHelper.timeTimeScale;
		if (x <= -1000f)
		{
			pup.Pool();
		}
	}

	public void GetExploded()
	{
		col.enabled = false;
		AudioController.Play("BB3_SFX_Bomb_Squash");
		Puppet.instantiate("MainCharEffects/ExplosionBig", trans.position + new Vector3(0, 0, -30)).GetComponent<Explosion>().init2();
		GameHelper.instance.spawnParticles(this, "enemies/02_particles/BarrelSinglePart");
		pup.Pool();
	}
}
