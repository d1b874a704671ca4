/*
 * Bakes an N by N occupancy grid that extends right and down from this object's position, using
 * one trigger-box tester. Awake creates the tester and fills segmentArray with fresh segments.
 * FixedUpdate then walks the cells column by column: i is the x index, and j is the y index
 * counted downward. The tester is placed on a cell centre and its flag is copied on the next step.
 * When i passes N, finishedBaking is set, and the collision draw helper waits for that flag.
 * SetCollideOnPoint marks a cell from outside without baking.
 */
using UnityEngine;

public class CollisionGridGeneric : MonoBehaviour
{
    //Full grid side size
    [Header("Options")]
    public int N;

    //Square size
    public float granularity;

    //Layers a grid will check
    public LayerMask whatCollidesWith;


    //GRID COLLIDERS
    private GridSegment[,] segmentArray;
    private TesterGridCollision currentTester;

    private System.Collections.Generic.List<GameObject> collideGizmos;


    private void Awake()
    {
        bakeGrid();
    }

    /// <summary>
    /// i and j are the bake cursor; testerPlaced alternates between placing and reading on
    /// successive steps.
    /// </summary>
    private int i, j;
    private bool baking = false;
    private bool finishedBaking = false;
    private bool testerPlaced = false;

    private void FixedUpdate()
    {
        // The bake checks one cell per two physics steps, so an N by N grid takes at least 2*N*N steps;
        // for example N=10 needs about 210 steps counting the row wraps.
        if (!baking) return;

        // The step that wraps j to the next column tests no cell.
        if (j >= N)
        {
            j = 0;
            i++;

            if (i >= N)
            {
                baking = false;
                // This sets finishedBaking to true, because baking was just cleared.
                finishedBaking = !baking;
            }
        }

        else
        {

            // The tester is moved on one step and read on the next, so the value read comes from the
            // trigger events of the new position.
            if (!testerPlaced)
            {
                currentTester.transform.position = getGridSegmentCenter(i, j);
                testerPlaced = true;
                return;
            }
            testerPlaced = false;
            // The tester's flag only changes on trigger enter and exit events, so the value copied
            // here is whatever those events last left.
            segmentArray[i, j].isColliding = currentTester.isColliding;
            if (segmentArray[i, j].isColliding)
            {
                Debug.Log("yo");
            }
            j++;
        }
    }

    private const string gridTesterPath = "construction/GridCollisionTester";
    public void SetCollideOnPoint(int i, int j)
    {
        segmentArray[i, j].isColliding = true;
    }
    private Color gridColor = Color.white;
    private Color collideColor = Color.red;

    private void initTester()
    {
        UnityEngine.Object tester = Resources.Load(gridTesterPath);
        if (currentTester)
        {
            Destroy(currentTester);
        }
        // The tester starts at the grid's top-left corner.
        GameObject testerGameObject = Instantiate(tester, new Vector2(getGridHorizontal(0), getGridVertical(0)), Quaternion.identity) as GameObject;

        currentTester = testerGameObject.GetComponent<TesterGridCollision>();

        if (currentTester == null)
        {
            Debug.Log("AYA");
        }

        BoxCollider2D testerCollider = currentTester.GetComponent<BoxCollider2D>();
        if (testerCollider)
        {
            // The tester's box is sized to exactly one cell, so it overlaps only the cell it sits
            // on.
            testerCollider.size = new Vector2(granularity, granularity);
        }

        // The tester receives the grid's layer mask, so it counts only those layers.
        currentTester.whatIsColliding = whatCollidesWith;
    }

    private void bakeGrid()
    {
        initTester();

        segmentArray = new GridSegment[N, N];

        for (int i = 0; i < N; i++)
        {
            for (int j = 0; j < N; j++)
            {
                segmentArray[i, j] = new GridSegment();
            }
        }

        baking = true;
    }


    //GRID GENERATE

    private void editorDrawGridLines(Color col)
    {
        // N+1 lines are needed to close N cells; the horizontal ones run right from the left edge
        // and are each N*granularity long.
        for (int i = 0; i < N + 1; i++)
        {
            Vector2 gridStart = new Vector2(getGridHorizontal(0), getGridVertical(i));
            Vector2 gridEnd = gridStart + (Vector2.right * N * granularity);

            Debug.DrawLine(gridStart, gridEnd, col);
        }

        for (int j = 0; j < N + 1; j++)
        {
            Vector2 gridStart = new Vector2(getGridHorizontal(j), getGridVertical(0));
            Vector2 gridEnd = gridStart + (Vector2.down * N * granularity);

            Debug.DrawLine(gridStart, gridEnd, col);
        }
    }

    private void editorDrawCollisionCubes(Color col)
    {
        if (segmentArray == null)
        {
            return;
        }

        if (segmentArray.Length == 0 || !finishedBaking)
        {
            return;
        }

        for (int i = 0; i < N; i++)
        {
            for (int j = 0; j < N; j++)
            {
                if (segmentArray[i, j].isColliding)
                {
                    // A colliding cell is marked with a diagonal from its top-left corner to its
                    // bottom-right corner.
                    Debug.DrawLine(new Vector2(getGridHorizontal(i), getGridVertical(j)), getSegmentBottomRightCorner(i, j), collideColor);
                }
            }
        }
    }

    private float getGridHorizontal(int n)
    {
        return ((Vector2)transform.position + (n * granularity) * Vector2.right).x;
    }

    private float getGridVertical(int n)
    {
        // Rows grow downward: with the object at (0,0) and granularity 1, row 3 lies at y = -3.
        return ((Vector2)transform.position + (n * granularity) * Vector2.down).y;
    }

    private Vector2 getGridSegmentCenter(int i, int j)
    {
        // With the object at (0,0) and granularity 1, cell (2,3) is centred at (2.5, -3.5).
        float innerLeftX = getGridHorizontal(i) + granularity / 2;
        float innerTopY = getGridVertical(j) - granularity / 2;

        return new Vector2(innerLeftX, innerTopY);
    }

    private Vector2 getSegmentBottomRightCorner(int i, int j)
    {
        float bottomRightX = getGridHorizontal(i) + granularity;
        float bottomRightY = getGridVertical(j) - granularity;

        return new Vector2(bottomRightX, bottomRightY);
    }
}

/// <summary>
/// One cell's baked result.
/// </summary>
[System.Serializable]
class GridSegment
{
    public bool isColliding;
}
