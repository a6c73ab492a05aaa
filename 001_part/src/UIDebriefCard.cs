/*
 * Runs the reveal of one debrief reward card. Awake2 moves the card's "shader" overlay up to the
 * card's grandparent and hides the optional glow and rays sprites. Show hands the card to
 * FPI.inst.CardFlip and stores the amount, multiplier and target for later. FlipTransition hides
 * the overlay and plays the glow burst. FlipFinished then waits, and FlipFinished2 updates the
 * multiplier text, pops the card, passes the target to Debrief and spawns coins worth the amount.
 * Debrief.inst.fastForward skips both finish steps.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UIDebriefCard : UIItem {
    Renderer grisaille;
    Collider2D col;
    tk2dBaseSprite glow;
    tk2dBaseSprite rays;
    long amountIncreased = 0;
    float multiplierToShow = 0;
    long target = 0;

	protected override void Awake2(){
		base.Awake2();
        grisaille = transform.Find("shader").GetComponent<Renderer>();
        // Parents the overlay renderer to the card's grandparent, so it no longer moves or scales
        // with the card; the collider is read from that same object.
        grisaille.transform.parent = transform.parent.parent;

        col = grisaille.GetComponent<Collider2D>();
        
        if(transform.Find("rays")){
            rays = transform.Find("rays").GetComponent<tk2dBaseSprite>();
            rays.GetComponent<Renderer>().enabled = false;
        }

        if(transform.Find("glow")){
            glow = transform.Find("glow").GetComponent<tk2dBaseSprite>();
            glow.GetComponent<Renderer>().enabled = false;
            // Puts the glow 50 units toward negative z from where it was authored.
            glow.transform.Translate(new Vector3(0,0,-50));
        }
        grisaille.transform.parent = transform.parent.parent;
        // The z offset follows the card's own z scale: a z scale of 1 gives -100, and 2 gives
        // -200.
        grisaille.transform.Translate(0,0,-100*transform.localScale.z);
	}

    /// <summary>
    /// Each re-enable turns the overlay renderer and its collider back on, undoing FlipTransition
    /// and AlmostTransition.
    /// </summary>
    void OnEnable(){
        grisaille.enabled = true;
        if(col!=null)    col.enabled = true;
    }

    public void AlmostTransition(){
        if(grisaille!=null) grisaille.enabled = false;
    }

    /// <summary>
    /// The values are only stored here; FlipFinished2 reads them after the flip.
    /// </summary>
    public void Show(long amountIncreased, long totalTarget, float multiplierToShow){
        FPI.inst.CardFlip(this);        
        this.amountIncreased = amountIncreased;
        this.multiplierToShow = multiplierToShow;
        target = totalTarget;
    }

    /// <summary>
    /// With both glow and rays present, the delay passed to WaitToDo is 14 instead of 4.
    /// </summary>
    void FlipFinished(){       
        if(Debrief.inst.fastForward) return;

        if(glow && rays) PuppetMaster.WaitToDo(FlipFinished2, 14);
        else PuppetMaster.WaitToDo(FlipFinished2, 4);
    }

    /// <summary>
    /// Splits pts greedily into at most six coins, picking the largest tier whose leftover would
    /// still exceed a quarter of the next smaller tier.
    /// </summary>
    void spawnCurrency(float pts, Transform source, bool spreadWide){
        // Damps very large totals: 200000 becomes 100000 + 100000^0.8 = 110000.
        if(pts > 100000) pts = 100000 + Mathf.Pow(pts-100000,0.8f);

        // Seven coin tiers come from FieldStats._groundGummyMoney entries 0 to 4, 6 and 8, each
        // scaled by a factor that rises from 0.8 to 2.15.
        int ptsA = (int)(FieldStats._groundGummyMoney[0]*0.8f);
        int ptsB = (int)(FieldStats._groundGummyMoney[1]*0.9f);
        int ptsC = (int)(FieldStats._groundGummyMoney[2]*1.05f);
        int ptsD = (int)(FieldStats._groundGummyMoney[3]*1.25f);
        int ptsE = (int)(FieldStats._groundGummyMoney[4]*1.5f);
        int ptsG = (int)(FieldStats._groundGummyMoney[6]*1.8f);
        int ptsI = (int)(FieldStats._groundGummyMoney[8]*2.15f);

        int count = 6;
        Currency coin = null;
        // Post-decrement runs the body six times at most.
        while(count-- > 0){
            bool broke = false;
            GameObject coinGO = Puppet.instantiate("MainCharEffects/currency", source.position+new Vector3(0,0,-200), MainChar.instance.currencyStack);
            coin = coinGO.GetComponent<Currency>();

            // Example with ptsI 1000 and ptsG 400: pts 1200 leaves 200, which is more than 100, so
            // a 1000 coin is made and 200 remains.
            if(pts-ptsI > ptsG*0.25f){
                coin.pts = ptsI;
                pts -= ptsI;
                coinGO.GetComponent<tk2dSprite>().SetSprite("currency_006");
            }
            else if(pts-ptsG > ptsE*0.25f){
                coin.pts = ptsG;
                pts -= ptsG;
                coinGO.GetComponent<tk2dSprite>().SetSprite("currency_005");
            }
            else if(pts-ptsE > ptsD*0.25f){
                coin.pts = ptsE;
                pts -= ptsE;
                coinGO.GetComponent<tk2dSprite>().SetSprite("currency_004");
            }
            else if(pts-ptsD > ptsC*0.25f){
                coin.pts = ptsD;
                pts -= ptsD;
                coinGO.GetComponent<tk2dSprite>().SetSprite("currency_003");
            }
            else if(pts-ptsC > ptsB*0.25f){
                coin.pts = ptsC;
                pts -= ptsC;
                coinGO.GetComponent<tk2dSprite>().SetSprite("currency_002");
            }
            else if(pts-ptsB > ptsA*0.25f){
                coin.pts = ptsB;
                pts -= ptsB;
                coinGO.GetComponent<tk2dSprite>().SetSprite("currency_001");
            }
            else if(pts >= ptsA){
                coin.pts = ptsA;
                pts -= ptsA;
                coinGO.GetComponent<tk2dSprite>().SetSprite("currency_000");
            }
            else {
                coinGO.GetComponent<tk2dSprite>().SetSprite("currency_000");
                coin.pts = pts;
                pts = 0;
                coin.init2();
                broke = true;
            }

            coin.spreadWide = spreadWide;
            Debrief.totalCurrencySpawned++;

            coin.init2();

            coin.isDebrief = true;
            // Layer 5 is Unity's built-in UI layer.
            coin.gameObject.layer = 5;
            coinGO.transform.parent = GameHelper.instance.camera.transform;

            if(broke) break;
        }
        // Anything left after six coins is added to the last coin, so the coins add up to the
        // damped pts.
        coin.pts += pts;
    }

    void FlipFinished2(){
        if(Debrief.inst.fastForward) return;
        
        // The multiplier text updates even when nothing was gained; the pop and coins need a
        // positive amount.
        UI.Get<TextMeshPro>("fieldTotalMultiplier", true).text = multiplierToShow.ToString();
        Debrief.BumpPop(UI.Get<TextMeshPro>("fieldTotalMultiplier", true).transform);        
        if(amountIncreased > 0) {
            AudioController.Play("PPG_SFX_Debrief_Pop");
            transform.localScale = new Vector3(1.33f,1.33f,1);
            // The card is pulled 400 toward negative z for the 0.5 s pop back from 1.33 to 1;
            // CompletePop moves it back.
            transform.DOScale(new Vector3(1f,1f,1), 0.5f).SetEase(Ease.OutBack).OnComplete(CompletePop);
            transform.Translate(new Vector3(0,0,-400));
            // Debrief's target is set before the coins are spawned.
            Debrief.inst.targetAmount = target;            
            spawnCurrency(amountIncreased, transform, true);
            Debrief.ShowButtonsInTheFuture();
        }
    }

    void CompletePop(){
        transform.Translate(new Vector3(0,0,400));
    }

    /// <summary>
    /// Shows and hides the overlay's whole GameObject, unlike OnEnable and AlmostTransition, which
    /// toggle only its renderer.
    /// </summary>
    public void ShowMyShader(){
        grisaille.gameObject.SetActive(true);
    }

    public void HideMyShader(){
        grisaille.gameObject.SetActive(false);
    }

    void FlipTransition(){
        grisaille.enabled = false;
        if(col!=null) col.enabled = false;
        // The glow burst plays only when both glow and rays exist.
        if(glow && rays) ShowCardFlipGlow();
    }

    /// <summary>
    /// Moves the parent 25 toward negative z for the burst. The glow fades in over 0.05 s and out
    /// from 0.15 s to 0.4 s, while the rays spin 120 degrees over 0.8 s. When the fade ends, both
    /// renderers are hidden and the parent is put back.
    /// </summary>
    void ShowCardFlipGlow(){
        rays.GetComponent<Renderer>().enabled = true;
        glow.GetComponent<Renderer>().enabled = true;

        transform.parent.Translate(new Vector3(0,0,-25));

        rays.transform.rotation = new Quaternion();
        rays.transform.DORotate(new Vector3(0,0,120), 0.8f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetDelay(0.1f);

        rays.transform.localScale = new Vector3(0,0,1);
        rays.transform.DOScale(1, 0.4f).SetEase(Ease.OutQuart);
        rays.transform.DOScale(0, 0.4f).SetDelay(0.4f).SetEase(Ease.InQuart);
        
        glow.color = new Color(1,1,1,0);
        var glowPos = glow.transform.localPosition;
        glowPos.z = -25;
        glow.transform.localPosition = glowPos;
        glow.transform.DOLocalMoveZ(-80, 0.3f);
        glow.DOSpriteColor(new Color(1,1,1,1), 0.05f).SetEase(Ease.OutQuad);
        glow.DOSpriteColor(new Color(1,1,1,0), 0.25f).SetDelay(0.15f).SetEase(Ease.InQuad).OnComplete(()=>{
            glow.GetComponent<Renderer>().enabled = false;
            rays.GetComponent<Renderer>().enabled = false;
            transform.parent.Translate(new Vector3(0,0,25));
        });
    }
}
