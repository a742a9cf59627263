/*
 * Runs the monster truck state machine, the ship outro and the mix tape switch inside a tracked AR
 * scene. BuildTruck places the animation at a chosen distance and adds four states. In that setup
 * idle and deccelerate loop on themselves every 1000 s, while accelerate hands over to drive after
 * 0.5 s. It starts the machine, and only then wires the truck's state fields and reports the
 * target as tracked. Pedal messages then select states, and drive spawns mud splats under
 * m_Splats. Their scale, alpha and a shared instance count are checked as time passes.
 */
using UnityEngine;
using Vuforia;
using Xunit;

public class TruckShipMixTapeTests : ARSceneTest
{
    MonsterTruckStateMachine m_Truck;
    MonsterTruckStateDrive m_Drive;
    GameObject m_Splats;

    void BuildTruck(float truckDistance)
    {
        Camera camera = Make("camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        BuildTarget();
        // The z distance feeds the splat size: splats are 400–600 wide at 2 and 200–300 at 5.
        m_Anim.transform.position = new Vector3(0, 0, truckDistance);
        // A prefab is an object the scene does not run: kept under an inactive parent.
        GameObject splat = Make("splat", Make("prefabs", null, false));
        splat.AddComponent<UITexture>();
        m_Splats = Make("splats");

        ARStateTimed idle = AddState<ARStateTimed>("idle");
        ARStateTimed accelerate = AddState<ARStateTimed>("accelerate");
        m_Drive = AddState<MonsterTruckStateDrive>("drive");
        ARStateTimed deccelerate = AddState<ARStateTimed>("deccelerate");
        idle.m_TransitionAfter = deccelerate.m_TransitionAfter = 1000;
        // A state pointing at itself after 1000 s effectively holds until a pedal message arrives.
        idle.m_NextState = idle; deccelerate.m_NextState = deccelerate;
        accelerate.m_TransitionAfter = 0.5f; accelerate.m_NextState = m_Drive;
        m_Drive.m_MudSplatTemplate = splat.AddComponent<MonsterTruckMudSplat>();
        m_Drive.m_MudSplatParent = m_Splats.transform;

        // The truck fields are set only after StartMachine, because m_Machine only exists from
        // then on.
        StartMachine<MonsterTruckStateMachine>(idle);
        m_Truck = (MonsterTruckStateMachine)m_Machine;
        m_Truck.m_StateIdle = idle; m_Truck.m_StateAccelerate = accelerate;
        m_Truck.m_StateDrive = m_Drive; m_Truck.m_StateDeccelerate = deccelerate;
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
    }

    [Fact]
    public void PedalDrivesTheTruckAndMudSplatsGrowFadeAndGo()
    {
        BuildTruck(2);
        m_Truck.SendMessage("OnPressPedal");
        Assert.Same(m_Truck.m_StateAccelerate, m_Truck.CurrentState());
        // 11 steps of 0.05 s make 0.55 s, which passes accelerate's 0.5 s.
        Steps(11, 0.05f);
        Assert.Same(m_Drive, m_Truck.CurrentState());
        Steps(14, 0.05f);
        // Another 0.7 s of driving is expected to leave two splats.
        Assert.Equal(2, m_Splats.transform.childCount);
        m_Truck.SendMessage("OnReleasePedal");
        Assert.Same(m_Truck.m_StateDeccelerate, m_Truck.CurrentState());

        Transform splat = m_Splats.transform.GetChild(0);
        Assert.Equal("splat(Clone)", splat.name);
        Assert.InRange(splat.localPosition.x, -300, 300);
        Assert.InRange(splat.localPosition.y, -400, 400);
        float scale = splat.localScale.x;
        Assert.InRange(scale, 400, 600);
        Steps(2, 0.05f);
        // g_NumInstances is static and counts live splats, so it matches the child count.
        Assert.Equal(2, MonsterTruckMudSplat.g_NumInstances);
        Assert.Equal(new Vector3(scale, scale, 1), splat.localScale);

        UITexture texture = splat.GetComponent<UITexture>();
        // A splat stays fully opaque for more than 1 s, is partway faded 0.3 s later, and is
        // destroyed within a further 1.5 s.
        Steps(20, 0.05f);
        Assert.Equal(1, texture.alpha);
        Steps(6, 0.05f);
        Assert.InRange(texture.alpha, 0.001f, 0.99f);
        Steps(30, 0.05f);
        Assert.Equal(0, m_Splats.transform.childCount);
        Assert.Equal(0, MonsterTruckMudSplat.g_NumInstances);
    }

    [Fact]
    public void PedalMessagesInTheWrongStatesAreIgnored()
    {
        BuildTruck(5);
        MonsterTruckStateMachine truck = m_Truck;
        // A release while idle is ignored, and so is a second press while accelerating.
        truck.SendMessage("OnReleasePedal");
        Assert.Same(truck.m_StateIdle, truck.CurrentState());
        truck.SendMessage("OnPressPedal");
        truck.SendMessage("OnPressPedal");
        Assert.Same(truck.m_StateAccelerate, truck.CurrentState());
        Steps(3);
        Assert.Same(m_Drive, truck.CurrentState());
        // A press while driving keeps drive, and a second release keeps deccelerate. A press from
        // deccelerate starts accelerating again.
        truck.SendMessage("OnPressPedal");
        Assert.Same(m_Drive, truck.CurrentState());
        Assert.InRange(m_Splats.transform.GetChild(0).localScale.x, 200, 300);
        truck.SendMessage("OnReleasePedal");
        truck.SendMessage("OnReleasePedal");
        Assert.Same(truck.m_StateDeccelerate, truck.CurrentState());
        truck.SendMessage("OnPressPedal");
        Assert.Same(truck.m_StateAccelerate, truck.CurrentState());
    }

    [Fact]
    public void ShipGoesToItsOutroAndTheMixTapeSwitchesTracks()
    {
        BuildTarget();
        for (int i = 0; i < 4; ++i) AddState<ARStateTimed>("ship" + i).m_TransitionAfter = 1000;
        // The first timed state starts the machine, and GoToOutro is expected to jump to the last
        // one added, ship3.
        StartMachine<ShipUI>(m_MachineObject.transform.GetChild(0).GetComponent<ARState>());
        m_Machine.SendMessage("GoToOutro");
        Assert.Equal("ship3", m_Machine.CurrentState().name);

        GameObject button = Make("switch");
        UISprite sprite = Make("icon", button).AddComponent<UISprite>();
        MixTapeUISwitch mixTape = button.AddComponent<MixTapeUISwitch>();
        mixTape.m_Audio = m_Audio;
        // The clips are 60 s long, so the playback times checked below never wrap.
        mixTape.m_Tracks = new[] { new AudioClip { length = 60 }, new AudioClip { length = 60 } };
        mixTape.m_Animation = m_Anim;
        mixTape.m_SpriteName = "tape";
        m_Anim.AddClip(new AnimationClip { length = 60 }, "track1");
        m_Anim.AddClip(new AnimationClip { length = 60 }, "track2");
        m_Audio.clip = mixTape.m_Tracks[0];
        m_Audio.Play();
        m_Anim.Play("track1");
        Steps(8);

        // The expected times, 2 and then 3, rise by the time stepped between clicks. So a switch
        // keeps the playback position instead of restarting the track.
        button.SendMessage("OnClick");
        Assert.Same(mixTape.m_Tracks[1], m_Audio.clip);
        Assert.Equal(2, m_Audio.time);
        Assert.True(m_Audio.isPlaying);
        Assert.False(m_Anim["track1"].enabled);
        Assert.True(m_Anim["track2"].enabled);
        Assert.Equal(2, m_Anim["track2"].time);
        // The sprite name is m_SpriteName followed by the 1-based track number.
        Assert.Equal("tape2", sprite.spriteName);

        Steps(4);
        button.SendMessage("OnClick");
        Assert.Same(mixTape.m_Tracks[0], m_Audio.clip);
        Assert.Equal(3, m_Audio.time);
        Assert.Equal(3, m_Anim["track1"].time);
        Assert.Equal("tape1", sprite.spriteName);
    }
}
