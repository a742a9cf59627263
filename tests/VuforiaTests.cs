/*
 * Checks the Vuforia setup behaviours and AR helpers in a faked engine. The tests add components,
 * step the engine once where needed, and assert which cameras, behaviours, materials and children
 * appear or are removed. A wireframe event handler follows tracker status, and a torch button
 * flips the camera device's torch on each click.
 */
using System;
using System.Reflection;
using UnityEngine;
using Vuforia;
using Xunit;

public class VuforiaTests : EngineTest
{
    [Fact]
    public void SetUpAttachesTheBehavioursAndTurnsOffPlaceholders()
    {
        Make("factory").AddComponent<ComponentFactoryStarterBehaviour>();
        // Starting the factory behaviour installs the Vuforia component factory as
        // BehaviourComponentFactory.Instance.
        Assert.IsType<VuforiaBehaviourComponentFactory>(BehaviourComponentFactory.Instance);
        GameObject arCamera = Make("ARCamera");
        arCamera.AddComponent<KeepAliveBehaviour>();
        // KeepAliveBehaviour on the ARCamera is expected to bring a QCARBehaviour and a Camera
        // with it.
        QCARBehaviour qcar = arCamera.GetComponent<QCARBehaviour>();
        Assert.NotNull(arCamera.GetComponent<Camera>());
        // The private Android player field is read by reflection, since it has no public accessor.
        Assert.NotNull(typeof(QCARAbstractBehaviour).GetField("mAndroidUnityPlayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(qcar));
        Assert.NotNull(Make("webcam").AddComponent<WebCamBehaviour>().camera);
        Assert.NotNull(Make("layer").AddComponent<SetBGCameraLayerBehaviour>().camera);
        Type[] types = { typeof(BGRenderingBehaviour), typeof(ImageTargetBehaviour), typeof(MarkerBehaviour), typeof(MultiTargetBehaviour),
            typeof(PropBehaviour), typeof(SmartTerrainBehaviour), typeof(SurfaceBehaviour), typeof(TextRecoBehaviour),
            typeof(UserDefinedTargetBuildingBehaviour), typeof(VirtualButtonBehaviour), typeof(WordBehaviour) };
        GameObject all = Make("all");
        foreach (Type type in types) all.AddComponent(type);
        // Of the eleven types added, six are expected to count as TrackableBehaviour.
        Assert.Equal(6, all.GetComponents<TrackableBehaviour>().Length);

        GameObject placeholder = Make("placeholder");
        // Rendered gives each object the stated number of materials.
        Rendered(placeholder, 1);
        placeholder.AddComponent<MeshFilter>();
        placeholder.AddComponent<TurnOffBehaviour>();
        GameObject word = Make("word");
        Rendered(word, 1);
        Make("Text", word);
        word.AddComponent<TurnOffWordBehaviour>();
        MaskOutBehaviour single = Rendered(Make("single"), 1).gameObject.AddComponent<MaskOutBehaviour>();
        MaskOutBehaviour several = Rendered(Make("several"), 3).gameObject.AddComponent<MaskOutBehaviour>();
        single.maskMaterial = several.maskMaterial = new Material(Shader.Find("DepthMask"));
        Engine.Step(0.1f);
        // After one frame TurnOffBehaviour has removed both the renderer and the mesh filter.
        Assert.Null(placeholder.GetComponent<MeshRenderer>());
        Assert.Null(placeholder.GetComponent<MeshFilter>());
        Assert.Null(word.renderer);
        // TurnOffWordBehaviour also removes the Text child.
        Assert.Equal(0, word.transform.childCount);
        Assert.Same(single.maskMaterial, single.renderer.sharedMaterial);
        // MaskOutBehaviour puts the mask material in every slot and keeps the slot count at three.
        Assert.All(several.renderer.sharedMaterials, m => Assert.Same(several.maskMaterial, m));
        Assert.Equal(3, several.renderer.sharedMaterials.Length);
    }

    [Fact]
    public void WireframeHandlerShowsTheTargetWhileFound()
    {
        GameObject target = Make("target");
        ImageTargetBehaviour trackable = target.AddComponent<ImageTargetBehaviour>();
        trackable.TrackableName = "cover";
        target.AddComponent<WireframeTrackableEventHandler>();
        Rendered(Make("model", target), 1).gameObject.AddComponent<BoxCollider>();
        // The wireframe sits under an inactive parent, and is found and enabled through the
        // includeInactive lookups.
        Make("lines", Make("hidden", target, false)).AddComponent<WireframeBehaviour>().enabled = false;
        Engine.Step(0.1f);
        trackable.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
        // TRACKED turns on the renderer, the collider and the wireframe and logs the found message
        // with the trackable name. NOT_FOUND turns them off and logs the lost message.
        Assert.True(target.GetComponentInChildren<Renderer>().enabled && target.GetComponentInChildren<Collider>().enabled);
        Assert.True(target.GetComponentsInChildren<WireframeBehaviour>(true)[0].enabled);
        Assert.Contains("Trackable cover found", m_Log);
        trackable.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
        Assert.False(target.GetComponentInChildren<Renderer>().enabled || target.GetComponentInChildren<Collider>().enabled);
        Assert.False(target.GetComponentsInChildren<WireframeBehaviour>(true)[0].enabled);
        Assert.Contains("Trackable cover lost", m_Log);
    }

    [Fact]
    public void TorchButtonTogglesTheTorch()
    {
        UIButtonTorch torch = Make("torch").AddComponent<UIButtonTorch>();
        int clicks = 0;
        torch.onClick += () => clicks++;
        torch.SendMessage("OnClick");
        // Each click flips TorchMode and also raises onClick.
        Assert.True(CameraDevice.Instance.TorchMode);
        torch.SendMessage("OnClick");
        Assert.False(CameraDevice.Instance.TorchMode);
        Assert.Equal(2, clicks);
    }
}
