using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the host on a clean engine.
// Every log line is kept; an exception a script threw fails the test unless the test expects it.
public abstract class EngineTest : IDisposable
{
    protected List<string> m_Log = new List<string>();
    protected int m_ExpectedExceptions;
    int m_Exceptions;

    protected EngineTest()
    {
        Engine.Reset();
        // A device whose locale writes decimals with a comma.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Application.RegisterLogCallback((text, stack, type) => { m_Log.Add(text); if (type == LogType.Exception) m_Exceptions++; });
    }

    public void Dispose()
    {
        Engine.Reset();
        Assert.Equal(m_ExpectedExceptions, m_Exceptions);
    }

    protected static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    // A renderer whose materials each carry a texture.
    protected static MeshRenderer Rendered(GameObject go, int materials = 1)
    {
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        Material[] shared = new Material[materials];
        for (int i = 0; i < materials; ++i) shared[i] = new Material(Shader.Find("Diffuse")) { mainTexture = new Texture2D(1, 1) };
        renderer.sharedMaterials = shared;
        return renderer;
    }

    protected static void Steps(int frames, float deltaTime = 0.25f)
    {
        for (int i = 0; i < frames; ++i) Engine.Step(deltaTime);
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(expected == actual, expected.ToString("F3") + " != " + actual.ToString("F3"));
    }

    // A blank PNG's signature and header: enough to tell its width and height.
    protected static byte[] Png(int width, int height)
    {
        byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
        png[18] = (byte)(width >> 8); png[19] = (byte)width;
        png[22] = (byte)(height >> 8); png[23] = (byte)height;
        return png;
    }

    // The user's map content: StreamingAssets/Maps/<name>/data.txt and its tiles, each tile's width
    // firstWidth plus its place in name order, and a .meta file to be skipped.
    protected static void WriteMap(string name, int homeX, int homeY, int width, int height, string sections, string points, int firstWidth, string tiles = "Tiles")
    {
        string dir = Path.Combine(Application.streamingAssetsPath, "Maps", name);
        Directory.CreateDirectory(Path.Combine(dir, tiles));
        File.WriteAllText(Path.Combine(dir, "data.txt"), string.Join("\n", homeX, homeY, width, height, sections, points));
        for (int i = 0; i < width * height; ++i)
            File.WriteAllBytes(Path.Combine(dir, tiles, "tile" + i.ToString("00") + ".png"), Png(firstWidth + i, 16));
        File.WriteAllText(Path.Combine(dir, tiles, "tile00.png.meta"), "meta");
    }

    protected static void NewStreamingAssets()
    {
        Application.streamingAssetsPath = Path.Combine(Path.GetTempPath(), "maps-" + Guid.NewGuid().ToString("N"));
    }
}

// Records the messages an object receives, as a listening script would.
public class Recorder : MonoBehaviour
{
    public List<string> calls = new List<string>();
    void OnStateBegin() { calls.Add("OnStateBegin"); }
    void OnStateEnd() { calls.Add("OnStateEnd"); }
    void Ping() { calls.Add("Ping"); }
    void OnShow() { calls.Add("OnShow"); }
    void OnHide() { calls.Add("OnHide"); }
}
