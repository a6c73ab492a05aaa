/*
 * A chest variant of the cash bag plays an open sound and particles, unlocks during its flight and
 * then opens. On pop it flashes a light sprite before the inherited payout. It flies to exactly
 * posToGo and runs the canFinish echo check from Go as well as from the inherited pop. Pooling
 * waits for its particles to die out, with a timed fallback.
 */
using UnityEngine;
using DG.Tweening;


	public class CashChest :CashBag{

		tk2dSprite chestLight;

		ParticleSystem chestParticles;
		bool waitTillParticlesOver;

		protected override void Awake(){
			// Both child objects, "light" and "sparkleWizardParticler", must exist or Awake throws
			// before base setup.
			chestLight = trans.Find ("light").GetComponent<tk2dSprite>();
			chestParticles = trans.Find ("sparkleWizardParticler").GetComponent<ParticleSystem>();
			base.Awake ();

		}

		protected override void OnInstantiate(){
			AudioController.Play ("BB3_SFX_Wizard_Chest_Open");
			// Re-arms the one-shot guard in poolMe for each reuse from the pool.
			waitTillParticlesOver = true;
			chestParticles.Play ();
			anim.Play ("close");
			chestLight.color = new Color (0f, 0f, 0f, 0f);
			base.OnInstantiate ();
		}

		protected override void PopMe(){
			pup.WaitToDo (()=>{
				PopMe2();
			},15,"pop");

		}

		protected override void PopMe2(){
			anim.Play ("open");
			chestLight.color = new Color (0f, 0f, 0f, 1f);
			pup.Tween ("fadeLight", 
				chestLight.DOSpriteColor (new Color (0f, 0f, 0f, 0f), .25f)
			    .SetEase (Ease.InCirc).SetDelay (0.15f) );
			base.PopMe2 ();
		}


		public override void Go(){
			// Scheduled ahead of the flight so the unlock animation plays before the open in
			// PopMe2.
			pup.WaitToDo (()=>{
				anim.Play("unlock");
			},38,"unlockChestBeforeBurst");
			this.transform.parent =GameHelper.instance.camera.transform;
			
			var target = (Vector3)posToGo ;
			target.z = 300;
			pup.Tween ("WhiteFlash", spr.DOSpriteColor(new Color (0.7f, 0.7f, 0.7f, 1f), .3f).SetEase (Ease.OutQuad).SetDelay(0.65f),
				trans.DOScale (new Vector3 (.7f,.7f, 1), .3f).SetEase (Ease.OutQuad).SetDelay(0.65f).OnComplete(()=>{
				PopMe();
			}));
			pup.Tween ("MoveCenter", 
				trans.DOLocalMove (target, .7f).SetEase (Ease.OutBack,2.1f),
				this.transform.DORotate (new Vector3(0,0,-360), .7f,RotateMode.FastBeyond360)
			);
			GameMaster.allPlaysPuppet.WaitToDo (()=>{
				GameMaster.caller.CancelListenEcho ("aBagThere", onBagThere);
				if ( !GameMaster.caller.Echo("aBagThere")){
					GameHelper.instance.canFinish = true;
					GameMaster.caller.Call ("canFinish");
				}
			},20);
			
		}

		protected override void poolMe(){
			// The flag makes repeat calls do nothing, so the particle wait and its fallback are
			// set up once per instance.
			if ( waitTillParticlesOver) {
				waitTillParticlesOver = false;
				chestParticles.Stop ();
				pup.SetUpdate (() => {
					checkParticleOver ();
				}, "waitTillNoMoreParticles");
				// Fallback pooling when the particles have not died out by this wait.
				pup.WaitToDo (()=>{
					pup.Pool ();
				}, 60);
			}
		}

		private void checkParticleOver(){
			if (!chestParticles.IsAlive ()) {
				pup.Pool ();
			}
		}
	}
