// Plays the engine's part for an AR experience: builds an image target whose child holds an
// ARStateMachine with three timed states, then steps frames while the tracker finds, loses and
// finds the target again.
using System;
using System.Globalization;
using UnityEngine;
using Vuforia;

static class Program
{
    static void Main(string[] args)
    {
        // Optional arguments are the target name (default "cover") and the value each state gets
        // as m_TransitionAfter (default 2), parsed with the invariant culture so "1.5" reads the
        // same on every machine.
        string targetName = args.Length > 0 ? args[0] : "cover";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 2f;

        GameObject target = new GameObject(targetName);
        // Unity holds back Awake on an inactive object until it is activated, so the machine's
        // fields below are all set before it wakes at SetActive(true).
        target.SetActive(false);
        ImageTargetBehaviour trackable = target.AddComponent<ImageTargetBehaviour>();
        trackable.TrackableName = targetName;
        target.AddComponent<ARTrackableEventHandler>();
        GameObject machineObject = new GameObject("experience");
        machineObject.transform.parent = target.transform;
        AudioSource audio = machineObject.AddComponent<AudioSource>();
        Animation animation = machineObject.AddComponent<Animation>();

        string[] texts = { "The gorilla wakes up", "Planes circle the tower", "The gorilla roars" };
        ARStateTimed[] states = new ARStateTimed[texts.Length];
        for (int i = 0; i < texts.Length; ++i)
        {
            GameObject stateObject = new GameObject("state" + (i + 1));
            stateObject.transform.parent = machineObject.transform;
            states[i] = stateObject.AddComponent<ARStateTimed>();
            states[i].m_CustomText = texts[i];
            states[i].m_TransitionAfter = seconds;
        }
        // Each state points to the next one, and Math.Min makes the last point to itself: with
        // three states, i = 2 gives states[2].
        for (int i = 0; i < states.Length; ++i) states[i].m_NextState = states[Math.Min(i + 1, states.Length - 1)];

        ARStateMachine machine = machineObject.AddComponent<ARStateMachine>();
        machine.m_AutoGenerateIDs = true;
        machine.m_AudioSource = audio;
        machine.m_Animation = animation;
        machine.m_InitialState = states[0];
        // Prints the time, the state's object name and its custom text each time a state begins;
        // the cast to ARState is how the text is reached.
        machine.onStateBegin += id => Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "[{0,6:0.00} s] {1}: {2}", Time.time, machine.GetState(id).name, ((ARState)machine.GetState(id)).m_CustomText));
        target.SetActive(true);

        const float frame = 1f / 30f;
        // One frame runs Start, where ARTrackableEventHandler registers with the trackable, so it
        // hears the TRACKED report that follows.
        Engine.Step(frame);
        Console.WriteLine("Tracker: " + targetName + " TRACKED");
        trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
        bool lost = false;
        // Stops once the last state is current, or after 10000 frames (about 333 s at 30 fps) if
        // it never gets there.
        for (int i = 0; i < 10000 && machine.CurrentState() != states[states.Length - 1]; ++i)
        {
            Engine.Step(frame);
            // Loses the target only once, in the second state, at the first frame from 1.5 ×
            // seconds on: with the default 2 s, that is from 3 s.
            if (!lost && machine.CurrentState() == states[1] && Time.time >= seconds * 1.5f)
            {
                lost = true;
                Console.WriteLine("Tracker: " + targetName + " NOT_FOUND");
                trackable.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
                // 30 frames of 1/30 s keep the target lost for 1 s, which the next line prints as
                // 1.00.
                for (int j = 0; j < 30; ++j) Engine.Step(frame);
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Tracker: {0} TRACKED (after {1:0.00} s lost, still in {2})",
                    targetName, 30 * frame, machine.CurrentState().name));
                trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
            }
        }
        // Destroys the scene and resets the engine's time, input, screen and application state.
        Engine.Reset();
    }
}
