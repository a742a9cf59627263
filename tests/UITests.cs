/*
 * Exercises NGUI-based menu parts. UIWidgetCollection siblings show one at a time, and buttons
 * switch menus, change state machine state, load levels or open URLs. Radio buttons share a static
 * selection that an action button follows. A swipe carousel moves between pages with a dot
 * indicator. A screen fade runs, and a portrait root scales with the screen. Components are built
 * with Make and Widget, driven with SendMessage, and checked after Engine.Step frames.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Closing the generic radio types over Choice gives them their own static selection and deselect
/// event.
/// </summary>
public class Choice : UIRadioButton<Choice> { }
public class ChoiceAction : UIRadioAction<Choice> { }

public class UITests : EngineTest
{
    /// <summary>
    /// Gives every widget a sprite and a collider, since the tests read both to see whether it is
    /// shown and clickable.
    /// </summary>
    static T Widget<T>(string name, GameObject parent) where T : Component
    {
        GameObject go = Make(name, parent);
        go.AddComponent<UISprite>();
        go.AddComponent<BoxCollider>();
        return go.AddComponent<T>();
    }

    [Fact]
    public void CollectionsShowOneSiblingAndButtonsSwitchMenus()
    {
        GameObject root = Make("menus");
        UIWidgetCollection a = Make("a", root).AddComponent<UIWidgetCollection>();
        UIWidgetCollection b = Make("b", root).AddComponent<UIWidgetCollection>();
        UIButtonActivateMenu button = Widget<UIButtonActivateMenu>("button", a.gameObject);
        button.m_CurrentMenu = a; button.m_NextMenu = b;
        button.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { length = 1 }, "press");
        UIGameObject group = Make("group", b.gameObject).AddComponent<UIGameObject>();
        GameObject part = Make("part", group.gameObject);
        Recorder heard = b.gameObject.AddComponent<Recorder>();
        Engine.Step(0.1f);
        // After the first frame only the first sibling, a, is showing. The group under b is
        // hidden, so its part is inactive.
        Assert.True(a.isShowing && !b.isShowing && !b.show);
        Assert.False(part.activeSelf);
        Assert.True(UIWidgetCollection.IsVisible(button) && !UIWidgetCollection.IsVisible(group));

        int clicks = 0;
        button.onClick += () => clicks++;
        button.SendMessage("OnClick");
        Assert.Equal(1, clicks);
        Assert.True(button.animation.isPlaying);
        Assert.True(b.isShowing && !a.isShowing);
        // Hiding a disables the button's sprite and collider, while showing b reactivates the
        // group and its part.
        Assert.False(button.GetComponent<UISprite>().enabled || button.collider.enabled);
        Assert.True(part.activeSelf && group.gameObject.activeSelf);
        // The recorder on b hears OnHide first and OnShow last.
        Assert.Equal("OnShow", heard.calls[heard.calls.Count - 1]);
        Assert.Contains("OnHide", heard.calls);

        button.SetClickable(false);
        Assert.Equal(Color.grey, button.GetComponent<UISprite>().color);

        // The machine starts inactive so m_AutoGenerateIDs is set before it wakes.
        State state = Make("state", Make("machine", null, false)).AddComponent<State>();
        state.transform.parent.gameObject.AddComponent<StateMachine>().m_AutoGenerateIDs = true;
        state.transform.parent.gameObject.SetActive(true);
        UIButtonGoToState goTo = Make("goTo", state.transform.parent.gameObject).AddComponent<UIButtonGoToState>();
        goTo.m_State = state;
        goTo.SendMessage("OnClick");
        Assert.Same(state, state.stateMachine.CurrentState());
        UIButtonLoadLevel load = Widget<UIButtonLoadLevel>("load", root);
        load.m_LevelName = "Menu";
        load.SendMessage("OnClick");
        Assert.Equal("Menu", Application.loadedLevelName);
        // With an empty name, the test expects the level set by the earlier async load to remain
        // the loaded one.
        load.m_LevelName = "";
        Application.LoadLevelAsync("Again");
        load.SendMessage("OnClick");
        Assert.Equal("Again", Application.loadedLevelName);
        UIButtonURL url = Widget<UIButtonURL>("url", root);
        url.m_URL = "http://example.org";
        url.SendMessage("OnClick");
        Assert.Equal("http://example.org", Application.openedURL);
    }

    [Fact]
    public void CollectionsUnderAHiddenParentWaitForIt()
    {
        UIWidgetCollection parent = Make("parent", Make("ui")).AddComponent<UIWidgetCollection>();
        UIWidgetCollection child = Make("child", parent.gameObject).AddComponent<UIWidgetCollection>();
        UIWidgetCollection nested = Make("nested", parent.gameObject).AddComponent<UIWidgetCollection>();
        // With m_HideSiblings off, child and nested do not hide each other.
        nested.m_HideSiblings = child.m_HideSiblings = false;
        UISprite sprite = Make("sprite", child.gameObject).AddComponent<UISprite>();
        Engine.Step(0.1f);
        nested.HideUI();
        parent.HideUI();
        child.HideUI();
        // Showing a collection under a hidden parent marks it to show but keeps it hidden until
        // the parent is shown.
        child.ShowUI();
        Assert.True(child.show && !child.isShowing && !sprite.enabled);
        parent.ShowUI();
        Assert.True(child.isShowing && sprite.enabled);
        // Nested was hidden on its own, so showing the parent does not bring it back.
        Assert.False(nested.isShowing);
    }

    [Fact]
    public void RadioButtonsSelectOneAndTheirActionFollows()
    {
        UIWidgetCollection group = Make("group", Make("ui")).AddComponent<UIWidgetCollection>();
        Choice[] choices = new Choice[3];
        for (int i = 0; i < 3; ++i)
        {
            choices[i] = Widget<Choice>("choice" + i, group.gameObject);
            choices[i].m_SelectedIcon = Make("check", choices[i].gameObject).AddComponent<UISprite>();
        }
        ChoiceAction action = Widget<ChoiceAction>("go", group.gameObject);
        // The action outside the group stays disabled as well.
        ChoiceAction outside = Widget<ChoiceAction>("add", null);
        int deselects = 0;
        // onDeselect is static, so the count adds up over every Choice.
        Choice.onDeselect += () => deselects++;
        Engine.Step(0.1f);
        Assert.All(choices, c => Assert.False(c.m_SelectedIcon.enabled));
        Assert.False(action.collider.enabled || outside.collider.enabled);

        choices[0].SendMessage("OnClick");
        choices[1].SendMessage("OnClick");
        Assert.Same(choices[1], Choice.currentSelection);
        Assert.True(choices[1].m_SelectedIcon.enabled && !choices[0].m_SelectedIcon.enabled);
        Assert.True(action.collider.enabled);
        Assert.Same(choices[1], action.selected);

        // Clicking the selected choice again clears the selection and fires onDeselect once.
        choices[1].SendMessage("OnClick");
        Assert.Null(Choice.currentSelection);
        Assert.Equal(1, deselects);
        Assert.False(action.collider.enabled || choices[1].m_SelectedIcon.enabled);

        choices[2].SendMessage("OnClick");
        // Hiding and showing the group resets the selection and the action.
        group.HideUI();
        group.ShowUI();
        Assert.True(Choice.currentSelection == null && action.selected == null && !action.collider.enabled);
        Assert.All(choices, c => Assert.False(c.m_SelectedIcon.enabled));
        choices[1].SendMessage("OnClick");
        Assert.True(action.collider.enabled);
        group.HideUI();
        // Selecting while the group is hidden does not enable the action.
        choices[0].SelectItem();
        Assert.False(action.collider.enabled);
        Choice.Deselect();
        Assert.Null(Choice.currentSelection);
    }

    [Fact]
    public void SwipeSelectsTheNextPageAndItsDot()
    {
        Camera camera = Make("camera").AddComponent<Camera>();
        camera.orthographic = true; camera.orthographicSize = 360;
        camera.transform.position = new Vector3(0, 0, -10);
        UICamera.mainCamera = camera;
        // The last touch is placed at the screen centre before the swipe.
        UICamera.lastTouchPosition = new Vector2(Screen.width / 2, Screen.height / 2);
        GameObject carousel = Make("carousel");
        carousel.AddComponent<AudioSource>().clip = new AudioClip { length = 1 };
        UISwipeActivator swipe = carousel.AddComponent<UISwipeActivator>();
        for (int i = 0; i < 3; ++i)
        {
            UIButtonURL page = Widget<UIButtonURL>("page" + i, carousel);
            page.transform.localPosition = new Vector3(i * 100, 0, 0);
            page.m_URL = "page" + i;
        }
        GameObject dots = Make("dots");
        UISwipePageIndicator indicator = dots.AddComponent<UISwipePageIndicator>();
        indicator.m_Slider = swipe;
        indicator.m_ActiveDot = Make("active", dots).AddComponent<UISprite>();
        for (int i = 0; i < 3; ++i) Make("dot" + i, dots).AddComponent<UISprite>().transform.position = new Vector3(i * 10, -50, 0);
        Engine.Step(0.1f);
        Assert.Equal(0, swipe.selectionIndex);

        swipe.SendMessage("OnPress", true);
        // The drag does not change the selection until the press is released.
        swipe.SendMessage("OnDrag", new Vector2(-30, 5));
        Engine.Step(0.1f);
        Assert.Equal(0, swipe.selectionIndex);
        swipe.SendMessage("OnPress", false);
        Engine.Step(0.1f);
        // On release a 30-unit drag to the left moves to page 1, plays the carousel's sound, and
        // puts the active dot on dot1 at (10, −50).
        Assert.Equal(1, swipe.selectionIndex);
        Assert.True(carousel.audio.isPlaying);
        Near(new Vector3(10, -50, 0), indicator.m_ActiveDot.transform.position);
        Steps(60, 0.1f);
        // After 6 s the selected page is expected to be centred at x 0.
        Assert.InRange(swipe.selected.transform.localPosition.x, -0.5f, 0.5f);

        // A click on the carousel opens the selected page's URL.
        swipe.SendMessage("OnClick");
        Assert.Equal("page1", Application.openedURL);

        swipe.SendMessage("OnPress", true);
        // A 10-unit drag the other way leaves the selection at 1.
        swipe.SendMessage("OnDrag", new Vector2(10, 0));
        swipe.SendMessage("OnPress", false);
        Steps(30, 0.1f);
        Assert.Equal(1, swipe.selectionIndex);
    }

    [Fact]
    public void ScreenFadesAndThePortraitRootScales()
    {
        UISprite sprite = Make("fade").AddComponent<UISprite>();
        ScreenFade fade = sprite.gameObject.AddComponent<ScreenFade>();
        // FadeUp starts at alpha 1 and reaches 0 over the given time. After 0.5 s the alpha is
        // 0.5, and at the end the sprite is disabled.
        fade.FadeUp(1);
        Assert.Equal(1, sprite.color.a);
        Steps(2, 0.25f);
        Assert.Equal(0.5f, sprite.color.a, 3);
        Steps(3, 0.25f);
        Assert.True(sprite.color.a == 0 && !sprite.enabled);
        // FadeDown reaches full alpha within 0.75 s and turns the sprite back on.
        fade.FadeDown(0.5f);
        Steps(3, 0.25f);
        Assert.True(sprite.color.a == 1 && sprite.enabled);
        fade.FadeUp(1);
        Engine.Step(0.25f);
        // SetBlack during a fade forces alpha 1 and stops the fade.
        fade.SetBlack();
        Steps(5, 0.25f);
        Assert.True(sprite.color.a == 1 && sprite.enabled);

        UIRootPortrait root = Make("root").AddComponent<UIRootPortrait>();
        Screen.width = 1080; Screen.height = 1920;
        Engine.Step(0.1f);
        // In portrait, 2 × 1080 / 1920 / 512 = 0.002197265625. In landscape the scale is 2 / 512 =
        // 0.00390625.
        Assert.Equal(2f * 1080 / 1920 / 512, root.transform.localScale.x, 6);
        Screen.width = 1920; Screen.height = 1080;
        Engine.Step(0.1f);
        Assert.Equal(2f / 512, root.transform.localScale.y, 6);
    }
}
