using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the host on a clean engine.
public abstract class EngineTest : IDisposable
{
    protected EngineTest() { Engine.Reset(); }
    public void Dispose() { Engine.Reset(); }

    protected static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    protected static void Steps(int frames, float deltaTime = 0.25f)
    {
        for (int i = 0; i < frames; ++i) Engine.Step(deltaTime);
    }
}

// Records the messages an object receives, as a listening script would.
public class Recorder : MonoBehaviour
{
    public List<string> calls = new List<string>();
    void OnStateBegin() { calls.Add("OnStateBegin"); }
    void OnStateEnd() { calls.Add("OnStateEnd"); }
    void Ping() { calls.Add("Ping"); }
}
