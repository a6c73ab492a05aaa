/*
 * Runs per-frame callbacks in three ordered phases, Update, FixedUpdate and LateUpdate, through
 * one persistent PuppetMaster component. Static callers get a Puppet per GameState or per name,
 * which schedules delays, updates and tweens. Tasks are pooled PuppetAction objects. A task joins
 * its phase list when it is neither paused, suspended nor destroyed, runs from the end of that
 * list on each pass, and is dropped once it can no longer run; if destroyed, it goes back to its
 * type's cache. Tasks that become runnable during their own phase's pass wait in a side list and
 * are merged after the pass.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Awake must run before any static method creates a puppet, because new puppet objects are
/// parented under instance. Each phase list is kept in ascending order and walked from the back, so
/// within a pass higher order values run first.
/// </summary>
public class PuppetMaster : MonoBehaviour
{
    /// <summary>
    /// Shared counter that gives each newly constructed PuppetAction or PuppetLimitedAction its own
    /// index; recycled tasks keep the index they already have.
    /// </summary>
    public static int index = 0;
    internal static PuppetMaster instance;

    /// <summary>
    /// Runnable tasks per phase, each list sorted by ascending order through GetTaskIndex.
    /// </summary>
    private List<PuppetAction> tasks = new List<PuppetAction>();
    private List<PuppetAction> tasksFix = new List<PuppetAction>();
    private List<PuppetAction> tasksLate = new List<PuppetAction>();
    /// <summary>
    /// Holds tasks that become runnable during the pass of their own phase, so the list being
    /// walked is not changed under the loop. It only ever holds tasks of the current phase, and
    /// AddTasks merges them when the pass ends.
    /// </summary>
    private List<PuppetAction> addedTasks = new List<PuppetAction>();
    private List<PuppetAction> addedAddedTasks = new List<PuppetAction>();

    /// <summary>
    /// Puppets are created lazily, keyed by state and by name. A destroyed puppet keeps its entry,
    /// but the entry compares equal to null under Unity's object equality, which makes the getters
    /// create a new one.
    /// </summary>
    private static Dictionary<GameState, Puppet> staticPuppets = new Dictionary<GameState, Puppet>();
    private static Dictionary<string, Puppet> staticPuppetsString = new Dictionary<string, Puppet>();

    /// <summary>
    /// Puppets whose GameObjects CycleGameplay destroys; SetPersistCycles and SetStaticPuppet add
    /// or remove entries.
    /// </summary>
    static List<Puppet> deleteThese = new List<Puppet>();
    static Caller _caller = new Caller();
    static Caller _gameCaller = new Caller();
    static GameState _gameState = GameState.Play;
    public static Caller caller
    {
        get { return _caller; }
    }

    public static Caller gameCaller
    {
        get { return _gameCaller; }
    }

    /// <summary>
    /// Task being executed in the current pass, shared by all three phases and set back to null
    /// when a pass completes.
    /// </summary>
    private PuppetAction lastAction;
    
    /// <summary>
    /// Tells AddTask which list is being walked; it is None outside the three passes.
    /// </summary>
    private UpdatePhase updatePhase = UpdatePhase.None;
    
    private int updateI = 0;
    private int fixedI = 0;
    private int lateI = 0;
    
    public static void CancelWaitToDo(string tag, GameState activeState = GameState.Generic)
    {
        GetStaticPuppet(activeState).CancelWaitToDo(tag);
    }

    public static void WaitToDo(Action action, int time = 0, string tag = null, GameState activeState = GameState.Generic,
        int priority = 0, UpdatePhase phase = UpdatePhase.Update)
    {
        GetStaticPuppet(activeState).WaitToDo(action, time, tag, phase, priority);
    }

    public static void SetUpdate(Action action, string tag, GameState activeState = GameState.Generic,
        int priority = 0, UpdatePhase phase = UpdatePhase.Update)
    {
        GetStaticPuppet(activeState).SetUpdate(action, tag, phase, priority);
    }

    /// <summary>
    /// Returns the same tween it was given, so the call can be chained.
    /// </summary>
    public static Tweener Tween(string tag, Tweener tween, GameState activeState = GameState.Generic)
    {
        GetStaticPuppet(activeState).Tween(tag, tween);
        return tween;
    }

    public static void TweenGroup(string tag, GameState activeState = GameState.Generic, params Tweener[] tweens)
    {
        GetStaticPuppet(activeState).Tween(tag, tweens);
    }

    public static void CancelTween(string tag, GameState activeState = GameState.Generic)
    {
        GetStaticPuppet(activeState).CancelTween(tag);
    }

    public static void PauseTween(string tag, GameState activeState = GameState.Generic)
    {
        GetStaticPuppet(activeState).PauseTween(tag);
    }

    public static void UnPauseTween(string tag, GameState activeState = GameState.Generic)
    {
        GetStaticPuppet(activeState).UnPauseTween(tag);
    }

    /// <summary>
    /// Creates the puppet on first use for a state, so Clear and CycleGameplay may create an empty
    /// puppet just to cancel it.
    /// </summary>
    public static Puppet GetStaticPuppet(GameState activeState = GameState.Generic)
    {
        Puppet puppet;
        if ((staticPuppets.TryGetValue(activeState, out puppet) == false || puppet == null))
        {
            GameObject go = new GameObject(activeState + " static puppet");
            staticPuppets[activeState] = puppet = go.AddComponent<Puppet>();
            go.transform.parent = PuppetMaster.instance.transform;
            puppet.activeState = activeState;
            puppet.CheckIfActive();
        }

        return puppet;
    }

    /// <summary>
    /// Only affects a puppet that already exists. True removes it from deleteThese, and false adds
    /// it once.
    /// </summary>
    public static void SetPersistCycles(GameState activeState, bool persistCycles)
    {
        Puppet puppet;
        if (staticPuppets.TryGetValue(activeState, out puppet) && puppet != null)
        {
            if (!persistCycles)
            {
                if (!deleteThese.Contains(puppet))
                {
                    deleteThese.Add(puppet);
                }
            }
            else if (deleteThese.Contains(puppet))
            {
                deleteThese.Remove(puppet);
            }
        }
    }

    /// <summary>
    /// Only finds puppets registered through SetStaticPuppet; an unknown name throws
    /// KeyNotFoundException from the dictionary indexer.
    /// </summary>
    public static Puppet GetStaticPuppet(string name)
    {
        return staticPuppetsString[name];
    }

    /// <summary>
    /// States are needed only when the puppet has to be created; the new puppet is marked Multi and
    /// keeps the given states array. The persist flag is applied on every call, so a later call can
    /// change whether an existing puppet survives CycleGameplay.
    /// </summary>
    public static Puppet SetStaticPuppet(string name, bool persistCycles, params GameState[] states)
    {
        Puppet puppet = null;
        if (staticPuppetsString.TryGetValue(name, out puppet) == false ||
            puppet == null)
        {
            if (states.Length == 0)
            {
                Debug.LogError("No state set");
                return null;
            }

            GameObject go = new GameObject(name + " static puppet");
            go.transform.parent = PuppetMaster.instance.transform;
            staticPuppetsString[name] = puppet = go.AddComponent<Puppet>();
            if (states.Length != 0)
            {
                puppet.activeState = GameState.Multi;
                puppet.activeStates = states;
            }
            else
            {
                puppet.activeState = states[0];
            }

            puppet.CheckIfActive();
        }

        if (!persistCycles)
        {
            if (!deleteThese.Contains(puppet))
            {
                deleteThese.Add(puppet);
            }
        }
        else if (deleteThese.Contains(puppet))
        {
            deleteThese.Remove(puppet);
        }

        return puppet;
    }

    public static GameState gameState
    {
        get { return _gameState; }
        set
        {
            // Listeners to changeGameState only hear about real changes; assigning the current
            // value does nothing.
            if (_gameState != value)
            {
                _gameState = value;
                caller.Call("changeGameState");
            }
        }
    }

    void Awake()
    {
        instance = this;
        // Static puppets are children of this object, so they also survive scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        // The phase is set before the pass so that AddTask routes tasks of this phase into
        // addedTasks instead of the list being walked.
        updatePhase = UpdatePhase.Update;
        updateComplete(tasks, ref lastAction);
    }

    void FixedUpdate()
    {
        updatePhase = UpdatePhase.Fixed;
        updateComplete(tasksFix, ref lastAction);
    }

    void LateUpdate()
    {
        updatePhase = UpdatePhase.Late;
        updateComplete(tasksLate, ref lastAction);
    }

    /// <summary>
    /// Tasks merged by AddTasks first run in the next pass of this phase, not in the pass that
    /// queued them.
    /// </summary>
    private void updateComplete(List<PuppetAction> updates, ref PuppetAction lastAction)
    {
        update(updates, ref lastAction);
        AddTasks(addedTasks);
        updatePhase = UpdatePhase.None;
    }

    private void update(List<PuppetAction> updates, ref PuppetAction lastAction)
    {
        // A non-null value means the previous pass stopped early because Exec threw, so the reset
        // at the end was skipped. DefinitelyDestroy marks that task so its list's next pass
        // removes it and Destroy2 does not cache it.
        if (lastAction != null)
        {
            lastAction.DefinitelyDestroy();
        }

        // Walking backwards lets RemoveAt drop the current entry without shifting the entries
        // still to visit. canExec is read after Exec because the action may pause, suspend or
        // destroy its own task.
        int i = updates.Count;
        while (i-- > 0)
        {
            lastAction = updates[i];
            lastAction.Exec();
            if (lastAction.canExec == false)
            {
                if (lastAction.destroyed)
                {
                    lastAction.Destroy2();
                }

                updates.RemoveAt(i);
                lastAction.inList = false;
            }
        }

        lastAction = null;
    }

    /// <summary>
    /// Returns without queuing when canExec is already set. The paused and suspended setters call
    /// this before setting canExec and only when inList is false, so a task sits in at most one
    /// list.
    /// </summary>
    internal void AddTask(PuppetAction task)
    {
        List<PuppetAction> tasksToAddTo = null;
        if (task.canExec)
        {
            return;
        }

        // A task of the phase being walked goes to addedTasks. A task of any other phase goes
        // straight into its list, because that list is not being iterated.
        if (task.phase != updatePhase)
        {
            switch(task.phase)
            {
                case UpdatePhase.Update:
                    tasksToAddTo = tasks;
                    break;
                case UpdatePhase.Fixed:
                    tasksToAddTo = tasksFix;
                    break;
                case UpdatePhase.Late:
                    tasksToAddTo = tasksLate;
                    break;
            }
        }
        else
        {
            tasksToAddTo = addedTasks;
        }

        task.inList = true;
        int index = GetTaskIndex(tasksToAddTo, task);
        tasksToAddTo.Insert(index, task);
    }

    /// <summary>
    /// Finds an insertion index in a list sorted by ascending order, scanning from startingInt in
    /// steps that shrink tenfold: 100, 10, 1 for 1000 entries, or 2 then 1 for 25. Inserting order
    /// 4 into orders 1, 3, 5 with step 1: the scan passes 1 and 3, stops at 5, backs up to index 1,
    /// and the final increment gives 2. If an entry with the same order is hit, its index is
    /// returned, so the new task goes in front of it and runs after it in the backward walk.
    /// </summary>
    private int GetTaskIndex(List<PuppetAction> tasks, PuppetAction task, int startingInt = -1)
    {
        int order = task.order;
        int count = tasks.Count;

        int batch = Mathf.Max(10, count);
        int index = startingInt;

        while (batch > 1)
        {
            batch /= 10;

            if (batch < 1)
            {
                batch = 1;
            }

            while (index < count - batch)
            {
                index += batch;
                if (tasks[index].order >= order)
                {
                    if (tasks[index].order == order)
                    {
                        return index;
                    }

                    index -= batch;
                    break;
                }
            }
        }

        // If no entry has an equal or higher order, the scan ends on the last entry and the
        // increment makes this an append. If a higher entry was found, index now sits just before
        // it.
        if (++index > count)
        {
            index = count;
        }

        return index;
    }

    /// <summary>
    /// Merges queued tasks into the list of the phase being completed, so it must run before
    /// updatePhase is reset. Queued is itself sorted by ascending order, so each search starts from
    /// the previous insertion index instead of the front.
    /// </summary>
    private void AddTasks(List<PuppetAction> queued)
    {
        List<PuppetAction> tasksToInsert = null;
        switch (updatePhase)
        {
            case UpdatePhase.Update:
                tasksToInsert = tasks;
                break;
            case UpdatePhase.Fixed:
                tasksToInsert = tasksFix;
                break;
            case UpdatePhase.Late:
                tasksToInsert = tasksLate;
                break;
        }

        int i = -1;
        int lastIndex = -1;
        int taskCount = queued.Count;
        while (++i < taskCount)
        {
            PuppetAction task = queued[i];
            if (task.canExec)
            {
                lastIndex = GetTaskIndex(tasksToInsert, task, lastIndex);
                tasksToInsert.Insert(lastIndex, task);
            }
            else
            {
                // As a pass drops it: destroyed ones go back to their cache, paused or suspended
                // ones are queued again when resumed.
                if (task.destroyed)
                {
                    task.Destroy2();
                }
                task.inList = false;
            }
        }

        // Clearing stops these tasks from being merged again after the next phase's pass.
        queued.Clear();
    }

    public static void Clear(GameState state)
    {
        GetStaticPuppet(state).CancelEverything();
    }

    /// <summary>
    /// Unity destroys the listed GameObjects at the end of the frame. Their dictionary entries stay
    /// and then compare equal to null, so GetStaticPuppet builds fresh puppets on next use.
    /// gameCaller hears endGameplay and is destroyed before caller is called.
    /// </summary>
    public static void CycleGameplay()
    {
        Clear(GameState.Play);
        Clear(GameState.PlayAlternative);

        int i = deleteThese.Count;
        while (i-- > 0)
        {
            Destroy(deleteThese[i].gameObject);
        }

        deleteThese.Clear();

        if (gameCaller != null)
        {
            gameCaller.Call("endGameplay");
            gameCaller.Destroy();
        }

        caller.Call("endGameplay");
    }
}

/// <summary>
/// A pooled callback task whose canExec flag is on only while it is neither paused, suspended nor
/// destroyed. The setters of those flags keep canExec in step and queue the task with
/// PuppetMaster.instance when it becomes runnable.
/// </summary>
public class PuppetAction
{
    /// <summary>
    /// Each subclass keeps its own static cache, so Get on a type only hands out objects of that
    /// type.
    /// </summary>
    private static Stack<PuppetAction> cache = new Stack<PuppetAction>();

    public float time;

    internal string tag;

    protected bool _paused;
    protected bool _suspended;
    protected bool _destroyed;
    protected int _order;
    protected UpdatePhase _phase;

    public System.Action action;

    /// <summary>
    /// Stays false while the task waits in a list paused, suspended or destroyed, and the next pass
    /// of that list then removes it.
    /// </summary>
    internal bool canExec;

    /// <summary>
    /// Set once the task has gone to its cache or been killed through DefinitelyDestroy, so
    /// Destroy2 cannot push it twice; Get clears it.
    /// </summary>
    protected bool destroyed2;
    public int index;

    /// <summary>
    /// True while the task is in a phase list or in addedTasks. A task resumed before its list's
    /// next pass is therefore not inserted again.
    /// </summary>
    public bool inList;

    /// <summary>
    /// Suspended is set before paused is cleared, so clearing paused on a recycled task cannot
    /// queue it. A task from Get therefore starts non-runnable and outside every list, and setting
    /// suspended to false queues it.
    /// </summary>
    public static PuppetAction Get(System.Action act, int order, string tag, UpdatePhase phase = UpdatePhase.Update)
    {
        PuppetAction task;
        if (cache.Count > 0)
        {
            task = cache.Pop();
        }
        else
        {
            task = new PuppetAction();
            task.index = PuppetMaster.index++;
        }

        task.tag = tag;
        task._phase = phase;
        task.destroyed = task.destroyed2 = false;
        task.action = act;
        task._order = order;
        task.suspended = true;
        task.paused = false;


        return task;
    }

    /// <summary>
    /// Unpausing queues the task only when it is neither suspended nor destroyed, and AddTask runs
    /// before canExec is set because AddTask returns early when canExec is already true. Pausing
    /// only clears canExec, leaving the task in its list until the next pass removes it.
    /// </summary>
    public bool paused
    {
        get { return _paused; }
        set
        {
            if (value != _paused)
            {
                if (!_suspended && !value && !_destroyed)
                {
                    if (!inList)
                        PuppetMaster.instance.AddTask(this);
                    canExec = true;
                }
                else
                {
                    canExec = false;
                }

                _paused = value;
            }
        }
    }

    /// <summary>
    /// Follows the same rule as paused, with the two flags swapped.
    /// </summary>
    public bool suspended
    {
        get { return _suspended; }
        set
        {
            if (value != _suspended)
            {
                if (!_paused && !value && !_destroyed)
                {
                    if (!inList)
                        PuppetMaster.instance.AddTask(this);
                    canExec = true;
                }
                else
                {
                    canExec = false;
                }

                _suspended = value;
            }
        }
    }

    /// <summary>
    /// Setting true clears canExec, so the next pass drops the task and calls Destroy2. Setting
    /// false does not make the task runnable again.
    /// </summary>
    public bool destroyed
    {
        get { return _destroyed; }
        set
        {
            if (value != _destroyed)
            {
                if (value)
                {
                    canExec = false;
                }

                _destroyed = value;
            }
        }
    }

    public int order
    {
        get { return _order; }
    }

    public UpdatePhase phase
    {
        get { return _phase; }
    }

    public virtual void Exec()
    {
        if (canExec)
        {
            action();
        }
    }

    public virtual void Destroy()
    {
        destroyed = true;
    }

    internal virtual void Destroy2()
    {
        if (destroyed2)
        {
            return;
        }

        cache.Push(this);
        destroyed2 = true;
    }

    /// <summary>
    /// Sets destroyed2 without pushing to the cache, so when the task is later removed, Destroy2
    /// returns early and the object is not reused.
    /// </summary>
    internal void DefinitelyDestroy()
    {
        destroyed = true;
        destroyed2 = true;
        canExec = false;
    }
}

/// <summary>
/// A task that runs its action on every pass until its time runs out, counting down by the owning
/// puppet's time scale.
/// </summary>
public class PuppetLimitedAction : PuppetAction
{
    private static Stack<PuppetLimitedAction> cache = new Stack<PuppetLimitedAction>();

    public Puppet pup;

    /// <summary>
    /// Get does not reset time, so a recycled task keeps the value it ended with.
    /// </summary>
    public static PuppetLimitedAction Get(Puppet pup, System.Action act, int order, string tag,
        UpdatePhase phase = UpdatePhase.Update)
    {
        PuppetLimitedAction task;
        if (cache.Count > 0)
        {
            task = cache.Pop();
        }
        else
        {
            task = new PuppetLimitedAction();
            task.index = PuppetMaster.index++;
        }

        task.pup = pup;
        task.tag = tag;
        task.destroyed = task.destroyed2 = false;
        task.action = act;
        task._order = order;
        task._phase = phase;
        task.suspended = true;
        task.paused = false;
        return task;
    }

    /// <summary>
    /// The action runs before the countdown. With time 2 and a scale of 1 it runs on three passes:
    /// time goes to 1, 0, then -1, and the third pass destroys it.
    /// </summary>
    public override void Exec()
    {
        if (!canExec)
        {
            return;
        }

        action();

        if (pup.time != null)
        {
            time -= pup.time.timeScale;
        }
        else
        {
            time -= 1;
        }

        if (time < 0)
        {
            Destroy();
        }
    }

    internal override void Destroy2()
    {
        if (destroyed2)
        {
            return;
        }

        destroyed2 = true;

        cache.Push(this);
    }
}

/// <summary>
/// A one-shot task that counts time down on each pass and runs its action once time drops below
/// zero, then destroys itself.
/// </summary>
public class Delay : PuppetAction
{
    private static Stack<Delay> cache = new Stack<Delay>();

    private Puppet pup;

    /// <summary>
    /// When orig is given, that Delay is reset in place and not suspended again, so its list
    /// membership carries over. Otherwise a pooled or new Delay starts suspended, like any task
    /// from Get.
    /// </summary>
    public new static Delay Get(Puppet pup, int time, System.Action act, string tag, int order = 0,
        UpdatePhase phase = UpdatePhase.Update, Delay orig = null)
    {
        Delay self = orig;
        if (self == null)
        {
            if (cache.Count > 0)
            {
                self = cache.Pop();
            }
            else
            {
                self = new Delay();
            }
        }

        self.tag = tag;
        self._order = order;
        self._phase = phase;
        self.destroyed = self.destroyed2 = false;
        self.action = act;
        self.time = time;

        if (orig == null)
        {
            self.suspended = true;
        }

        self.paused = self.destroyed = false;
        self.pup = pup;
        return self;
    }

    /// <summary>
    /// Dropping pup means the later Destroy2 does not call RemoveDelay on the puppet.
    /// </summary>
    public void Destroy(bool massDestroy)
    {
        Destroy();
        pup = null;
    }

    public override void Destroy()
    {
        destroyed = true;
    }

    /// <summary>
    /// The countdown comes first, so with time 2 and a scale of 1 the action runs on the third pass
    /// (time 1, 0, -1); with time 0 it runs on the first pass.
    /// </summary>
    public override void Exec()
    {
        if (!canExec)
        {
            return;
        }

        if (pup.time != null)
        {
            time -= pup.time.timeScale;
        }
        else
        {
            --time;
        }

        if (time < 0)
        {
            action();
            Destroy();
        }
    }

    /// <summary>
    /// Runs the action at once, whatever paused, suspended or canExec hold, then destroys the task.
    /// If the task is in a list, that list's next pass removes it.
    /// </summary>
    public void ExecuteNow()
    {
        action();
        Destroy();
    }

    /// <summary>
    /// Tells the owning puppet to forget this delay before pushing it to the Delay cache.
    /// </summary>
    internal override void Destroy2()
    {
        if (destroyed2)
        {
            return;
        }

        destroyed2 = true;
        if (pup != null)
        {
            pup.RemoveDelay(this);
            pup = null;
        }

        cache.Push(this);
    }
}
