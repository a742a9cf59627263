/*
 * Checks small utility types. An enum-keyed state machine is stepped by the engine, and the static
 * GPS wrapper reads a faked location service. Splines, vector and angle helpers and a Timer are
 * called directly, with no scene at all. PhaseMachine closes the generic state machine over the
 * Phase enum so it can be added as a component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public enum Phase { None, Intro, Play }
public class PhaseMachine : InternalStateMachine<Phase> { }

public class ToolsTests : EngineTest
{
    [Fact]
    public void EnumStateMachineMovesThroughItsStates()
    {
        PhaseMachine machine = Make("phases").AddComponent<PhaseMachine>();
        List<string> calls = new List<string>();
        Phase next = Phase.None;
        // Intro gets begin, update and end callbacks. Its update returns next, which the test
        // changes between frames to choose the following state. Play gets only a begin callback.
        machine.AddStateFunctions(Phase.Intro, p => calls.Add("begin Intro from " + p), () => next, p => calls.Add("end Intro to " + p));
        machine.AddStateFunctions(Phase.Play, p => calls.Add("begin Play from " + p));
        machine.SetState(Phase.Intro);
        // While update returns None, and later Intro itself, the machine stays in Intro without
        // any further begin or end calls. Only Play moves it on, as the call list shows.
        Steps(2);
        Assert.Equal(Phase.Intro, machine.currentState.id);
        next = Phase.Intro;
        Engine.Step(0.25f);
        next = Phase.Play;
        Engine.Step(0.25f);
        Assert.Equal(Phase.Play, machine.currentState.id);
        Assert.Equal(new[] { "begin Intro from None", "end Intro to Play", "begin Play from Intro" }, calls);
        // SetState throws for any id with no registered functions, and that includes None.
        Assert.Throws<KeyNotFoundException>(() => machine.SetState((Phase)7));
        Assert.Throws<KeyNotFoundException>(() => machine.SetState(Phase.None));
    }

    [Fact]
    public void GPSFollowsTheLocationService()
    {
        // Until the status is Running there is no valid location, and CurrentLocation reads (0,
        // 0).
        Assert.False(GPS.HasValidLocation());
        Assert.True(GPS.CurrentLocation().Equals(0, 0));
        Input.location.status = LocationServiceStatus.Running;
        Input.location.lastData = new LocationInfo { latitude = 51.5074f, longitude = -0.1278f };
        Assert.True(GPS.CurrentLocation().Equals(51.5074f, -0.1278f));
        // The distance from the current location is checked to the nearest whole unit.
        Assert.Equal(343.9f, GPS.Distance(new GPS.Location(48.8566f, 2.3522f)), 0);
        for (int i = 0; i < 50; ++i)
        {
            GPS.Location random = GPS.RandomLocation(0.5f);
            // The spread is measured as a flat distance in degrees, with 0.0001 of slack.
            Assert.InRange(Mathf.Sqrt(Mathf.Pow(random.latitude - 51.5074f, 2) + Mathf.Pow(random.longitude + 0.1278f, 2)), 0, 0.5001f);
        }
    }

    [Fact]
    public void SplinesTimersAndVectorMaths()
    {
        // With domain 0..3 and values 0, 1, 0, 1, the knots are reproduced exactly and
        // Evaluate(0.5) is expected to give 0.75.
        Spline spline = new Spline(new List<float> { 0, 1, 2, 3 }, new List<float> { 0, 1, 0, 1 });
        Assert.Equal(1, spline.Evaluate(1), 4);
        Assert.Equal(0, spline.Evaluate(2), 4);
        Assert.Equal(0.75f, spline.Evaluate(0.5f), 4);
        // With h = 0.01, (f(h) − 2f(0) + f(−h)) / h² estimates the second derivative at the first
        // knot, which is expected to be about zero.
        Assert.Equal(0, (spline.Evaluate(0.01f) - 2 * spline.Evaluate(0) + spline.Evaluate(-0.01f)) / 0.0001f, 1);
        float[] domain = { 0, 1, 2 };
        // The scalar spline's length is that of the curve (x, f(x)), so it matches the vector
        // spline through the same points (0,0), (1,1) and (2,3).
        Assert.Equal(3.6611f, new Spline(domain, new float[] { 0, 1, 3 }).ArcLength(), 3);
        SplineVector curve = new SplineVector(domain, new[] { Vector3.zero, new Vector3(1, 1, 0), new Vector3(2, 3, 0) });
        Near(new Vector3(1, 1, 0), curve.Evaluate(1));
        Assert.Equal(3.6611f, curve.ArcLength(), 3);
        SplinePath path = new SplinePath();
        path.m_ControlPoints.AddRange(new[] { Vector3.zero, Vector3.right, new Vector3(2, 1, 0) });
        // For three control points, 11 positions are expected, with the middle point at index 5
        // and the last at index 10.
        List<Vector3> positions = path.GetPositions(4);
        Assert.Equal(11, positions.Count);
        Near(Vector3.right, positions[5]);
        Near(new Vector3(2, 1, 0), positions[10]);

        Assert.Equal(-90, ZenbeRen.SignedAngle(Vector3.forward, Vector3.left), 3);
        Assert.Equal(270, ZenbeRen.Angle360(-90));
        // The y value is ignored, so (3, 4) on the ground plane gives 5.
        Assert.Equal(5, ZenbeRen.HorizontalDistance(Vector3.zero, new Vector3(3, 9, 4)), 4);
        Assert.Equal(1, ZenbeRen.DistanceToLineSegment(new Vector3(1, 1, 0), Vector3.zero, new Vector3(2, 0, 0)), 4);
        // (3, 1) lies past the segment's end, so the distance is taken to (2, 0), which is √2.
        Assert.Equal(Mathf.Sqrt(2), ZenbeRen.DistanceToLineSegment(new Vector3(3, 1, 0), Vector3.zero, new Vector3(2, 0, 0)), 4);
        Near(new Vector3(2, 0, 0), ZenbeRen.ClosestPointOnLineSegment(new Vector3(3, 1, 0), Vector3.zero, new Vector3(2, 0, 0)));
        // Inputs are clamped: 1 is below 2 and gives 2, the midpoint 3.25 gives 1.5, and 9 is
        // above 4.5 and gives 1.
        Assert.Equal(new[] { 2f, 1.5f, 1f }, new[] { 1f, 3.25f, 9f }.Select(d => ZenbeRen.MapToRange(d, 2, 4.5f, 2, 1)));
        Assert.Equal(1, ZenbeRen.BellCurve(0.5f), 4);
        Assert.Equal(1, ZenbeRen.Cosh(1) * ZenbeRen.Cosh(1) - ZenbeRen.Sinh(1) * ZenbeRen.Sinh(1), 4);
        // At t 0 the result is the second point (7), and at t 1 it is the third (9).
        Assert.Equal(7, ZenbeRen.CatmullRom(1, 7, 9, 2, 0));
        Assert.Equal(9, ZenbeRen.CatmullRom(1, 7, 9, 2, 1));

        Timer timer = new Timer();
        Assert.False(timer.hasElapsed);
        timer.Start(1);
        // An update equal to the duration does not yet count as elapsed.
        timer.Update(1);
        Assert.False(timer.hasElapsed);
        timer.Update(0.5f);
        Assert.True(timer.hasElapsed);
        timer.Update(5);
        // Once elapsed, the timer stops accumulating, so an update of 5 leaves timeSinceStart at
        // 1.5.
        Assert.Equal(1.5f, timer.timeSinceStart);
        timer.Stop();
        Assert.False(timer.hasElapsed);
    }
}
