/*
 * Plays a flame burst: Show enables the object and snaps the sprite thin, widens it, then Hide
 * shrinks it and Hide2 disables it, 0.15s each.
 */
using UnityEngine;
using DG.Tweening;

public class FXRocketFlame : Base
{
    Puppet myPup;

    void Awake()
    {
        myPup = GetComponentInParent<Puppet>();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        spr.scale = new Vector3(.2f, 5, 1);
        myPup.Tween(this.name + "scaling", spr.DOSpriteScale(new Vector3(3, 1.5f, 1), 0.15f).OnComplete(Hide).SetEase(Ease.OutQuad));
    }

    void Hide()
    {
        myPup.Tween(this.name + "scaling", spr.DOSpriteScale(new Vector3(.3f, .3f, 1), 0.15f).OnComplete(Hide2).SetEase(Ease.InQuad));
    }

    public void Hide2()
    {
        this.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Both stages share this key, so disabling stops either one.
        myPup.CancelTween(this.name + "scaling");
    }
}
