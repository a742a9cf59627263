/*
 * Drives the menu screens through the engine loop and checks what each screen shows and which
 * level it loads. The first test wires a start, tutorial, list and load state under a UI state
 * machine and follows a tap on a list entry to a loaded scene. BuildMenu builds an App, a
 * LevelSceneMapper, a StateMachine and one grid menu under a single inactive root, then activates
 * it and enters the menu state. The two fields m_Grid and m_Back hold the parts that later asserts
 * read, so BuildMenu must run before Buttons or any assert on them.
 */
using System.Collections.Generic;
using System.Linq;
using Levels;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
    /// <summary>
    /// The flow under test runs from start to tutorial to the entry list to the level load, and
    /// each move waits on an animation clip's length.
    /// </summary>
    [Fact]
    public void StartTutorialListAndAnEntryLoadTheExperience()
    {
        // The root stays inactive until every field is set, so no state or the machine starts
        // half-wired.
        GameObject root = Make("menu", null, false);
        UIStateStart start = Make("start", root).AddComponent<UIStateStart>();
        UIStateTutorial tutorial = Make("tutorial", root).AddComponent<UIStateTutorial>();
        UIStateListView list = Make("list", root).AddComponent<UIStateListView>();
        State load = Make("load", root).AddComponent<State>();
        start.m_StateListView = list;
        tutorial.m_NextState = start;
        tutorial.m_Animation = tutorial.gameObject.AddComponent<Animation>();
        // The one-second intro clip sets how long the tutorial lasts before it hands over to the
        // next state.
        tutorial.m_Animation.AddClip(new AnimationClip { length = 1 }, "intro");
        list.m_StateLoad = load;
        list.m_ListViewClipPanel = Make("panel", list.gameObject).AddComponent<UIPanel>();
        MenuListEntry entry = Make("entry", list.gameObject).AddComponent<MenuListEntry>();
        entry.m_Experience = "Gorilla";
        entry.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "MenuListEntry_Select");
        UIStateMachine machine = root.AddComponent<UIStateMachine>();
        machine.m_AutoGenerateIDs = true;
        machine.m_InitialState = start;
        root.SetActive(true);

        // After this first step the start state is expected to be current, with the Tutorial level
        // loaded and the list still hidden.
        Engine.Step(0.25f);
        Assert.Equal("Tutorial", Application.loadedLevelName);
        Assert.True(start.gameObject.activeSelf && !list.gameObject.activeSelf);
        machine.SetState(tutorial.ID);
        Assert.False(start.gameObject.activeSelf);
        // Six steps of 0.25 s give 1.5 s, which is longer than the one-second intro clip, so the
        // tutorial has finished and the list is current.
        Steps(6);
        Assert.Same(list, machine.CurrentState());
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal(new Vector4(0, -130, 0, 260), list.m_ListViewClipPanel.clipRange);

        // The click alone does not change state; the 0.5 s select clip has to finish first, and
        // four steps give 1 s.
        entry.SendMessage("OnClick");
        Assert.Same(list, machine.CurrentState());
        Steps(4);
        Assert.Equal("Gorilla", Application.loadedLevelName);
        Assert.Same(load, machine.CurrentState());
    }

    App m_App;
    LevelSceneMapper m_Mapper;
    UIGridCollection m_Grid;
    UIButtonGoToState m_Back;

    /// <summary>
    /// Builds one menu of type T in a two-level state machine and returns it already current; setup
    /// runs before activation, so any fields it sets are in place when the components start.
    /// </summary>
    T BuildMenu<T>(bool unlockAll, System.Action<T> setup) where T : MenuState
    {
        GameObject root = Make("root", null, false);
        m_App = Make("app", root).AddComponent<App>();
        m_Mapper = Make("mapper", root).AddComponent<LevelSceneMapper>();
        m_Mapper.m_UnlockAll = unlockAll;
        m_App.level = m_Mapper;
        // Four jungle levels and one sea level cover each progress value, so a jungle menu has to
        // skip the sea level, show the locked one and mark the rewarded one.
        m_App.levels = new List<Level>
        {
            new Level { area = "jungle", displayName = "A", scene = "SceneA", progress = Progress.Unlocked },
            new Level { area = "jungle", displayName = "B", scene = "SceneB", progress = Progress.Locked },
            new Level { area = "jungle", displayName = "C", scene = "SceneC", progress = Progress.Rewarded },
            new Level { area = "jungle", displayName = "!", scene = "Secret", progress = Progress.Locked },
            new Level { area = "sea", displayName = "D", scene = "SceneD", progress = Progress.Locked },
        };
        GameObject machine = Make("machine", root);
        T state = Make("state", machine).AddComponent<T>();
        state.m_Columns = 2;
        m_Grid = Make("grid", state.gameObject).AddComponent<UIGridCollection>();
        m_Grid.m_Update = true;
        m_Grid.m_ButtonAreaWidth = 300; m_Grid.m_ButtonAreaHeight = 200;
        // The prefabs root stays inactive, so the button and reward templates never show or run
        // themselves.
        GameObject prefabs = Make("prefabs", null, false);
        m_Grid.m_TemplateButton = Make("button", prefabs);
        m_Grid.m_TemplateButton.AddComponent<UISlicedSprite>();
        m_Grid.m_TemplateButton.AddComponent<BoxCollider>();
        m_Grid.m_TemplateButton.AddComponent<ButtonAction>();
        Make("label", m_Grid.m_TemplateButton).AddComponent<UILabel>();
        m_Grid.m_TemplateRewardIcon = Make("reward", prefabs);
        state.m_BackButton = m_Back = Make("back", state.gameObject).AddComponent<UIButtonGoToState>();
        State home = Make("home", machine).AddComponent<State>();
        StateMachine states = machine.AddComponent<StateMachine>();
        states.m_AutoGenerateIDs = true;
        states.m_InitialState = home;
        setup(state);
        root.SetActive(true);
        // The first step lets the machine enter home; SetState then switches to the menu, and the
        // second step lets it build its grid.
        Engine.Step(0.25f);
        states.SetState(state.ID);
        Engine.Step(0.25f);
        return state;
    }

    ButtonAction[] Buttons() { return m_Grid.GetComponentsInChildren<ButtonAction>(); }

    // A tap as NGUI sends it: OnClick to the collider hit, if any.
    static void Tap(Component button)
    {
        RaycastHit hit;
        // The ray starts one unit in front of the button and runs 10 units along +z, so a button
        // whose collider is disabled is not hit and receives no OnClick.
        if (Physics.Raycast(new Ray(button.transform.position - Vector3.forward, Vector3.forward), out hit, 10)) hit.collider.SendMessage("OnClick");
    }

    [Fact]
    public void LevelMenuListsTheAreaAndUnlocksIt()
    {
        MenuStateLevel menu = BuildMenu<MenuStateLevel>(false, m => { m.m_Area = "jungle"; m.m_ButtonWidthScale = 1; });
        Assert.Same(m_Grid, menu.m_Buttons);
        ButtonAction[] buttons = Buttons();
        // Only the jungle levels appear, with an Unlock button last, and the sea level is left
        // out.
        Assert.Equal(new[] { "A", "B", "C", "Unlock" }, buttons.Select(b => b.label.text));
        Assert.Equal(new[] { true, false, true, true }, buttons.Select(b => b.collider.enabled));
        Assert.Equal(Color.grey, buttons[1].sprite.color);
        // A 300 by 200 area in 2 columns and 2 rows gives 150 by 100 cells, so the fourth button,
        // in column 1 of row 1, centres at (75, -50).
        Near(new Vector3(75, -50, 0), buttons[3].transform.localPosition);
        // The label is one child, so one extra child means the rewarded level C carries a reward
        // icon.
        Assert.Equal(1, buttons[2].transform.childCount - 1);
        Assert.False(m_Back.gameObject.activeSelf);
        Tap(buttons[1]);
        // B is locked, so its collider is off and the tap loads nothing.
        Assert.Equal("", Application.loadedLevelName);

        menu.m_LoadDisplay = Make("loading", null, false);
        // The tap on Unlock is expected to unlock the area and rebuild the grid on the next step,
        // still with four buttons, every one of them enabled.
        Tap(buttons[3]);
        Engine.Step(0.25f);
        buttons = Buttons();
        Assert.Equal(4, buttons.Length);
        Assert.All(buttons, b => Assert.True(b.collider.enabled));
        Assert.All(m_App.levels.Take(4), l => Assert.NotEqual(Progress.Locked, l.progress));
        Assert.Equal(1, buttons[2].transform.childCount - 1);
        Tap(buttons[1]);
        // A tap on a level shows the loading display and then loads that level's scene.
        Assert.True(menu.m_LoadDisplay.activeSelf);
        Assert.Equal("SceneB", Application.loadedLevelName);
    }

    [Fact]
    public void SettingsAndUnlockAll()
    {
        // With m_UnlockAll set, every level, the sea level included, starts out not Locked; the
        // back button is given a target state here and is expected to show.
        MenuStateSettings settings = BuildMenu<MenuStateSettings>(true, s => { s.settings = new List<string> { "Vibration", "Audio" }; m_Back.m_State = s; });
        Assert.All(m_App.levels, l => Assert.NotEqual(Progress.Locked, l.progress));
        ButtonAction[] buttons = Buttons();
        Assert.Equal(new[] { "Vibration", "Audio" }, buttons.Select(b => b.label.text));
        Assert.All(buttons, b => Assert.False(b.collider.enabled));
        // The grid reports six buttons even though only two setting buttons are found.
        Assert.Equal(6, m_Grid.numberOfButtons);
        Assert.True(m_Back.gameObject.activeSelf);
    }
}
