/*
 * On each instantiation, grows the sprite from quarter scale to double scale over 0.11 seconds,
 * then returns it to the Puppet pool.
 */
using UnityEngine;

using DG.Tweening;

public class Smack : MonoBehaviour {
    Puppet pup;
    tk2dSprite spr;

    public void OnInstantiate() {
        spr.scale = new Vector3(0.25f, 0.25f, 1f);
        pup.Tween("tween", spr.DOSpriteScale(new Vector2(2, 2), 0.11f).SetEase(Ease.OutQuad).OnComplete(pup.Pool));
    }

    public void Awake() {
        spr = GetComponent<tk2dSprite>();
        pup = GetComponent<Puppet>();
    }
}
