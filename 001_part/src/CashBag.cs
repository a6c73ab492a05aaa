/*
 * A cash bag flies to a randomized spot near posToGo under the camera, flashes and scales down,
 * then pops. The pop shows a popup with the scaled amount, pays money out to MainChar in 10%
 * pulses plus a final 60% share, shrinks and pools itself. While alive it blocks
 * GameHelper.canFinish and answers the "aBagThere" echo. Later it re-enables finishing only if no
 * other listener still answers. Go starts the flight tween whose completion calls PopMe, then
 * PopMe2.
 */
using System;
using UnityEngine;
using DG.Tweening;


	public class CashBag :BasicSimpleEntity {
		public float money;
		public Vector2 posToGo;
		/// <summary>
		/// Countdown for the payout pulses in PopMe2.
		/// </summary>
		int numSkip;

    public bool noSound = false;

		protected virtual void OnInstantiate(){
			base.OnInstantiate ();
			trans.localScale = Vector3.one;
			// Reset color because PopMe2 and the flash tween leave it changed on a pooled
			// instance.
			spr.color = new Color (0f, 0f, 0f, 1f);
			Go ();
			Prepare ();
		}

		protected virtual void Prepare(){
			// Answering "aBagThere" lets other bags see this one, so finishing stays blocked until
			// the last bag's check in PopMe2.
			GameHelper.instance.canFinish = false;
			GameMaster.caller.ListenEcho ("aBagThere", onBagThere);
			GameMaster.caller.Listen ("RiftFinish", OnRiftFinish);
		}

		protected void OnRiftFinish(){
			time.FinishTimeScale ();
		}

		protected bool onBagThere(){
			return true;
		}

		protected virtual void PopMe(){
			pup.WaitToDo (()=>{
				PopMe2();
			},10 ,"pop");
		}

		protected virtual void PopMe2(){
            if (!noSound) {
                AudioController.Play("BB3_SFX_Cash_Bag");
            }
			var pop =Puppet.instantiate( "MainCharEffects/popup",transform.position+new Vector3(0,0,-100));
			pop.transform.parent = transform.parent;
			pop.GetComponent<Popup> ().text = UI.spacify((int) ( money * Master.basicIncomMultiplier));

			// The test runs before the decrement, so with numSkip at 0 the first update pulses,
			// then three are skipped, as in 0 pulse, 3, 2, 1 skip, 0 pulse.
			numSkip = 0;
			spr.color = new Color(0,0,0,1);
			pup.SetLimitedUpdate (()=>{
				if (numSkip-- <= 0) {
					numSkip = 3;
					transform.localScale = new Vector3 (1.4f, 1.4f, 1f);
					pup.Tween ("pop", transform.DOScale (new Vector3 (1f, 1f, 1f), .1f));
					// Each pulse pays 10% of money.
					MainChar.instance.receiveGolds (money * 0.1f, this.transform, comesFromPowerup: true);
				}
			}, "updateMeMoney", 15);
			
			pup.WaitToDo (()=>{
				MainChar.instance.receiveGolds (money * 0.6f, this.transform, comesFromPowerup: true);
				pup.Tween ("ScaleDown", trans.DOScale (new Vector3 (0, 0, 0), .25f)
					.SetEase (Ease.InBack,5)
					.OnComplete (()=>{
						poolMe();
					})
					.SetDelay(0.2f) );

			},15);
			GameMaster.allPlaysPuppet.WaitToDo (()=>{
				// The bag removes its own handler first so its onBagThere no longer answers the
				// echo it sends next.
				GameMaster.caller.CancelListenEcho ("aBagThere", onBagThere);
				if ( !GameMaster.caller.Echo("aBagThere")){
					GameHelper.instance.canFinish = true;
					GameMaster.caller.Call ("canFinish");
				}
			},40);
		}

		protected virtual void poolMe(){
			pup.Pool (); 
		}

		protected virtual void OnPool(){
			GameMaster.caller.CancelListen ("RiftFinish", OnRiftFinish);
		}

		public virtual void Go(){
			this.transform.parent =GameHelper.instance.camera.transform;

			var target = (Vector3)posToGo ;
			// Random.Range on ints excludes the upper bound, so each offset is -100 to 99.
			target.x += UnityEngine.Random.Range (-100, 100);
			target.y += UnityEngine.Random.Range (-100, 100);
			target.z = 300;
			pup.Tween ("WhiteFlash", spr.DOSpriteColor(new Color (0.7f, 0.7f, 0.7f, 1f), .3f).SetEase (Ease.OutQuad).SetDelay(0.65f),
				trans.DOScale (new Vector3 (.7f,.7f, 1), .3f).SetEase (Ease.OutQuad).SetDelay(0.65f).OnComplete(()=>{
				PopMe();
			}));
			pup.Tween ("MoveCenter", 
				trans.DOLocalMove (target, .7f).SetEase (Ease.OutBack,2.1f),
				this.transform.DORotate (new Vector3(0,0,-360), .7f,RotateMode.FastBeyond360)
			);
		}

	}
