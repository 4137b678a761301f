/*
 * Simulates and draws a 2D water surface as a chain of spring nodes. SpawnWater builds the node
 * arrays, a LineRenderer for the surface and one quad mesh per edge between nodes. FixedUpdate
 * pulls each node toward _baseHeight, spreads height differences to neighbours and rewrites the
 * line and quads through UpdateMeshes. Update steps a target level up and down every 500 frames
 * and eases _baseHeight toward it, and each level change also reshapes the surface into a sine
 * wave. The arrays stay null until SpawnWater runs from Start.
 */
using UnityEngine;

public class Water2D : MonoBehaviour
{
    /// <summary>
    /// Depth shared by every line point and mesh vertex.
    /// </summary>
    private float _z = -1;
    private float[] _xPositions;
    private float[] _yPositions;
    private float[] _velocities;
    private float[] _accelerations;
    private LineRenderer _body;
    private GameObject[] _meshObjects;
    private Mesh[] _meshes;
    private GameObject[] _colliders;

    /// <summary>
    /// Stiffness, damping and neighbour spread are applied once per FixedUpdate step, not scaled by
    /// time.
    /// </summary>
    private const float _springConstant = 0.02f;
    private const float _damping = 0.06f;
    private const float _spread = 0.05f;

    /// <summary>
    /// _baseHeight is the rest level the springs pull toward, and _targetHeight is where Update
    /// moves it. _bottom floors node heights and forms the lower edge of each quad, and _left is
    /// the x of the first node.
    /// </summary>
    private float _baseHeight;
    private float _targetHeight;
    private float _left;
    private float _bottom;

    public GameObject splash;
    public Material mat;
    public GameObject waterMesh;
    public float mass = 1.0f;
    public float waterLevelSpeed = 0.01f;

    /// <summary>
    /// _frame starts at 99, so the first level change comes after 401 Update calls instead of 500.
    /// waterLevel moves between 0 and 8 in the direction of waterDir.
    /// </summary>
    private int _frame = 99;
    private int waterLevel = 1;
    private int waterDir = 1;
    void Start()
    {
        // Spans 8 units from x = 0 with surface and floor both at 0, giving 40 edges and 41 nodes.
        SpawnWater(0, 8, 0, 0);
    }

    void FixedUpdate()
    {
        for (int i = 0; i < _xPositions.Length; i++)
        {
            // A spring force from the displacement above rest, plus damping proportional to
            // velocity. A node 1 above rest at rest velocity gets an acceleration of -0.02 / mass.
            float force = _springConstant * (_yPositions[i] - _baseHeight) + _velocities[i] * _damping;
            _accelerations[i] = -force / mass;
            // Position advances with the old velocity before this step's acceleration is added. A
            // node is floored at _bottom without its velocity being reset.
            _yPositions[i] += _velocities[i];
            if (_yPositions[i] < _bottom)
            {
                _yPositions[i] = _bottom;
            }
            _velocities[i] += _accelerations[i];
            _body.SetPosition(i, new Vector3(_xPositions[i], _yPositions[i], _z));
        }


        // leftDeltas[i] and rightDeltas[i] hold node i's pull on its left and right neighbour for
        // the current pass.
        float[] leftDeltas = new float[_xPositions.Length];
        float[] rightDeltas = new float[_xPositions.Length];

        // Eight passes per step let a disturbance travel up to eight nodes each FixedUpdate. Each
        // pass first adds the deltas to neighbour velocities, then to neighbour heights.
        for (int j = 0; j < 8; j++)
        {
            for (int i = 0; i < _xPositions.Length; i++)
            {
                // The end nodes only spread inward, since node 0 has no left neighbour and the
                // last node has no right one.
                if (i > 0)
                {
                    // A node higher than its left neighbour raises that neighbour; heights 1 and 0
                    // give a delta of 0.05.
                    leftDeltas[i] = _spread * (_yPositions[i] - _yPositions[i - 1]);
                    _velocities[i - 1] += leftDeltas[i];
                }
                if (i < _xPositions.Length - 1)
                {
                    rightDeltas[i] = _spread * (_yPositions[i] - _yPositions[i + 1]);
                    _velocities[i + 1] += rightDeltas[i];
                }
            }

            // Heights are nudged by this pass's deltas, so the next pass spreads from the new heights.
            for (int i = 0; i < _xPositions.Length; i++)
            {
                if (i > 0)
                {
                    _yPositions[i - 1] += leftDeltas[i];
                }
                if (i < _xPositions.Length - 1)
                {
                    _yPositions[i + 1] += rightDeltas[i];
                }
            }
        }
        

        UpdateMeshes();
    }

    void Update()
    {
        _frame++;
        if (_frame >= 500)
        {
            _frame = 0;
            // The level passed is the value before the step. Starting at 1 and rising, targets run
            // 1 to 8, then 7 down to 0, then 1 upward again, with the direction flipping when the
            // next value reaches 0 or 8.
            SetTargetHead(waterLevel);
            waterLevel += waterDir;
            if (waterLevel <= 0 || waterLevel >= 8)
            {
                waterDir = -waterDir;
            }
        }

        // _baseHeight moves toward the target by waterLevelSpeed per Update call and is clamped so
        // it never passes it. Going from 0 to 1 at 0.01 takes 100 calls.
        if (_targetHeight > _baseHeight)
        {
            _baseHeight += waterLevelSpeed;
            if (_targetHeight < _baseHeight)
            {
                _baseHeight = _targetHeight;
            }
        }
        if (_targetHeight < _baseHeight)
        {
            _baseHeight -= waterLevelSpeed;
            if (_targetHeight > _baseHeight)
            {
                _baseHeight = _targetHeight;
            }
        }
    }

    public void SpawnWater(float left, float width, float top, float bottom)
    {
        // Five edges per rounded unit of width, so width 8 gives 40 edges and 41 nodes; a width
        // under 0.5 gives no edges and a single node.
        int edgecount = Mathf.RoundToInt(width) * 5;
        int nodecount = edgecount + 1;

        // Each call adds another LineRenderer and builds new arrays and meshes rather than reusing
        // earlier ones.
        _body = gameObject.AddComponent<LineRenderer>();
        _body.material = mat;
        _body.material.renderQueue = 1000;
        _body.SetVertexCount(nodecount);
        _body.SetWidth(0.1f, 0.1f);

        _xPositions = new float[nodecount];
        _yPositions = new float[nodecount];
        _velocities = new float[nodecount];
        _accelerations = new float[nodecount];

        _meshObjects = new GameObject[edgecount];
        _meshes = new Mesh[edgecount];

        _baseHeight = top;
        _targetHeight = _baseHeight;
        _bottom = bottom;
        _left = left;

        for (int i = 0; i < nodecount; i++)
        {
            _yPositions[i] = top;
            // Nodes are evenly spaced: for left 0 and width 8 over 40 edges, node i sits at x =
            // 0.2 × i.
            _xPositions[i] = _left + width * i / edgecount;
            _accelerations[i] = 0;
            _velocities[i] = 0;
            _body.SetPosition(i, new Vector3(_xPositions[i], _yPositions[i], _z));
        }

        for (int i = 0; i < edgecount; i++)
        {
            _meshes[i] = new Mesh();

            Vector3[] Vertices = new Vector3[4];
            // Each quad spans from the surface at two adjacent nodes down to _bottom. Vertices 0
            // and 1 form the top edge and 2 and 3 the bottom edge, with matching UVs.
            Vertices[0] = new Vector3(_xPositions[i], _yPositions[i], _z);
            Vertices[1] = new Vector3(_xPositions[i + 1], _yPositions[i + 1], _z);
            Vertices[2] = new Vector3(_xPositions[i], _bottom, _z);
            Vertices[3] = new Vector3(_xPositions[i + 1], _bottom, _z);

            Vector2[] UVs = new Vector2[4];
            UVs[0] = new Vector2(0, 1);
            UVs[1] = new Vector2(1, 1);
            UVs[2] = new Vector2(0, 0);
            UVs[3] = new Vector2(1, 0);

            // Two triangles, 0-1-3 and 3-2-0, cover the quad.
            int[] tris = new int[6] { 0, 1, 3, 3, 2, 0 };
            _meshes[i].vertices = Vertices;
            _meshes[i].uv = UVs;
            _meshes[i].triangles = tris;

            // Each quad gets its own instance of the waterMesh prefab, parented under this object,
            // and the prefab needs a MeshFilter for the mesh assignment.
            _meshObjects[i] = Instantiate(waterMesh, Vector3.zero, Quaternion.identity) as GameObject;
            _meshObjects[i].GetComponent<MeshFilter>().mesh = _meshes[i];
            _meshObjects[i].transform.parent = transform;
        }
    }



    /// <summary>
    /// Rewrites every line point and quad from the current heights. Only vertices change, so the
    /// triangles and UVs set in SpawnWater remain valid.
    /// </summary>
    void UpdateMeshes()
    {
        for (int i = 0; i < _yPositions.Length; i++)
        {
            _body.SetPosition(i, new Vector3(_xPositions[i], _yPositions[i], _z));
        }

        for (int i = 0; i < _meshes.Length; i++)
        {
            Vector3[] Vertices = new Vector3[4];
            Vertices[0] = new Vector3(_xPositions[i], _yPositions[i], _z);
            Vertices[1] = new Vector3(_xPositions[i + 1], _yPositions[i + 1], _z);
            Vertices[2] = new Vector3(_xPositions[i], _bottom, _z);
            Vertices[3] = new Vector3(_xPositions[i + 1], _bottom, _z);

            _meshes[i].vertices = Vertices;
        }
    }

    /// <summary>
    /// Replaces heights outright with one sine period of amplitude 0.3 around _baseHeight, floored
    /// at _bottom, and leaves velocities untouched. With 41 nodes, node 10 is at angle 10/41 × 2π ≈
    /// 1.53, so it sits about 0.3 above base.
    /// </summary>
    void MakeWave()
    {
        for (int i = 0; i < _yPositions.Length; i++)
        {
            float pos = (float)i / (float)_yPositions.Length * Mathf.PI * 2;
            float s = Mathf.Sin(pos) * 0.3f;
            _yPositions[i] = _baseHeight + s;

            if (_yPositions[i] < _bottom)
            {
                _yPositions[i] = _bottom;
            }
        }

        UpdateMeshes();
    }

    /// <summary>
    /// Sets the level that _baseHeight eases toward, but the wave is shaped immediately around the
    /// current _baseHeight, not the new target.
    /// </summary>
    public void SetTargetHead(float h)
    {
        _targetHeight = h;
        MakeWave();
    }
}
