/*
 * Runs two timed states that hand over to each other every second and checks the handlers on each
 * state. OnStateSetActive and OnStateParticleEmit act on A, and OnStateSendMessage messages a
 * Recorder from B. onStateBegin and onStateEnd log state IDs, which are given by child order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StateMachineTests : EngineTest
{
    [Fact]
    public void TimedStatesRunTheirHandlersAndMoveOn()
    {
        GameObject root = Make("machine", null, false);
        StateTimed a = Make("A", root).AddComponent<StateTimed>();
        StateTimed b = Make("B", root).AddComponent<StateTimed>();
        a.m_TransitionAfter = 1; a.m_TransitionTo = b;
        b.m_TransitionAfter = 1; b.m_TransitionTo = a;

        GameObject shown = Make("shown", null, false);
        OnStateSetActive setActive = a.gameObject.AddComponent<OnStateSetActive>();
        setActive.m_Objects = new[] { shown }; setActive.m_ActiveState = true; setActive.m_DoReverseOnExit = true;
        ParticleEmitter emitter = Make("fx").AddComponent<ParticleEmitter>();
        emitter.emit = false;
        OnStateParticleEmit emit = a.gameObject.AddComponent<OnStateParticleEmit>();
        emit.m_ParticleEmitter = emitter; emit.m_ActiveState = true;
        Recorder target = Make("target").AddComponent<Recorder>();
        OnStateSendMessage send = b.gameObject.AddComponent<OnStateSendMessage>();
        send.m_Objects = new[] { target.gameObject }; send.m_AdditionalMessage = "Ping";

        StateMachine machine = root.AddComponent<StateMachine>();
        machine.m_AutoGenerateIDs = true; machine.m_InitialState = a;
        List<int> begun = new List<int>(), ended = new List<int>();
        machine.onStateBegin += begun.Add;
        machine.onStateEnd += ended.Add;
        root.SetActive(true);

        // Root activation alone is not expected to show A; the first step enters it.
        Assert.False(a.gameObject.activeSelf);
        Engine.Step(0.25f);
        Assert.Same(a, machine.CurrentState());
        Assert.True(shown.activeSelf && emitter.emit);
        Assert.False(b.gameObject.activeSelf);

        // Four steps of 0.25 s use up A's 1 s, so B is current, and m_DoReverseOnExit has hidden
        // the shown object again.
        Steps(4);
        Assert.Same(b, machine.CurrentState());
        Assert.False(a.gameObject.activeSelf);
        Assert.False(shown.activeSelf);
        Assert.Equal(new[] { "OnStateBegin", "Ping" }, target.calls);

        Steps(4);
        Assert.Same(a, machine.CurrentState());
        // Each entry logs a begin and each exit an end, so the return to A gives one more begin
        // than end.
        Assert.Equal(new[] { 0, 1, 0 }, begun);
        Assert.Equal(new[] { 0, 1 }, ended);
        Assert.Equal("OnStateEnd", target.calls[2]);
        // An ID that no state has throws.
        Assert.Throws<KeyNotFoundException>(() => machine.SetState(7));
    }
}
