/*
 * Moves an entity each frame by its velocity vX, vY and passes touches reported by FakeCollider on
 * to overridable hooks. OnInstantiate picks the per-frame method. When the entity has a Timeline,
 * update scales motion by its time scale, which follows GlobalClock through an "updateTime"
 * listener; otherwise updateNT moves it unscaled. Awake must run first so myTrans and tm are set.
 * Touches arrive by message, pass IsLegitTouch and reach Touch, which routes them to one of two
 * Attack overloads.
 */
using UnityEngine;
using Chronos;

[RequireComponent(typeof(Puppet))]
public class BasicSimpleEntity : Base {

	public float vX;
    [HideInInspector]
    public float vY;

    

    /// <summary>
    /// Cached in Awake; the looksStraight setter and both movement methods depend on it.
    /// </summary>
    protected Transform myTrans;



    private bool _looksStraight = true;

    protected Timeline tm;

    

    protected virtual void Awake()
    {

        myTrans = trans;
        if (time) {
            tm = time;
        }
    }

    public virtual void OnInstantiate()
    {
        if (tm)
        {
            // Listening before the first apply keeps later clock changes applied to tm and to the
            // tweens.
            pup.Listen("updateTime", updateTimeScale);
            updateTimeScale();
            lTimeScale = tm.timeScale = GlobalClock.theClock.localTimeScale;
            pup.SetUpdate(update, "mainUpdate");
        }
        else
        {
            pup.SetUpdate(updateNT, "mainUpdate");
        }       
    }

    protected virtual void updateNT()
    {
        // Velocity is in units per frame at a frame time of 0.016666 s, so a frame time of 0.0333
        // s moves twice vX.
        myTrans.position += new Vector3(vX * Time.smoothDeltaTime / 0.016666f, vY * Time.smoothDeltaTime / 0.016666f, 0);
    }

    float lTimeScale;
    void updateTimeScale()
    {
        tm.timeScale = GlobalClock.theClock.localTimeScale;
        pup.changeTweenTimeScale(tm.timeScale);
    }

    public virtual void update()
    {
        myTrans.position += new Vector3(vX * Time.smoothDeltaTime / 0.016666f, vY * Time.smoothDeltaTime / 0.016666f, 0) * tm.timeScale;
    }

    /// <summary>
    /// Reached through SendMessage from the FakeCollider checks. Uses the Base on the collider's
    /// attached transform when it has one, else the Base on the collider itself; with no Base the
    /// identity is "none".
    /// </summary>
    protected void OnFakeTriggerEnter2D(FakeCollider other)
    {
     
        Base otherBase = null;
        if (other.attachedRigidbody != null)//se tiver rigidbody...
        {
            otherBase = other.attachedRigidbody.GetComponent<Base>();
        }
        else
        { //nao tem?
            otherBase = other.GetComponent<Base>();
        }

        if (otherBase != null) //se tivermos uma base, entao pode ser uma situacao especial
        {
            if (IsLegitTouch(other.gameObject.layer, otherBase.colIdentity, other))
            {
                Touch(other.gameObject.layer, otherBase.colIdentity,other);
            }
        }
        else if (IsLegitTouch(other.gameObject.layer, "none", other))
        { //verify legitimacy here
            Touch(other.gameObject.layer, "none", other);
        }

    }

    protected virtual bool IsLegitTouch(int layer, string colIdentity, FakeCollider other)
    {
        return true;
    }

    protected virtual void Touch(int layer, string colIdentity, FakeCollider  other)
    {
        // Only layer 10 is handled. Identity "none" goes to the collider overload, and any other
        // identity goes to the Base found in the collider's parents.
        if (layer == 10)
        { //atingiu o player
            if (colIdentity == "none")
            {
                Attack(other);
            }
            else
            {
                Attack(other.GetComponentInParent<Base>(), colIdentity);
            }
        }

    }

    protected virtual void Attack(Base colliding, string colIdentity) { //Abstract function, deve ser override nas classes que herdam
        
    }

    protected virtual void Attack(FakeCollider other)
    { //Abstract function, deve ser override nas classes que herdam

    }

    public virtual bool looksStraight
    {
        get
        {
            return this._looksStraight;
        }
        set
        {
            // Skipping equal values keeps repeated sets from rewriting the rotation; true sets y
            // to 0 and false to 180, mirroring the entity.
            if (value != _looksStraight) {
               
                this._looksStraight = value;

                Vector3 euler = myTrans.localRotation.eulerAngles;
                euler.y = value ? 0 : 180;
                myTrans.localRotation = Quaternion.Euler(euler); 

            }
        }
    }
}
