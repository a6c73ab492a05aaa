/*
 * A pogo enemy that uses either a punch-glove child or a balloon child. init2 lifts it and sets
 * its ground level. The virtual myUpdate squashes the balloon just before impact. On landing it
 * waits, then jumps with a glove punch or a balloon stretch.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyPogo : BasicEnemy {
	public float groundLevelModif = 20;
	float groundLevel;
	Transform punchGlove;
	tk2dSprite balloon;
	
	protected override void Awake() {
		base.Awake();
		if(trans.Find("punchGlove")!=null) {
			punchGlove = trans.Find("punchGlove");
		}
		if (punchGlove == null) {
			beginBalloon();
		} else {
			// The punched-out position is 30 below rest.
			glovePosIn = punchGlove.localPosition.y;
			glovePosOut = punchGlove.localPosition.y - 30;
		}
		isGroundEnemy = true;
	}

	void beginBalloon() {
		balloon = trans.Find("balloon").GetComponent<tk2dSprite>();
		// The squash is 1.2 wide and 0.8 tall. Out restores 1 by 1.
		balloonScaleIn = new Vector3(1.2f, 0.8f, 1);
		balloonScaleOut = new Vector3(1.0f, 1f, 1);
	}

	public override void init2(float percentOne) {
		isGroundEnemy = false;
		trans.position = new Vector3(trans.position.x, trans.position.y + 80, trans.position.z);
		// A balloon pogo starts 60 higher again.
		if(balloon != null) {
			trans.Translate(new Vector3(0,60,0));
		}
		groundLevel = y + groundLevelModif;
		base.init2(percentOne);
	}
	float glovePosOut;
	float glovePosIn;

	Vector3 balloonScaleIn;
	Vector3 balloonScaleOut;
	
	public override void OnInstantiate() {
		isGroundEnemy = true;
		base.OnInstantiate();
	}

	public override void update() {
		base.update();
		myUpdate();
	}
	
	protected virtual void myUpdate() {
		// This predicts two frames ahead. For example, y 130 with vY -10 gives 110, below a ground
		// of 120, so the squash starts before contact.
		float futureY = y + vY*2;
		if(futureY < groundLevel && punchGlove == null) {
			if(balloon==null) {
				// The balloon is looked up here if it was never found.
				beginBalloon();
			}
			pup.Tween("punchJump", balloon.DOSpriteScale(balloonScaleIn, 0.05f).SetEase(Ease.InSine));
		}
		if (y <= groundLevel && vY <= 0) {
			vY = 0;
			y = groundLevel;
			x -= 5;
			if (!isGroundEnemy) {
				// The flag stops repeated scheduling while grounded. jump clears it.
				isGroundEnemy = true;
				pup.WaitToDo(jump, 3);
			}
		} else {
			// Gravity is normalised to 60 fps frames.
			vY -= 1 * Time.smoothDeltaTime / 0.016666f;
			x += 3;
		}
	}

	protected override void updateEscape() {
		base.updateEscape();
		myUpdate();
	}

	void jump() {
		isGroundEnemy = false;
		if(punchGlove) {
			// The glove punches out in 0.1 s. GloveBackIn returns it after a 0.1 s delay, over
			// 0.15 s.
			pup.Tween("punchJump", punchGlove.DOLocalMoveY(glovePosOut, 0.1f).SetEase(Ease.OutBounce).OnComplete(GloveBackIn));
		} else {
			pup.Tween("punchJump", balloon.DOSpriteScale(balloonScaleOut, 1f).SetEase(Ease.OutElastic));
		}
		// The jump speed falls between 20 and 26.
		vY = Random.value * 6 + 20;
	}

	void GloveBackIn() {
		pup.Tween("punchJump", punchGlove.DOLocalMoveY(glovePosIn, 0.15f).SetEase(Ease.OutSine).SetDelay(0.1f));
	}
	
	void OnPool() {
		isGroundEnemy = true;
	}
	
	public override void die() {
		base.die();
		
	}
}
