/*
 * Drive an image-target scene through its AR states. ARSceneTest builds a target whose child
 * object holds the states and the machine, and keeps it inactive until StartMachine has set the
 * machine's fields; each test then reports found and lost through OnTrackerUpdate. The first test
 * follows anim, timed and anim-timed states across a loss of the target, checking that time,
 * audio, renderers and colliders stop and that a state's clock does not run while paused. The
 * others check audio kept or stopped on exit, and a touch state moving on the press or the release
 * of Fire1.
 */
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using Xunit;

// A state that tells when the machine pauses it, as an experience's own state would.
public class PauseAwareState : ARStateTimed
{
    /// <summary>
    /// Each OnARPaused argument in call order, so a loss followed by a find reads as true, then
    /// false.
    /// </summary>
    public List<bool> pauses = new List<bool>();
    public override void OnARPaused(bool paused) { pauses.Add(paused); }
}

// Builds an image target whose child holds an ARStateMachine, as an experience's scene has it.
public abstract class ARSceneTest : EngineTest
{
    protected GameObject m_Root, m_MachineObject;
    protected ImageTargetBehaviour m_Target;
    protected Animation m_Anim;
    protected AudioSource m_Audio;
    protected ARStateMachine m_Machine;

    // An image target whose child holds the machine; the model's parts are under the animation.
    protected void BuildTarget()
    {
        // The root is made with false and only activated in StartMachine; the stub's AddComponent
        // wakes a MonoBehaviour only in an active hierarchy, so nothing below is woken while the
        // test is still setting fields.
        m_Root = Make("target", null, false);
        m_Target = m_Root.AddComponent<ImageTargetBehaviour>();
        m_Target.TrackableName = "cover";
        m_Root.AddComponent<ARTrackableEventHandler>();
        GameObject model = Make("model", m_Root);
        m_Anim = model.AddComponent<Animation>();
        // The one-second intro clip and the five-second idle clip set the timings that the tests
        // step through.
        m_Anim.AddClip(new AnimationClip { length = 1 }, "intro");
        m_Anim.AddClip(new AnimationClip { length = 5 }, "idle");
        Make("body", model).AddComponent<MeshRenderer>();
        // An inactive child with a collider, so the GetComponentsInChildren(true) checks also
        // cover components that a plain search would skip.
        Make("hidden", model, false).AddComponent<BoxCollider>();
        m_MachineObject = Make("machine", m_Root);
        // The machine is given this source in StartMachine; the tests read its clip, loop, time
        // and isPlaying.
        m_Audio = m_MachineObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Each state gets its own child of the machine object, in call order; the root is still
    /// inactive then, so the state is not woken yet.
    /// </summary>
    protected T AddState<T>(string name) where T : ARState { return Make(name, m_MachineObject).AddComponent<T>(); }

    protected void StartMachine<T>(ARState initial) where T : ARStateMachine
    {
        // The fields are set after AddComponent but before the root is activated, so they are in
        // place when the machine is woken; the step afterwards runs one 0.25-second frame.
        m_Machine = m_MachineObject.AddComponent<T>();
        m_Machine.m_AutoGenerateIDs = true;
        m_Machine.m_AudioSource = m_Audio;
        m_Machine.m_Animation = m_Anim;
        m_Machine.m_InitialState = initial;
        m_Root.SetActive(true);
        Engine.Step(0.25f);
    }

    // A machine of its own with timed states chained in order, the last staying.
    protected static ARStateMachine MakeMachine(string name, params string[] states)
    {
        // Made with false like BuildTarget's root, but activated at the end with no target above
        // it; the Gorilla tests read its current state without any tracking.
        GameObject go = Make(name, null, false);
        ARStateTimed previous = null;
        foreach (string stateName in states)
        {
            ARStateTimed state = Make(stateName, go).AddComponent<ARStateTimed>();
            // Each state first points to itself, so the last one keeps itself, and the next pass
            // relinks the previous one to it: for ("plane0", "flying", "crashing"), flying moves
            // to crashing and crashing stays. 1000 seconds keeps both from moving on by time
            // during a test.
            state.m_TransitionAfter = 1000;
            state.m_NextState = state;
            if (previous != null) previous.m_NextState = state;
            previous = state;
        }
        ARStateMachine machine = go.AddComponent<ARStateMachine>();
        machine.m_AutoGenerateIDs = true;
        // The first state made is child 0, so it becomes the initial state.
        machine.m_InitialState = go.transform.GetChild(0).GetComponent<State>();
        go.SetActive(true);
        return machine;
    }
}

public class ARFlowTests : ARSceneTest
{
    [Fact]
    public void FoundTargetRunsTheStatesAndLostTargetPausesThem()
    {
        BuildTarget();
        ARStateAnim intro = AddState<ARStateAnim>("intro");
        PauseAwareState timed = AddState<PauseAwareState>("timed");
        ARStateAnimTimed idle = AddState<ARStateAnimTimed>("idle");
        ARStateTimed last = AddState<ARStateTimed>("last");
        intro.m_AnimName = "intro"; intro.m_NextState = timed;
        intro.m_Audio = new AudioClip { length = 10 }; intro.m_LoopAudio = true;
        timed.m_TransitionAfter = 1; timed.m_NextState = idle;
        timed.m_Audio = new AudioClip { length = 10 }; timed.m_StopAudioOnExit = false;
        idle.m_AnimName = "idle"; idle.m_TransitionAfter = 1; idle.m_NextState = last;
        last.m_TransitionAfter = 100; last.m_NextState = last;
        StartMachine<ARStateMachine>(intro);

        // Before any find, the machine has no current state, however many frames run.
        Steps(2);
        Assert.Null(m_Machine.CurrentState());

        // The find enters intro at once, inside OnTrackerUpdate, with no frame step.
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
        Assert.Same(intro, m_Machine.CurrentState());
        Assert.True(m_Anim["intro"].enabled);
        // intro's m_LoopAudio makes the source loop its clip.
        Assert.True(m_Audio.isPlaying && m_Audio.loop);

        // These steps pass the end of the one-second intro clip, and the machine moves to timed.
        Steps(5);
        Assert.Same(timed, m_Machine.CurrentState());
        Assert.Same(timed.m_Audio, m_Audio.clip);
        // timed's clip replaces intro's, and timed leaves m_LoopAudio unset, so looping is off.
        Assert.False(m_Audio.loop);

        Engine.Step(0.25f);
        // The audio position before the loss, compared after twenty paused steps to show the
        // source did not advance.
        float audioTime = m_Audio.time;
        // A loss pauses the current state once, sets Time.timeScale to 0, disables the machine,
        // stops the audio and turns off every renderer and collider under the animation, including
        // the collider on the inactive child.
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
        Assert.Equal(new[] { true }, timed.pauses);
        Assert.Equal(0, Time.timeScale);
        Assert.False(m_Machine.enabled);
        Assert.False(m_Audio.isPlaying);
        Assert.All(m_Anim.GetComponentsInChildren<Renderer>(true), r => Assert.False(r.enabled));
        Assert.All(m_Anim.GetComponentsInChildren<Collider>(true), c => Assert.False(c.enabled));
        // Although timed waits only one second, the state does not change while paused, and the
        // audio time stays put.
        Steps(20);
        Assert.Same(timed, m_Machine.CurrentState());
        Assert.Equal(audioTime, m_Audio.time);

        // DETECTED counts as a find just as TRACKED does, and it resumes rather than restarts: the
        // state is told false, time runs again and timed stays current.
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.DETECTED);
        Assert.Equal(new[] { true, false }, timed.pauses);
        Assert.Equal(1, Time.timeScale);
        Assert.True(m_Machine.enabled && m_Audio.isPlaying);
        Assert.All(m_Anim.GetComponentsInChildren<Collider>(true), c => Assert.True(c.enabled));
        Assert.Same(timed, m_Machine.CurrentState());

        // The time spent paused does not count toward timed's one second; three more steps
        // complete it, and idle starts its clip.
        Steps(3);
        Assert.Same(idle, m_Machine.CurrentState());
        Assert.True(m_Anim["idle"].enabled);
        // idle moves on after its one second although its clip lasts five; last plays no clip, so
        // the animation has stopped, while timed's ten-second audio still plays because timed's
        // m_StopAudioOnExit is false.
        Steps(4);
        Assert.Same(last, m_Machine.CurrentState());
        Assert.False(m_Anim.isPlaying);
        Assert.True(m_Audio.isPlaying);

        // With the machine destroyed, a later loss leaves Time.timeScale at 1.
        Object.Destroy(m_Machine);
        Engine.Step(0.25f);
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void AudioStopsOnExitUnlessKept()
    {
        BuildTarget();
        ARStateTimed first = AddState<ARStateTimed>("first");
        ARStateTimed second = AddState<ARStateTimed>("second");
        // first has audio and leaves m_StopAudioOnExit at its default.
        first.m_Audio = new AudioClip { length = 10 }; first.m_TransitionAfter = 0.5f; first.m_NextState = second;
        second.m_TransitionAfter = 100; second.m_NextState = second;
        StartMachine<ARStateMachine>(first);
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
        Assert.True(m_Audio.isPlaying);
        Steps(2);
        Assert.Same(second, m_Machine.CurrentState());
        // Leaving first after its half second stops its audio, because m_StopAudioOnExit was not
        // cleared.
        Assert.False(m_Audio.isPlaying);
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
        // A find after a loss does not start audio that had already stopped before the loss.
        Assert.False(m_Audio.isPlaying);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TouchStateMovesOnTheTapOrTheRelease(bool onButtonUp)
    {
        BuildTarget();
        ARStateTouch touch = AddState<ARStateTouch>("touch");
        ARStateTimed next = AddState<ARStateTimed>("next");
        // m_EndOnAnimEnd is false, so only the button ends the state; m_OnButtonUp chooses between
        // the press and the release.
        touch.m_OnButtonUp = onButtonUp; touch.m_EndOnAnimEnd = false; touch.m_NextState = next;
        next.m_TransitionAfter = 100; next.m_NextState = next;
        StartMachine<ARStateMachine>(touch);
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);

        Steps(3);
        // Without input, the touch state stays however long it runs.
        Assert.Same(touch, m_Machine.CurrentState());
        Input.SetButton("Fire1", true);
        Steps(2);
        // With m_OnButtonUp false, the press alone moves to next; with true, the state waits while
        // the button is held.
        Assert.Equal(onButtonUp ? (State)touch : next, m_Machine.CurrentState());
        Input.SetButton("Fire1", false);
        Engine.Step(0.25f);
        // In both cases the state is next once the button is released.
        Assert.Same(next, m_Machine.CurrentState());
    }
}
