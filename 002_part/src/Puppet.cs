/*
 * Ties an object's timed callbacks, per-frame actions, DOTween tweens, event listens and input
 * bindings to whether this component is enabled. Disabling it suspends all of them, and enabling
 * it resumes them. CheckIfActive sets the enabled state from the shared game state, the external
 * paused flag and the pooled flag, and it runs again whenever "changeGameState" fires. Static
 * methods keep a pool of objects keyed by resource path or prefab name: instantiate pops a stored
 * object and calls Unpool, or loads a fresh one, and Pool hides the object, parks it and pushes it
 * back. Each runtime item has a "paused" flag set by callers and a separate "suspended" flag that
 * follows enable and disable; an item runs only while both are false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;
using UnityEngine;
using DG.Tweening;
using Chronos;

[Serializable]
public class Puppet : MonoBehaviour
{
    /// <summary>
    /// Shared by every puppet and created by the first puppet whose Awake runs.
    /// </summary>
    internal static PuppetMaster puppetMaster;
    /// <summary>
    /// None keeps the component always enabled, Multi defers to activeStates, and any other value
    /// enables it only while the global game state equals this one.
    /// </summary>
    public GameState activeState = GameState.Play;
    /// <summary>
    /// Read only when activeState is Multi; any match enables the component.
    /// </summary>
    public GameState[] activeStates;
    internal List<Delay> myDelays = new List<Delay>();   //we have to keep track of every @Delay this puppet instantiates to kill or suspend on need
    /// <summary>
    /// Holds at most one entry per tag, because SetUpdate replaces by tag. A null tag counts as a
    /// tag, so a second untagged SetUpdate replaces the first.
    /// </summary>
    internal List<PuppetAction> myUpdates = new List<PuppetAction>();
    /// <summary>
    /// Pool stacks shared by all puppets, keyed by poolPath for resource loads or by the prefab's
    /// name for prefab clones.
    /// </summary>
    static Dictionary<string, Stack<GameObject>> cache = new Dictionary<string, Stack<GameObject>>();
    /// <summary>
    /// Tween groups keyed by tag, created on first Tween call; starting a group under an existing
    /// tag cancels the old one.
    /// </summary>
    private Dictionary<string, TweenPausedCouple> tweens;
    /// <summary>
    /// Behaviours listed here are filtered out of the behaviours array, so suspend and pool never
    /// disable them.
    /// </summary>
    public Behaviour[] neverPause = new Behaviour[0];

    List<ListenObject> listens;

    /// <summary>
    /// Null until the first suspend; a behaviour missing from it makes UnSuspendComponents enable
    /// it and rebuild the arrays.
    /// </summary>
    Dictionary<Behaviour, Boolean> enabledComponents;  //array of enabled/disabled components in the beginning of a substitution
    protected Rigidbody2D rig;   //kinematics
    /// <summary>
    /// Velocity and the two drag values saved by SuspendComponents and written back by
    /// UnSuspendComponents.
    /// </summary>
    protected Vector3 vel;
    protected Single drag;   //drag 
    protected Single angDrag;   //drag 
    public String poolPath; //                  path of this object in the pool/gameIstantiated
    public ChangeSceneReaction onEndGameplay;   //	when Endgamplay happens we destroy this object if true
    Boolean paused;
    Boolean pooled;   //if this object was ever pooled (because destroyed stuff can still exist for a few frames.
    /// <summary>
    /// Component arrays taken from this object and its children; behaviours includes this component
    /// unless it is listed in neverPause.
    /// </summary>
    Behaviour[] behaviours;
    Renderer[] renderers;
    Collider[] colliders;
    public Int32 myPlayer;
    public Timeline time;
    /// <summary>
    /// Set by Start or UnPoolSpecial; whichever runs first decides whether OnInstantiate is sent.
    /// </summary>
    private Boolean started;
    /// <summary>
    /// The pool stack this object goes back to, looked up once from poolPath and reused afterwards.
    /// </summary>
    private Stack<GameObject> myStack;
    /// <summary>
    /// Set by the first RegisterControl so that Suspend/UnSuspendControls do nothing on puppets
    /// without bindings.
    /// </summary>
    private Boolean hasControl;

    /// <summary>
    /// The component arrays are cached before CheckIfActive runs, because the suspend and pool
    /// paths iterate them.
    /// </summary>
    protected virtual void Awake()
    {
        if (puppetMaster == null) puppetMaster = (new GameObject("PuppetMaster", typeof(PuppetMaster))).GetComponent<PuppetMaster>();
        
    
        UpdateBehavioursInitial();

        PuppetMaster.caller.Listen("changeGameState", CheckIfActive);
        CheckIfActive();
        // The endGameplay reaction is wired only when poolPath was set before Awake.
        if (poolPath != null && poolPath != "")
        {
            PreparePool(poolPath);
        }
    }

    /// <summary>
    /// If UnPoolSpecial already marked this as started, Start returns and sends no OnInstantiate.
    /// </summary>
    void Start()
    {
        if (started) return;
        started = true;
        // Reaches every component on this GameObject that has an OnInstantiate method;
        // DontRequireReceiver makes a missing receiver harmless.
        SendMessage("OnInstantiate", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Undoes each step of OnDisable. enabledComponents is null on an enable that follows no
    /// suspend, so no enabled states are restored then.
    /// </summary>
    protected virtual void OnEnable()
    {
        pooled = false;
        UnSuspendTween();
        if (enabledComponents != null)
        {
            UnSuspendComponents();
        }
        UnSuspendWaitToDo();
        UnSuspendUpdate();
        UnSuspendControls();
    }

    /// <summary>
    /// Runs on every disable, including those made by CheckIfActive, so a game state change freezes
    /// the whole object, not only this script.
    /// </summary>
    protected virtual void OnDisable()  //it doesn't know wheneven a tween is killed. we have to "PAUSE"
    {
        SuspendTween();
        SuspendComponents();   //we don't have to use controlled pause with tweens :) magic
        SuspendWaitToDo();
        SuspendUpdate();
        SuspendControls();
    }

    /// <summary>
    /// Both endGameplay handlers are cancelled because PreparePool registers one or the other,
    /// depending on onEndGameplay.
    /// </summary>
    void OnDestroy()  //in case we are stopped via "DestroyMe();
    {
        CancelEverything();
        //we might unlucky listen to the last change of gamestate
        PuppetMaster.caller.CancelListen("endGameplay", Pool);
        PuppetMaster.caller.CancelListen("endGameplay", DestroyMe);
        PuppetMaster.caller.CancelListen("changeGameState", CheckIfActive);

    }

    /// <summary>
    /// GetComponentsInChildren skips inactive GameObjects, so components activated or added later
    /// appear only after UpdateBehaviours is called.
    /// </summary>
    void UpdateBehavioursInitial()  //in case we are stopped from "restart" method
    {
        behaviours = GetComponentsInChildren<Behaviour>();
        renderers = GetComponentsInChildren<Renderer>();
        colliders = GetComponentsInChildren<Collider>();
        rig = GetComponent<Rigidbody2D>();
        time = GetComponent<Timeline>();
        if(neverPause!=null && neverPause.Length > 0)
        {
            behaviours = Array.FindAll(behaviours, CheckIfCanPause);
        }
    }

    /// <summary>
    /// FindAll predicate: true keeps the behaviour, so only entries absent from neverPause remain
    /// pausable.
    /// </summary>
    bool CheckIfCanPause(Behaviour behaviour)
    {
        return (Array.IndexOf(neverPause, behaviour) == -1);
    }

    /// <summary>
    /// Records each behaviour's enabled state before disabling it. This component is recorded as
    /// enabled because its own flag is already false when OnDisable runs. An exception for one
    /// behaviour is swallowed so that the loop carries on.
    /// </summary>
    private void SuspendComponents()   //PainfulPause
    {
        if (enabledComponents == null) enabledComponents = new Dictionary<Behaviour, Boolean>();  //for the first case
        for (int i = behaviours.Length - 1; i >= 0; --i)
        {
            try
            {
                var behav = behaviours[i];
                enabledComponents[behav] = behav.enabled || (behav == this); //Is enabled or being disabled by this.OnDisable
                if (!(behav == this)) behav.enabled = false;
            }
            catch
            {
            }
        }

        if (rig)
        {
            vel = rig.velocity;
            drag = rig.drag;
            angDrag = rig.angularDrag;
            // A drag of 10000 stops the body almost at once even if physics still steps it; the
            // saved values are put back on resume.
            rig.drag = 10000;
            rig.angularDrag = 10000;
            rig.Sleep();
        }

    }
    /// <summary>
    /// A behaviour ends enabled if it was enabled at suspend time or has been enabled since; this
    /// never disables anything. A behaviour missing from the dictionary throws, lands in the catch,
    /// is enabled, and the cached arrays are rebuilt.
    /// </summary>
    private void UnSuspendComponents()
    {
        for (int i = behaviours.Length - 1; i >= 0; --i)
        {
            var behav = behaviours[i];
            try
            {
                behav.enabled = enabledComponents[behav] || behav.enabled;
            }
            catch
            {
                behav.enabled = true;
                UpdateBehavioursInitial();  //some componnent was not enabled in the "last" suspend process
            }
        }
        if (rig)
        {
            rig.angularDrag = angDrag;
            rig.drag = drag;
            // Velocity is written back after drag is restored, and vel is then zeroed so that no
            // stale value is reused.
            rig.velocity = vel;
            vel = Vector3.zero;
            rig.WakeUp();
        }
    }


    /// <summary>
    /// A tag keeps only one pending delay per tag: WaitToDo(f, 30, "hit") followed by WaitToDo(g,
    /// 10, "hit") leaves only g pending. A null action with a tag works as a cancel. Untagged
    /// delays never replace one another.
    /// </summary>
    public void WaitToDo(Action action, int time = 0, string tag = null, UpdatePhase phase = UpdatePhase.Fixed, int priority = 0)
    {

        if (tag != null) //guarantee only one pending per tag
        {
            Delay pending = GetWaitToDo(tag);
            if (pending != null) pending.Destroy();   //cancel
        }
        if (action == null) return;
        Delay delay = Delay.Get(this, time, action, tag, priority, phase);
        // A delay created while this component is disabled starts suspended and waits for OnEnable
        // to clear the flag.
        delay.suspended = !enabled;   //only decreases if not suspended
        myDelays.Add(delay);
    }

    /// <summary>
    /// Searches from the end, so when a tag occurs more than once the most recently added delay is
    /// returned.
    /// </summary>
    public Delay GetWaitToDo(String tag)
    {
        for (int i = myDelays.Count - 1; i >= 0; --i)
        {
            if (myDelays[i].tag == tag) return myDelays[i];
        }
        return null;
    }

    /// <summary>
    /// With no tag, every delay is destroyed with true and the list is cleared. With a tag, only
    /// the newest matching delay is destroyed.
    /// </summary>
    public void CancelWaitToDo(String tag = null)
    {
        //kills only delays that have this tag
        if (tag == null)
        {
            for (int i = myDelays.Count - 1; i >= 0; --i)
            {
                myDelays[i].Destroy(true);
            }
            myDelays.Clear();
        }
        else
        {
            Delay delay = GetWaitToDo(tag);
            if (delay != null) delay.Destroy();   //cancel
        }
    }

    /// <summary>
    /// Sets only the suspended flag, so a PauseWaitToDo pause survives the later UnSuspendWaitToDo
    /// on enable.
    /// </summary>
    void SuspendWaitToDo(string tag = null)
    {
        for (int i = myDelays.Count - 1; i >= 0; --i)
        {
            myDelays[i].suspended = true;
        }
    }

    /// <summary>
    /// A caller-level pause that is separate from suspension; with a tag it affects only the newest
    /// delay with that tag.
    /// </summary>
    public void PauseWaitToDo(string tag = null)
    {
        if (tag == null)
        {
            for (int i = myDelays.Count - 1; i >= 0; --i)
            {
                myDelays[i].paused = true;
            }
        }
        else
        {
            Delay delay = GetWaitToDo(tag);
            if (delay != null) delay.paused = true;
        }
    }
    void UnSuspendWaitToDo()
    {
        for (int i = myDelays.Count - 1; i >= 0; --i)
        {
            myDelays[i].suspended = false;
        }
    }

    public void UnPauseWaitToDo(string tag = null)
    {
        if (tag == null)
        {
            for (int i = myDelays.Count - 1; i >= 0; --i)
            {
                myDelays[i].paused = false;
            }
        }
        else
        {
            Delay delay = GetWaitToDo(tag);
            if (delay != null) delay.paused = false;
        }
    }


    /// <summary>
    /// Removes the previous update with the same tag before destroying it, so the list never holds
    /// a destroyed entry. A null action leaves the tag cancelled.
    /// </summary>
    public void SetUpdate(Action action, String tag = null, UpdatePhase phase = UpdatePhase.Update, int priority = 0)
    {
        PuppetAction previous = GetAndRemoveUpdate(tag);
        if (previous != null) previous.Destroy();
        if (action == null) return;
        PuppetAction update = PuppetAction.Get(action, priority, tag, phase);
        update.suspended = !enabled;
        myUpdates.Add(update);
    }

    /// <summary>
    /// numFrames is stored in the action's time field, and the limited action also receives this
    /// puppet.
    /// </summary>
    public void SetLimitedUpdate(Action action, String tag, int numFrames, UpdatePhase phase = UpdatePhase.Update, int priority = 0)
    {
        PuppetAction previous = GetAndRemoveUpdate(tag);
        if (previous != null) previous.Destroy();
        if (action == null) return;

        var update = PuppetLimitedAction.Get(this, action, priority, tag, phase);
        update.time = numFrames;
        update.suspended = !enabled;
        myUpdates.Add(update);

    }

    void SuspendUpdate()
    {
        for (int i = myUpdates.Count - 1; i >= 0; --i)
        {
            myUpdates[i].suspended = true;
        }
    }

    /// <summary>
    /// Newest-first lookup that leaves the list unchanged; it is used by the pause calls.
    /// </summary>
    PuppetAction GetUpdate (string tag)
    {
        for (int i = myUpdates.Count - 1; i >= 0; --i)
        {
            if (myUpdates[i].tag == tag)
            {
                return myUpdates[i];
            }
        }
        return null;
    }

    PuppetAction GetAndRemoveUpdate(string tag)
	{
        for (int i = myUpdates.Count - 1; i >= 0; --i)
        {
            if (myUpdates[i].tag == tag)
            {
                PuppetAction pa = myUpdates[i];
                myUpdates.RemoveAt(i);
                return pa;
            }
        }
        return null;
    }

    /// <summary>
    /// With no tag, every update is destroyed and the list cleared; otherwise only the newest one
    /// with that tag is removed and destroyed.
    /// </summary>
    public void CancelUpdate(string tag = null)
    {
        if (tag == null)
        {
            for (int i = myUpdates.Count - 1; i >= 0; --i)
            {
                myUpdates[i].Destroy();
            }
            myUpdates.Clear();
        }
		else 
        {
            var update = GetAndRemoveUpdate(tag);
            if (update != null) update.Destroy();
        }
    }

    public void PauseUpdate(string tag = null)
    {
        if (tag == null)
        {
            for (int i = myUpdates.Count - 1; i >= 0; --i)
            {
                myUpdates[i].paused = true;
            }
        }
        else
        {
            PuppetAction update = GetUpdate(tag);
            if (update != null) update.paused = true;
        }
    }
    void UnSuspendUpdate()
    {
        for (int i = myUpdates.Count - 1; i >= 0; --i)
        {
            myUpdates[i].suspended = false;
        }
    }

    public void UnPauseUpdate(string tag = null)
    {
        if (tag == null)
        {
            for (int i = myUpdates.Count - 1; i >= 0; --i)
            {
                myUpdates[i].paused = false;
            }
        }
        else
        {
            PuppetAction update = GetUpdate(tag);
            if (update != null) update.paused = false;
        }
    }

    /// <summary>
    /// Subscribes through PuppetMaster.gameCaller and keeps the returned Signal, so CancelListen or
    /// CancelEverything can detach it later.
    /// </summary>
    public void Listen<T>(String toListen, Action<T> action)
    {
        if (listens == null) listens = new List<ListenObject>();
        ListenObject lis = ListenObject.Get(PuppetMaster.gameCaller.Listen(toListen, action), toListen);
        listens.Add(lis);
    }
    public void Listen(String toListen, Action action) 
	{
        if (listens == null) listens = new List<ListenObject>();
        ListenObject lis = ListenObject.Get(PuppetMaster.gameCaller.Listen(toListen, action), toListen);
        listens.Add(lis);
    }
    /// <summary>
    /// Matches on the event name and on the delegate held in signal.act, and removes only the first
    /// match.
    /// </summary>
    public void CancelListen(String toListen, Action action)
    {
        if (listens == null) return;
        ListenObject lis = listens.Find(x => x.listen == toListen && x.signal.act == action);
        if (lis == null) return;
        lis.Delete();
        listens.Remove(lis);
    }
    public void CancelListen<T>(String toListen, Action<T> action)
    {
        if (listens == null) return;
        ListenObject lis = listens.Find(x => x.listen == toListen && x.signal.act == action);
        if (lis == null) return;
        lis.Delete();
        listens.Remove(lis);
    }
    /// <summary>
    /// Detaches every listen; CancelEverything calls this when the object is pooled or destroyed.
    /// </summary>
    public void CancelListen()
    {
        if (listens == null) return;
        for (int i = listens.Count - 1; i >= 0; --i)
        {
            listens[i].Delete();
        }
        listens.Clear();
    }
    /// <summary>
    /// The group's master is the tween with the largest Duration(true) plus Delay(), scanning from
    /// the last. Example: a 1s tween with a 0.5s delay (1.5) and a 2s tween with no delay (2) make
    /// the second the master. Each tween takes the Timeline's timeScale when a Timeline is present.
    /// </summary>
    public void Tween(String tag, params Tween[] tweens)
	{
        if (this.tweens == null) this.tweens = new Dictionary<string, TweenPausedCouple>();
        if (this.tweens.ContainsKey(tag))
        {
            CancelTween(tag);
        }
        //find longest one :D yep
        int j = tweens.Length;
        Tween longest = null;
        while(j-- > 0)
        {
            if (longest!=null)
            {
                longest.SetAutoKill(false);
                if (longest.Duration(true) + longest.Delay() < tweens[j].Duration(true) + tweens[j].Delay())
                    longest = tweens[j];
            }
            else longest = tweens[j];
            if(time) tweens[j].timeScale = time.timeScale;
        }

        // When the master is killed, the whole group is removed and killed under its tag.
        longest.OnKill(()=> { CancelTween(tag); });

        // A group created while this component is disabled starts suspended.
        TweenPausedCouple couple = TweenPausedCouple.Get(tweens, longest, !enabled);
        this.tweens.Add(tag, couple);
    }

    /// <summary>
    /// TweenPausedCouple.Kill clears the master's OnKill callback before killing, so it does not
    /// re-enter CancelTween, and the all-tags loop can kill groups while enumerating the
    /// dictionary.
    /// </summary>
    public void CancelTween(string tag = null)
    {
        if (tweens == null) return;
        if (tag == null)
        {
            foreach (var tw in tweens.Values)
            {
                tw.Kill();
            }
            tweens.Clear();
        }
        else
        {
            TweenPausedCouple tp;
            if (tweens.TryGetValue(tag, out tp))
            {
                tweens.Remove(tag);
                tp.Kill();
            }
        }
    }

    /// <summary>
    /// Keeps each tween's direction: with scale 2, a tween at -1 becomes -2 and one at 0.5 becomes
    /// 2. A timeScale of 0 counts as forward.
    /// </summary>
    public void changeTweenTimeScale(float scale)
    {
        if (tweens == null) return;
        foreach(var tp in tweens.Values)
        {
            int j = tp.tween.Length;
            while(j-- > 0)
            {
                if (tp.tween[j].timeScale >= 0) tp.tween[j].timeScale = scale;
                else tp.tween[j].timeScale = -scale;
            }
        }
    }

    /// <summary>
    /// Sets the caller-level pause flag; a group paused this way stays paused through enable and
    /// disable.
    /// </summary>
    public void PauseTween(string tag = null)
    {
        if (tweens == null) return;
        if (tag == null)
        {
            foreach (var tw in tweens.Values)
            {
                tw.paused = true;
            }
        }
        else
        {
            TweenPausedCouple tp;
            if (tweens.TryGetValue(tag, out tp))
            {
                tp.paused = true;
            }
        }
    }

    public void UnPauseTween(string tag = null)
    {
        if (tweens == null) return;
        if (tag == null)
        {
            foreach (var tw in tweens.Values)
            {
                tw.paused = false;
            }
        }
        else
        {
            TweenPausedCouple tp;
            if (tweens.TryGetValue(tag, out tp))
            {
                tp.paused = false;
            }
        }
    }

    /// <summary>
    /// Sets the suspended flag of every group, leaving paused alone, so the two states stay
    /// independent.
    /// </summary>
    void SuspendTween(string tag = null)
    {
        if (tweens == null) return;
        foreach (var p in tweens.Values)
        {
            p.suspended = true;
        }
    }
    void UnSuspendTween(string tag = null)
    {
        if (tweens == null) return;
        foreach (var p in tweens.Values)
        {
            p.suspended = false;
        }
    }

    /// <summary>
    /// Stores a register closure and an unregister closure per tag, both for this puppet's
    /// myPlayer. The binding is made now only if this component is enabled; otherwise the next
    /// OnEnable makes it. A null action stores no unregister closure.
    /// </summary>
    public void RegisterControl(InputPhase phase, ControllerButton input, Action action, string tag, int firstRepeatCooldown = 30, int repeatCooldown = 15)
    {
        hasControl = true;
        //removes existing action
        UnRegisterControl(tag);
        controlCollectionIn[tag] = ()=> 
                    { Inputs.RegisterControl(phase, input, myPlayer, action, firstRepeatCooldown, repeatCooldown); };

        if (action != null)   //can call unregister after puppet destroy
        {
            if (enabled) controlCollectionIn[tag].Invoke(); 
            controlCollectionOut[tag] = ()=> { Inputs.UnRegisterControl(phase, input, myPlayer, action); };
        }
    }
    public void RegisterControl(InputPhase phase, KeyCode input, Action action, string tag, int firstRepeatCooldown = 30, int repeatCooldown = 15)
    {
        hasControl = true;
        //removes existing action
        UnRegisterControl(tag);
        controlCollectionIn[tag] = () =>
                        { Inputs.RegisterControl(phase, input, action, firstRepeatCooldown, repeatCooldown); };

        if (action != null)   //can call unregister after puppet destroy
        {
            if (enabled) controlCollectionIn[tag].Invoke();
            controlCollectionOut[tag] = () => { Inputs.UnRegisterControl(phase, input, action); };
        }
    }

    /// <summary>
    /// Runs the stored unregister and forgets both closures; a tag with no unregister closure is
    /// ignored.
    /// </summary>
    public void UnRegisterControl(string tag)
    {
        Action action;
        if (controlCollectionOut.TryGetValue(tag, out action))
        {
            controlCollectionOut[tag].Invoke();
            controlCollectionOut.Remove(tag);
            controlCollectionIn.Remove(tag);
        }
    }

    /// <summary>
    /// Unbinds every input but keeps the closures, so UnSuspendControls can bind them again.
    /// </summary>
    void SuspendControls()
    {
        if (!hasControl) return;
        foreach (var act in controlCollectionOut.Values)
        {
            act.Invoke();
        }
    }

    void UnSuspendControls()
    {
        if (!hasControl) return;
        foreach (var act in controlCollectionIn.Values)
        {
            act.Invoke();
        }
    }

    /// <summary>
    /// Keyed by tag: the Out closures unbind inputs and the In closures bind them.
    /// </summary>
    private Dictionary<string, Action> controlCollectionOut = new Dictionary<string, Action>();
    private Dictionary<string, Action> controlCollectionIn = new Dictionary<string, Action>();

    //static methods. Not attached to monobehaviour

    static Transform _poolGameObject;

    /// <summary>
    /// Parent of live pool-managed objects, created when first read; DontDestroyOnLoad keeps it
    /// across scene loads, and Unity's null check recreates it if it is destroyed.
    /// </summary>
    public static Transform gameIstantiated
    {
        get
        {
            if (_poolGameObject == null)
            {
                _poolGameObject = new GameObject().transform;
                (_poolGameObject).name = "GameIstantiated";
                DontDestroyOnLoad(_poolGameObject.gameObject);
            }
            return _poolGameObject;
        }
    }
    static Transform _poolGameObjectInactive;
    /// <summary>
    /// Parent of pooled objects, built the same way as gameIstantiated.
    /// </summary>
    public static Transform pooledGOs
    {
        get
        {
            if (_poolGameObjectInactive == null)
            {
                _poolGameObjectInactive = new GameObject().transform;
                (_poolGameObjectInactive).name = "Pool";
                DontDestroyOnLoad(_poolGameObjectInactive.gameObject);
            }
            return _poolGameObjectInactive;
        }
    }

    /// <summary>
    /// Makes sure a stack exists under the given path, then pools a fresh instance; Pool pushes it
    /// onto the stack chosen from the puppet's own poolPath.
    /// </summary>
    public static void preload(string poolPath) // from Resources
    {
        Puppet puppet = (GameObject.Instantiate(Resources.Load(poolPath)) as GameObject).GetComponent<Puppet>();
        if (!cache.ContainsKey(poolPath))
        {
            cache[poolPath] = new Stack<GameObject>();
        }
        puppet.Pool();
    }


    public static void preload(GameObject original) // from Resources
    {
        Puppet puppet = (GameObject.Instantiate(original)).GetComponent<Puppet>();
        if (!cache.ContainsKey(original.name))
        {
            cache[original.name] = new Stack<GameObject>();
        }
        puppet.Pool();
    }

    /// <summary>
    /// Does nothing when the key already exists, unless forcePreload is set. Example:
    /// preload(prefab, 5) twice gives 5 copies, but with forcePreload the second call adds 5 more.
    /// </summary>
    public static void preload(GameObject original, int number, Boolean forcePreload = false) // from Resources
    {
        if (cache.ContainsKey(original.name))
        {
            if (!forcePreload) return;
        }
        while (number-- > 0)
        {
            preload(original);
        }
    }

    public static void preload(string name, int number, Boolean forcePreload = false) // from Resources
    {
        if (cache.ContainsKey(name))
        {
            if (!forcePreload) return;
        }
        while (number-- > 0)
        {
            preload(name);
        }
    }

    /// <summary>
    /// Without items, pops from the cached stack for poolPath and creates an empty stack for an
    /// unknown key. With items, pops from that stack. A failed load is logged and null is returned.
    /// </summary>
    public static GameObject instantiate(string poolPath, Vector3 pos, Stack<GameObject> items = null)
    {
        GameObject g = null;
        if (items == null)
        {
            if (cache.TryGetValue(poolPath, out items))
            {
                if (items.Count > 0) g = items.Pop();
            }
            else
            {
                cache[poolPath] = new Stack<GameObject>();
            }
        }
        else if (items.Count > 0) g = items.Pop();

        // Unity's bool check also treats a destroyed object popped from the stack as missing, so a
        // fresh copy is loaded instead.
        if (!g)
        {
            //load from prefab file
            try
            {
                g = (GameObject.Instantiate(Resources.Load(poolPath)) as GameObject);
                g.transform.position = pos;
                g.transform.parent = gameIstantiated;    //we need this setting bevor calling Awake. To leave pool	
            }
            catch
            {
                Debug.LogError("Cannot find asset " + (poolPath));
            }
        }
        else
        {
            g.transform.position = pos;
            g.GetComponent<Puppet>().Unpool();
        }

        return g;
    }
    /// <summary>
    /// The default position is far off-screen, matching where Pool parks objects.
    /// </summary>
    public static GameObject instantiate(string name, Stack<GameObject> items = null)
    {
        return instantiate(name, new Vector3(-100000, -100000, -100000), items);
    }

    /// <summary>
    /// Same flow as the path overload, but keyed by the prefab's name and cloning the prefab
    /// instead of loading from Resources.
    /// </summary>
    public static GameObject instantiate(GameObject original, Vector3 pos, Stack<GameObject> items = null)
    {
        GameObject g = null;
        string name = original.name;
        if (items == null)
        {
            if (cache.TryGetValue(name, out items))
            {
                if (items.Count > 0) g = items.Pop();
            }
            else
            {
                cache[name] = new Stack<GameObject>();
            }
        }
        else if (items.Count > 0) g = items.Pop();

        if (!g)
        {
            if (g == null)
            {
                //load from prefab file
                g = GameObject.Instantiate(original);
            }
            g.transform.position = pos;
            g.transform.parent = gameIstantiated;    //we need this setting bevor calling Awake. To leave pool	
        }
        else
        {
            g.transform.position = pos;
            g.GetComponent<Puppet>().Unpool();
        }

        return g;
    }
    public static GameObject instantiate(GameObject original)
    {
        return instantiate(original, new Vector3(-100000, -100000, -100000), null);
    }

    /// <summary>
    /// The early return stops an object from being pushed onto its stack twice. Without a poolPath,
    /// the GameObject name becomes the key and onEndGameplay is set to Destroy.
    /// </summary>
    public void Pool()
    {
        if (pooled)
        { //we already illegaly tried that once. Quit
            return;
        }

        //simple destroy if pool path was not specified
        if (string.IsNullOrEmpty(poolPath))
        {
            poolPath = name;
            onEndGameplay = ChangeSceneReaction.Destroy;
        }

        transform.parent = pooledGOs;
        // OnPool reaches this object's components before the timers and tweens are torn down.
        SendMessage("OnPool", SendMessageOptions.DontRequireReceiver);

        gameObject.transform.position = new Vector3(-100000, -100000, -100000);

        // The saved enabled states are dropped; the disable below saves them again as the pool
        // finds them, and the enable out of the pool restores them (the body's drag and velocity
        // with them) before Unpool enables everything directly.
        enabledComponents = null;

        // Listens, tweens, updates and delays are dropped; input bindings are only unbound, so
        // they come back on the next enable.
        CancelEverything();  // ofcource destroy all timers and etc...

        //we set everything to disabled in childs but leave it active in itself, to allow OnDestroy() methfod. 

        enabled = false; //ieally we would disable all components, but this will be handled by unity, because transform is already specified

        int v = colliders.Length;
        while (v-- > 0)
        {
            colliders[v].enabled = false;
        }
        v = renderers.Length;
        while (v-- > 0)
        {
            renderers[v].enabled = false;
        }
        v = behaviours.Length;
        while (v-- > 0)
        {
            behaviours[v].enabled = false;
        }

        // The stack is looked up once; a later change to poolPath does not move this object to
        // another stack.
        if (myStack == null)    //how to know the path
        {
            if (!cache.TryGetValue(poolPath, out myStack))
            {
                cache[poolPath] = new Stack<GameObject>();
            }
            myStack = cache[poolPath];
        }
        myStack.Push(gameObject);


        pooled = true;
    }

    /// <summary>
    /// Same lookup as Pool, so callers can reach this object's stack before it has ever been
    /// pooled.
    /// </summary>
    public Stack<GameObject> GetStack()
    {
        if (myStack == null)
        {
            if (!cache.TryGetValue(poolPath, out myStack))
            {
                myStack = cache[poolPath] = new Stack<GameObject>();
            }
        }
        return myStack;
    }

    /// <summary>
    /// Returns the stack for a key, creating it when missing; passing it as instantiate's items
    /// skips the dictionary lookup.
    /// </summary>
    public static Stack<GameObject> GetStack(string poolPath)
    {
        Stack<GameObject> myStack;
        if (!cache.TryGetValue(poolPath, out myStack))
        {
            myStack = cache[poolPath] = new Stack<GameObject>();
        }
        return myStack;
    }

    /// <summary>
    /// Only Destroy and Pool register an endGameplay handler; any other reaction leaves the object
    /// alone at the end of gameplay.
    /// </summary>
    void PreparePool(string poolPath)
    {
        this.poolPath = poolPath;
        switch (onEndGameplay)
        {
            case ChangeSceneReaction.Destroy:
                PuppetMaster.caller.Listen("endGameplay", DestroyMe);
                break;
            case ChangeSceneReaction.Pool:
                PuppetMaster.caller.Listen("endGameplay", Pool);
                break;
        }

    }

    void DestroyMe()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// An object that never ran Start is suspended and marked started, so Start sends no
    /// OnInstantiate. A pooled object is then unpooled; otherwise only its enabled state is
    /// recomputed.
    /// </summary>
    public void UnPoolSpecial()   //called to unpool
    {
        if (!started)
        {   //was instantiated via prefab dropping in the scene while being in pooled mode. We avoid it doing something then...
            SuspendComponents();
            started = true;
        }
        if (pooled) Unpool();
        else CheckIfActive();
    }

    /// <summary>
    /// Clears paused and pooled before CheckIfActive, which may enable this component and trigger
    /// the OnEnable restore. Colliders, renderers and the other behaviours are enabled whatever the
    /// game state is. Example: with activeState Play during Menu, this stays disabled while its
    /// children come back on.
    /// </summary>
    void Unpool()
    {
        transform.parent = gameIstantiated;

        paused = pooled = false;

        CheckIfActive();

        //if started being instatiated (start is called) we enable again


        int v = colliders.Length;
        while (v-- > 0)
        {
            colliders[v].enabled = true;
        }
        v = renderers.Length;
        while (v-- > 0)
        {
            renderers[v].enabled = true;
        }
        v = behaviours.Length;
        while (v-- > 0)
        {
            if (behaviours[v] != this) behaviours[v].enabled = true;
        }

        //now OnInstantiater is called properly if he started
        if (started) SendMessage("OnInstantiate", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Nested puppets are detached first, so GetComponentsInChildren on this one excludes their
    /// subtrees; only this instance's arrays are rebuilt before the parents are restored.
    /// </summary>
    public void UpdateBehaviours()
    {
        Puppet[] puppets = GetComponentsInChildren<Puppet>();
        if (puppets.Length > 1)
        {
            //fists we save and remove parents of all puppet because it might ve composite
            Dictionary<Puppet, Transform> parents = new Dictionary<Puppet, Transform>();
            Puppet pup;
            for (int i = puppets.Length - 1; i >= 0; i--)
            {
                pup = puppets[i];
                parents[pup] = pup.transform.parent;
                pup.transform.parent = null;
            }
            //then every puppet who was separated... try to obtain its own behaviours properly again
            UpdateBehavioursInitial();
            for (int i = puppets.Length - 1; i >= 0; i--)
            {
                pup = puppets[i];
                pup.transform.parent = parents[pup];
            }
        }
        else
        {
            UpdateBehavioursInitial();
        }
    }

    /// <summary>
    /// The paused flag overrides every game state in CheckIfActive until Resume clears it.
    /// </summary>
    public void Pause()
    {
        //Pause all (extenral)
        paused = true;
        CheckIfActive();
    }
    public void Resume()
    {
        paused = false;
        CheckIfActive();
    }

    /// <summary>
    /// Removes the entry from the list without destroying the delay.
    /// </summary>
    internal void RemoveDelay(Delay delay)
    {
        myDelays.Remove(delay);
    }

    /// <summary>
    /// Checks in order: paused or pooled disables, None enables, a single state must match, and
    /// Multi needs any match. Example: Multi with activeStates {Play, Pause} while the state is
    /// Pause enables. Unity calls OnEnable/OnDisable only when the value actually changes.
    /// </summary>
    public void CheckIfActive()
    {
        GameState gs = PuppetMaster.gameState;

        if (paused || pooled)
        {
            enabled = false;
            return;
        }
        if (activeState == GameState.None)
        {
            enabled = true;
            return;
        }
        if (activeState != GameState.Multi)
        {
            enabled = gs == activeState;
            return;
        }
        int j = activeStates.Length;
        while (j-- > 0)
        {
            if (activeStates[j] == gs)
            {
                enabled = true;
                return;
            }
        }
        enabled = false;
    }

    /// <summary>
    /// Controls are only suspended, not unregistered, so their closures survive.
    /// </summary>
    public void CancelEverything()
    {
        CancelListen();
        CancelTween();
        CancelUpdate();
        CancelWaitToDo();
        SuspendControls();
    }



}

/// <summary>
/// Pooled record linking an event name to the Signal returned by the subscription.
/// </summary>
internal class ListenObject
{
    public string listen;
    public Puppet pup;
    Caller gameCaller;
    public Signal signal;

    static Stack<ListenObject> cache = new Stack<ListenObject>();
    /// <summary>
    /// Reuses a deleted record when one is available, overwriting its signal and event name.
    /// </summary>
    public static ListenObject Get (Signal signal, string toListen)
    {
        ListenObject ncac = null;
        if (cache.Count > 0)
        {
            ncac = cache.Pop();
        }
        else
        {
            ncac = new ListenObject();
        }
        ncac.signal = signal;
        ncac.listen = toListen;
        return ncac;
    }

    /// <summary>
    /// Clearing signal.act detaches the handler and also stops CancelListen from matching this
    /// record again.
    /// </summary>
    internal void Delete()
    {
        signal.act = null;
        cache.Push(this);
    }
}

/// <summary>
/// Pairs a tween group with two independent stop flags; the tweens play only while both are false.
/// </summary>
internal class TweenPausedCouple
{
    public Tween[] tween;
    private Boolean _paused;
    private Boolean _suspended;
    public Tween master;

    /// <summary>
    /// Example: while suspended is true, setting paused to false does not call Play; the tweens
    /// start only once suspended is also cleared.
    /// </summary>
    public Boolean paused
    {
        get { return _paused; }
        set
        {
            if (value != _paused)
            {
                if (value) Pause();
                else if (!_suspended) Play();
                _paused = value;
            }
        }
    }

    public Boolean suspended
    {
        get { return _suspended; }
        set
        {
            if (value != _suspended)
            {
                if (value) Pause();
                else if (!_paused) Play();
                _suspended = value;
            }
        }
    }

    static Stack<TweenPausedCouple> cache = new Stack<TweenPausedCouple>();
    /// <summary>
    /// The initial paused flag copies whether the master is playing, so a group built from paused
    /// tweens stays paused until it is unpaused.
    /// </summary>
    public static TweenPausedCouple Get(Tween[] tween, Tween master, Boolean suspended)
    {
        TweenPausedCouple newc = null;
        if (cache.Count > 0) //check if any was destroyed
        {
            newc = cache.Pop();
        }
        else
        {   //we need a new one
            newc = new TweenPausedCouple();
        }
        newc.tween = tween;
        newc._paused = !master.IsPlaying();//plays

        newc._suspended = suspended;
        if (newc._paused || newc._suspended) newc.Pause();
		else newc.Play();
        newc.master = master;
        return newc;
    }

    /// <summary>
    /// Pauses the group, clears the master's OnKill so Puppet.CancelTween is not called back, and
    /// then kills each tween without completing it.
    /// </summary>
    internal void Kill()
    {
        suspended = true;
        paused = true;
        master.OnKill(null);   //no need of callback anymore
        int v = tween.Length;
        while (v-- > 0)
        {
            if (tween[v] != null) tween[v].Kill(false);   //means its comlpetely dead.
        }
    }

    /// <summary>
    /// Null slots are skipped in both Pause and Play.
    /// </summary>
    private void Pause()
    {
        int v = tween.Length;
        while (v-- > 0)
        {
            if (tween[v] != null) tween[v].Pause();
        }
    }

    private void Play()
    {
        int v = tween.Length;
        while (v-- > 0)
        {
            if (tween[v] != null) tween[v].Play();
        }
    }
}
