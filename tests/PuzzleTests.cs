/*
 * Plays a two-piece puzzle with the mouse in an AR scene: scatter, drag each piece home, then
 * finish. BuildPuzzle sets up an orthographic camera, a working surface, two physical pieces with
 * snap sounds, and a scatter, a puzzle and a done state. It starts the machine at scatter and
 * reports the target as tracked. MouseAt and Drag turn world points into mouse presses, moves and
 * releases, and step the engine between them.
 */
using UnityEngine;
using Vuforia;
using Xunit;

public class PuzzleTests : ARSceneTest
{
    PuzzlePiece[] m_Pieces = new PuzzlePiece[2];
    ARStatePuzzleScatter m_Scatter;
    ARStatePuzzle m_Puzzle;
    ARStateTimed m_Done;

    void BuildPuzzle()
    {
        // The camera at z = -10 looks along +z at the pieces, which sit at z = -0.5 on a thin 20
        // by 20 surface.
        GameObject cam = Make("camera");
        cam.tag = "MainCamera";
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        cam.transform.position = new Vector3(0, 0, -10);
        BoxCollider surface = Make("surface").AddComponent<BoxCollider>();
        surface.size = new Vector3(20, 20, 0.01f);
        Make("logic").AddComponent<BlueTruckCameraLogic>().m_WorkingSurface = surface;
        for (int i = 0; i < 2; ++i)
        {
            GameObject go = Make("piece" + i);
            go.transform.position = new Vector3(i * 2 - 1, 0, -0.5f);
            go.AddComponent<Rigidbody>();
            go.AddComponent<BoxCollider>();
            go.AddComponent<AudioSource>();
            m_Pieces[i] = go.AddComponent<PuzzlePiece>();
            m_Pieces[i].snapClips = new[] { new AudioClip { length = 1 } };
        }
        BuildTarget();
        m_Scatter = AddState<ARStatePuzzleScatter>("scatter");
        m_Puzzle = AddState<ARStatePuzzle>("puzzle");
        m_Done = AddState<ARStateTimed>("done");
        m_Scatter.m_PuzzlePieces = m_Puzzle.m_PuzzlePieces = m_Pieces;
        m_Scatter.m_NextState = m_Puzzle;
        m_Puzzle.m_NextState = m_Done;
        // The done state moves on only to itself after 100 s, so it stays current for the whole
        // test.
        m_Done.m_TransitionAfter = 100; m_Done.m_NextState = m_Done;
        StartMachine<ARStateMachine>(m_Scatter);
        m_Target.OnTrackerUpdate(TrackableBehaviour.Status.TRACKED);
    }

    // The screen point over a world point, for the orthographic camera at the origin.
    static void MouseAt(Vector3 world)
    {
        // Half the view is 5 units high and 5 times the aspect wide. For example, world (0, 0)
        // maps to the screen centre and world y = 5 maps to the top edge.
        float aspect = (float)Screen.width / Screen.height;
        Input.mousePosition = new Vector3((world.x / (5 * aspect) + 1) * Screen.width / 2, (world.y / 5 + 1) * Screen.height / 2, 0);
    }

    /// <summary>
    /// Press, move and release each get their own step, so the piece sees them in that order.
    /// </summary>
    void Drag(Vector3 from, Vector3 to)
    {
        MouseAt(from);
        Input.SetMouseButton(0, true);
        Engine.Step(0.25f);
        MouseAt(to);
        Engine.Step(0.25f);
        Input.SetMouseButton(0, false);
        Engine.Step(0.25f);
    }

    [Fact]
    public void ScatteredPiecesDraggedHomeFinishThePuzzle()
    {
        BuildPuzzle();
        Assert.True(Input.simulateMouseWithTouches);
        // Scattering is expected to move each piece 0.2 units in the plane, at least 0.06 on each
        // axis, and to set it moving and spinning.
        foreach (PuzzlePiece piece in m_Pieces)
        {
            Vector3 offset = piece.transform.position - piece.origin;
            Assert.Equal(0.2f, offset.magnitude, 3);
            Assert.True(Mathf.Abs(offset.x) >= 0.06f && Mathf.Abs(offset.y) >= 0.06f && offset.z == 0);
            Assert.NotEqual(Vector3.zero, piece.rigidbody.velocity);
            Assert.NotEqual(0, piece.rigidbody.angularVelocity.z);
        }
        // Twelve steps (3 s) leave time for the scatter state to hand over to the puzzle state.
        Steps(12);
        Assert.Same(m_Puzzle, m_Machine.CurrentState());

        // A release about 0.28 units from home snaps the piece: its rigidbody and collider are
        // gone, its snap clip plays, and after 30 steps it rests exactly on its origin.
        Drag(m_Pieces[0].transform.position, m_Pieces[0].origin + new Vector3(0.2f, 0.2f, 0));
        Assert.Null(m_Pieces[0].rigidbody);
        Assert.Null(m_Pieces[0].collider);
        Assert.True(m_Pieces[0].audio.isPlaying);
        Assert.Same(m_Pieces[0].snapClips[0], m_Pieces[0].audio.clip);
        Steps(30);
        Assert.Equal(m_Pieces[0].origin, m_Pieces[0].transform.position);
        Assert.True(m_Pieces[0].hasBeenPlaced());
        Assert.Same(m_Puzzle, m_Machine.CurrentState());

        Drag(m_Pieces[1].transform.position, m_Pieces[1].origin);
        Steps(30);
        Assert.Same(m_Done, m_Machine.CurrentState());
    }

    [Fact]
    public void FarReleaseLeavesThePieceAndAMissPicksNothing()
    {
        BuildPuzzle();
        Steps(12);
        PuzzlePiece piece = m_Pieces[0];
        // A release about 2.8 units from home leaves the piece where it was dropped, keeps its
        // rigidbody, and does not start a move home.
        Vector3 far = piece.origin + new Vector3(-2, 2, 0);
        Drag(piece.transform.position, far);
        Assert.Equal(far.x, piece.transform.position.x, 3);
        Assert.Equal(far.y, piece.transform.position.y, 3);
        Assert.NotNull(piece.rigidbody);
        Assert.False(piece.moveTo);

        // The press at (4, -4) hits no piece, so the drag to the origin moves nothing.
        Drag(new Vector3(4, -4, 0), piece.origin);
        Steps(10);
        Assert.Equal(far.x, piece.transform.position.x, 3);
        Assert.False(piece.hasBeenPlaced());
        Assert.Same(m_Puzzle, m_Machine.CurrentState());
    }
}
