/*
 * Play the gorilla game on the AR scene. Three planes, each run by its own two-state machine from
 * MakeMachine, are pushed into hit zones by sending OnTriggerEnter and OnTriggerExit. When Fire1
 * is tapped, the gorilla's idle state chooses an attack or a miss depending on whether a zone
 * holds its matching plane. An attack moves its plane's machine to crashing and frees the zone,
 * and the third crash leads to victory. GorillaHitZone.activeHitZone and hitObjects are static, so
 * every zone shares them.
 */
using UnityEngine;
using Vuforia;
using Xunit;

public class GorillaTests : ARSceneTest
{
    GorillaHitZone[] m_Zones = new GorillaHitZone[3];
    ARStateMachine[] m_PlaneMachines = new ARStateMachine[3];
    ARStateGorillaIdle m_Idle;
    ARStateAnim m_Miss, m_Victory;
    ARStateGorillaAttack[] m_Attacks = new ARStateGorillaAttack[3];
    UILabel m_UI;

    /// <summary>
    /// The animation is shared by all states, and every attack uses the clip name "attack", so
    /// AddClip is called with that name three times.
    /// </summary>
    ARStateAnim Anim(ARStateAnim state, string clip, float length, State next)
    {
        m_Anim.AddClip(new AnimationClip { length = length }, clip);
        state.m_AnimName = clip;
        state.m_NextState = next;
        return state;
    }

    void BuildGame<TIdle>() where TIdle : ARStateGorillaIdle
    {
        BuildTarget();
        GorillaPlanes planes = Make("planes").AddComponent<GorillaPlanes>();
        for (int i = 0; i < 3; ++i)
        {
            m_PlaneMachines[i] = MakeMachine("plane" + i, "flying", "crashing");
            // This collider is what Enter hands to a zone.
            m_PlaneMachines[i].gameObject.AddComponent<BoxCollider>();
            m_Zones[i] = Make("zone" + i).AddComponent<GorillaHitZone>();
            // Each zone is paired with the plane of the same index.
            m_Zones[i].m_ZoneId = i;
            m_Zones[i].m_MatchingPlane = m_PlaneMachines[i].gameObject;
        }
        planes.m_Planes = m_PlaneMachines;
        m_UI = Make("ui").AddComponent<UILabel>();

        m_Idle = AddState<TIdle>("idle");
        m_Idle.m_EndOnAnimEnd = false;
        m_Idle.m_UI = m_UI;
        m_Miss = Anim(AddState<ARStateAnim>("miss"), "miss", 1, m_Idle);
        // The 100-second victory clip has no next state, so the game stays on victory.
        m_Victory = Anim(AddState<ARStateAnim>("victory"), "victory", 100, null);
        for (int i = 0; i < 3; ++i)
        {
            // Each attack returns to idle after its one-second clip, or goes to victory when its
            // plane was the last.
            m_Attacks[i] = (ARStateGorillaAttack)Anim(AddState<ARStateGorillaAttack>("attack" + i), "attack", 1, m_Idle);
            m_Attacks[i].m_Planes = planes;
            m_Attacks[i].m_VictoryState = m_Victory;
        }
        m_Idle.m_AttackStates = m_Attacks;
        m_Idle.m_MissState = m_Miss;
        StartMachine<ARStateMachine>(m_Idle);
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
    }

    /// <summary>
    /// Simulates a physics trigger by sending OnTriggerEnter to the zone with the plane's collider.
    /// </summary>
    void Enter(int zone, int plane) { m_Zones[zone].SendMessage("OnTriggerEnter", m_PlaneMachines[plane].collider); }

    /// <summary>
    /// Fire1 is held for exactly one 0.25-second frame and then released.
    /// </summary>
    void Tap()
    {
        Input.SetButton("Fire1", true);
        Engine.Step(0.25f);
        Input.SetButton("Fire1", false);
    }

    [Fact]
    public void ThreeHitPlanesCrashAndTheGorillaWins()
    {
        BuildGame<ARStateGorillaIdle>();
        // No zone is active before any plane enters one.
        Assert.Equal(-1, GorillaHitZone.activeHitZone);
        Enter(1, 0);
        // Zone 1 ignores plane 0, since only a zone's matching plane makes it active.
        Assert.Equal(-1, GorillaHitZone.activeHitZone);

        // Zones are hit from 2 down to 0, so the final attack is on plane 0.
        for (int i = 2; i >= 0; --i)
        {
            Enter(i, i);
            Assert.Equal(i, GorillaHitZone.activeHitZone);
            Engine.Step(0.25f);
            // The UI is shown while a plane is in its zone.
            Assert.True(m_UI.gameObject.activeSelf);
            Tap();
            Assert.Same(m_Attacks[i], m_Machine.CurrentState());
            Assert.Equal("flying", m_PlaneMachines[i].CurrentState().name);
            Steps(5);
            // After the attack, the plane's machine has moved from flying to crashing, and no zone
            // is active.
            Assert.Equal("crashing", m_PlaneMachines[i].CurrentState().name);
            Assert.Equal(-1, GorillaHitZone.activeHitZone);
            // Idle returns after the first two attacks, and victory follows the third.
            Assert.Same(i > 0 ? (State)m_Idle : m_Victory, m_Machine.CurrentState());
        }

        Enter(0, 0);
        // Leaving the zone clears the active zone.
        m_Zones[0].SendMessage("OnTriggerExit", m_PlaneMachines[0].collider);
        Assert.Equal(-1, GorillaHitZone.activeHitZone);
        Enter(2, 2);
        Object.Destroy(m_Zones[0].gameObject);
        Engine.Step(0.25f);
        // After zone 0's object is destroyed, no entry of hitObjects holds a plane.
        Assert.All(GorillaHitZone.hitObjects, o => Assert.Null(o));
    }

    [Fact]
    public void FireWithNoPlaneInAZoneMisses()
    {
        BuildGame<ARStateGorillaIdle>();
        Engine.Step(0.25f);
        // With no plane in a zone, the UI stays hidden.
        Assert.False(m_UI.gameObject.activeSelf);
        Tap();
        // The tap then enters the miss state, which returns to idle after its one-second clip.
        Assert.Same(m_Miss, m_Machine.CurrentState());
        Steps(5);
        Assert.Same(m_Idle, m_Machine.CurrentState());
    }

    [Fact]
    public void IdleLoopPlaysAnExtendedIdleOnlyWithNoPlaneInAZone()
    {
        BuildGame<ARStateGorillaIdleLoop>();
        // The victory state is reused as the only extended idle.
        ARState extended = m_Victory;
        ((ARStateGorillaIdleLoop)m_Idle).m_ExtendedIdleStates = new ARState[] { extended };
        // Passing through miss makes idle be entered anew, now with its extended states set.
        m_Machine.SetState(m_Miss.ID);
        m_Machine.SetState(m_Idle.ID);
        Enter(0, 0);
        // With plane 0 in zone 0, idle stays through 32 steps.
        Steps(32);
        Assert.Same(m_Idle, m_Machine.CurrentState());

        m_Zones[0].SendMessage("OnTriggerExit", m_PlaneMachines[0].collider);
        Engine.Step(0.25f);
        // After the exit, one step is enough to reach the extended idle.
        Assert.Same(extended, m_Machine.CurrentState());

        m_Machine.SetState(m_Idle.ID);
        // Once re-entered, idle holds for 15 steps but has moved on after 10 more.
        Steps(15);
        Assert.Same(m_Idle, m_Machine.CurrentState());
        Steps(10);
        Assert.Same(extended, m_Machine.CurrentState());
    }
}
