/*
 * Steps several scene components and checks their effects on transforms, materials, spawned
 * objects and engine settings. The orientation test uses mouse and compass first, then
 * accelerometer with compass, then gyroscope, and destroys each FineOrientation before the next.
 * The drag test checks a rotation cap and easing back after release. The helper test sets up many
 * small components at once and checks them after shared steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneTests : EngineTest
{
    [Fact]
    public void OrientationFromMouseCompassOrGyroDrivesTheViews()
    {
        // With no accelerometer or gyroscope reported, orientation is expected to follow the mouse
        // position and the compass heading.
        Screen.width = 800; Screen.height = 600;
        Input.mousePosition = new Vector3(500, 350, 0);
        Input.compass.trueHeading = 30;
        GameObject device = Make("device");
        device.tag = "Orientation";
        FineOrientation orientation = device.AddComponent<FineOrientation>();
        MouseLookOrientation look = Make("look").AddComponent<MouseLookOrientation>();
        Steps(100, 0.05f);
        // MouseLookOrientation is expected to copy the device orientation exactly.
        Near(Quaternion.Euler(-10, 200, 0).eulerAngles, orientation.Get().eulerAngles);
        Assert.Equal(orientation.Get(), look.transform.rotation);
        Assert.Equal(30, device.transform.eulerAngles.y, 1);
        Assert.Equal(350, device.transform.eulerAngles.x, 1);
        Object.Destroy(device);
        Engine.Step(0.05f);

        // Gravity along -z with a compass vector along -y sets a base; the later asserts compare
        // against it.
        SystemInfo.supportsAccelerometer = true;
        Input.acceleration = new Vector3(0, 0, -1);
        Input.compass.rawVector = new Vector3(0, -1, 0);
        orientation = Make("accelerometer").AddComponent<FineOrientation>();
        Steps(60, 0.05f);
        Quaternion north = orientation.Get();
        Input.compass.rawVector = new Vector3(1, 0, 0);
        Steps(60, 0.05f);
        // Turning the raw compass vector by 90 degrees turns the orientation by 90 degrees.
        Assert.Equal(90, Quaternion.Angle(north, orientation.Get()), 1);
        Input.acceleration = new Vector3(0, -1, 0);
        Input.compass.rawVector = new Vector3(-1, 0, 0);
        Steps(60, 0.05f);
        Assert.Equal(0, Quaternion.Angle(Quaternion.Euler(0, 90, 0), orientation.Get()), 0);
        Input.compass.rawVector = new Vector3(0, 0, 1);
        Steps(60, 0.05f);
        Assert.Equal(0, Quaternion.Angle(Quaternion.Euler(0, 180, 0), orientation.Get()), 0);
        Object.Destroy(orientation.gameObject);
        Engine.Step(0.05f);

        SystemInfo.supportsGyroscope = true;
        Input.gyro.attitude = Quaternion.Euler(10, 20, 30);
        orientation = Make("gyro").AddComponent<FineOrientation>();
        Steps(3, 0.05f);
        Assert.True(Input.gyro.enabled);
        // The gyroscope attitude is expected to be turned 90 degrees about x before and 180
        // degrees about z after, since quaternion (0, 0, 1, 0) is a half turn about z.
        Assert.Equal(Quaternion.Euler(90, 0, 0) * Quaternion.Euler(10, 20, 30) * new Quaternion(0, 0, 1, 0), orientation.Get());
    }

    [Fact]
    public void DragRotateTurnsWithinItsLimitsAndEasesBack()
    {
        DragRotate drag = Make("model").AddComponent<DragRotate>();
        Engine.Step(0.25f);
        Input.mousePosition = new Vector3(100, 100, 0);
        // Fire1 goes down at (100, 100), and the mouse then moves 200 right and 20 up while the
        // button is held.
        Input.SetButton("Fire1", true);
        Engine.Step(0.25f);
        Input.mousePosition = new Vector3(300, 120, 0);
        Steps(8);
        Near(new Vector3(0, 300, 340), drag.transform.localEulerAngles);
        Input.SetButton("Fire1", false);
        Steps(2);
        float angle = Quaternion.Angle(Quaternion.identity, drag.transform.localRotation);
        Engine.Step(1);
        // After release the model eases back at 45 degrees per second, so one 1-second step cuts
        // the angle by 45.
        Assert.Equal(angle - 45, Quaternion.Angle(Quaternion.identity, drag.transform.localRotation), 1);
    }

    [Fact]
    public void SceneHelpersDoTheirParts()
    {
        new GameObject("app").AddComponent<App>();
        FPSCounter fps = Make("fps").AddComponent<FPSCounter>();
        GameObject plane = Make("plane");
        plane.transform.position = new Vector3(0, 1, 0);
        FakeShadow shadow = Rendered(Make("shadow", plane)).gameObject.AddComponent<FakeShadow>();
        shadow.transform.position = Vector3.zero;
        MoviePlayer movie = Make("movie", null, false).AddComponent<MoviePlayer>();
        movie.m_MoviePath = "intro.mp4"; movie.m_PlayAutomatically = true;
        int ended = 0;
        movie.onMovieEnded += () => ended++;
        movie.gameObject.SetActive(true);
        Spawner spawner = Make("spawner").AddComponent<Spawner>();
        // The template sits under an inactive parent, so only its clones are live; with a 1 s
        // delay and at most 2 alive, five seconds end with exactly two.
        spawner.m_SpawnTemplate = Make("bird", Make("prefabs", null, false));
        spawner.m_MinDelay = spawner.m_MaxDelay = 1; spawner.m_MaxAlive = 2;
        Texture[] textures = { new Texture2D(1, 1), new Texture2D(2, 2), new Texture2D(3, 3) };
        TimedTextureSwap[] swaps = new TimedTextureSwap[2];
        for (int i = 0; i < 2; ++i)
        {
            swaps[i] = Rendered(Make("swap" + i)).gameObject.AddComponent<TimedTextureSwap>();
            swaps[i].m_Textures = textures; swaps[i].m_TimeBetweenSwaps = 0.25f;
        }
        swaps[1].m_SwapOrder = TimedTextureSwap.SwapOrder.Random;
        AutoDestructParticleSystem burst = Make("burst").AddComponent<AutoDestructParticleSystem>();
        burst.particleSystem.duration = 1;
        Make("screen").AddComponent<DontDimScreen>();
        GameObject opposite = Make("opposite");
        InverseActivator inverse = Make("inverse", null, false).AddComponent<InverseActivator>();
        // With m_OnDisable set, enabling the activator hides the opposite object and disabling it
        // shows it again.
        inverse.m_Opposite = opposite; inverse.m_OnDisable = true;
        inverse.gameObject.SetActive(true);
        Assert.False(opposite.activeSelf);
        inverse.enabled = false;
        Assert.True(opposite.activeSelf);
        Assert.False(Make("hidden").AddComponent<StartInactive>().gameObject.activeSelf);

        Engine.Step(0.25f);
        Assert.Equal("intro.mp4", Handheld.playedMovie);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Engine.Step(0.25f);
        Assert.Equal(1, ended);
        Assert.Equal(8, App.instance.fps, 3);
        // The plane is moved after the first steps, so the shadow has to follow x, keep y at 0 and
        // drop the plane's rotation.
        plane.transform.position = new Vector3(2, 3, 0);
        plane.transform.rotation = Quaternion.Euler(0, 0, 45);
        HashSet<Texture> seen = new HashSet<Texture>();
        List<Texture> linear = new List<Texture>();
        for (int i = 0; i < 20; ++i)
        {
            Engine.Step(0.25f);
            seen.Add(swaps[1].renderer.material.mainTexture);
            linear.Add(swaps[0].renderer.material.mainTexture);
        }
        Near(new Vector3(2, 0, 0), shadow.transform.position);
        Assert.Equal(Quaternion.identity, shadow.transform.rotation);
        Assert.Equal(0.4f, shadow.renderer.material.color.a, 3);
        Assert.Equal(2, spawner.transform.childCount);
        Assert.Equal("bird(Clone)", spawner.transform.GetChild(0).name);
        // The linear swap changes texture each 0.25 s step, and the first sample is already the
        // third texture.
        Assert.Equal(new[] { textures[2], textures[0], textures[1], textures[2] }, linear.GetRange(0, 4));
        Assert.True(seen.Count > 1);
        // The burst has been destroyed after its one-second duration, and a destroyed object
        // compares equal to null.
        Assert.True(burst == null);

        Renderer queued = Rendered(Make("queued"), 2);
        queued.gameObject.AddComponent<SetRenderQueue>();
        // Two materials get these queues by default, and SetOn then puts every material on one
        // queue.
        Assert.Equal(new[] { 3000, 2000 }, System.Array.ConvertAll(queued.materials, m => m.renderQueue));
        SetRenderQueue.SetOn(queued.gameObject, 4000);
        Assert.All(queued.materials, m => Assert.Equal(4000, m.renderQueue));
        Renderer replaced = Rendered(Make("replaced"), 2);
        ReplaceMaterial replace = replaced.gameObject.AddComponent<ReplaceMaterial>();
        replace.m_MaterialOriginal = new Material(replaced.sharedMaterials[1]);
        replace.m_MaterialReplacement = new Material(Shader.Find("Glow"));
        Engine.Step(0.25f);
        // Only the slot that matches m_MaterialOriginal is replaced; slot 0 keeps its own material
        // and texture.
        Assert.Same(replace.m_MaterialReplacement, replaced.sharedMaterials[1]);
        Assert.Same(replaced.sharedMaterials[0].mainTexture, replaced.materials[0].mainTexture);
        Assert.NotSame(replace.m_MaterialReplacement, replaced.sharedMaterials[0]);
    }
}
