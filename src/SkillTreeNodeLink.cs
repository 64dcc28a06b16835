/*
 * Draws and colours the link between two skill tree nodes. In the editor, Update and
 * UpdateSkillTreeLinks keep a Bezier curve's end points on the two nodes and rebuild its mesh. In
 * play mode, each upgrade change recomputes a glow state from both nodes' ranks. That sets the
 * glow amplitude at once and a target glow value that Update then eases toward. Awake caches the
 * shader property ids that both UpdateLinkState and Update rely on.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SkillTreeNodeLink : MonoBehaviour {
    [SerializeField]
    private BaseSkillTreeNodeData _node1;

    [SerializeField]
    private BaseSkillTreeNodeData _node2;

    [SerializeField]
    private MeshRenderer _mesh;

    [SerializeField]
    private BezierCurve _spline;

    /// <summary>
    /// Glow value that Update moves the material toward: 0 when unlit, and 1 for either lit state.
    /// </summary>
    private float _targetGlow;
    private int _glowShaderId;
    private int _glowAmplitudeId;

    /// <summary>
    /// Glow units per second, so a full change from 0 to 1 takes 0.25 s.
    /// </summary>
    private const float TRANSITION_SPEED = 4.0f;

    public BaseSkillTreeNodeData node1 {
        get { return _node1; }
        set { _node1 = value; }
    }

    public BaseSkillTreeNodeData node2 {
        get { return _node2; }
        set { _node2 = value; }
    }

    private void OnEnable() {
        // The listener is added only in play mode, so enabling the link in the editor never
        // touches upgrade data. The state is also computed right away rather than waiting for the
        // first change event.
        if (Application.isPlaying) {
            UpdateLinkState();
            GameUtil.UpgradeManager.OnUpgradeChanged.AddAction(UpdateLinkState);
        }
    }

    private void OnDisable() {
        if (Application.isPlaying) {
            GameUtil.UpgradeManager.OnUpgradeChanged.RemoveAction(UpdateLinkState);
        }
    }

    /// <summary>
    /// Picks state 2 when both nodes are at max rank, or when one is at max and the other has a
    /// rank between 1 and max minus 1. It picks state 1 when one is at max and the other is at 0,
    /// and state 0 otherwise, including when both are available but neither is maxed. E.g. with max
    /// 3 each, ranks 3 and 1 give 2, ranks 3 and 0 give 1, and ranks 2 and 2 give 0.
    /// </summary>
    private void UpdateLinkState() {
        int state = 0; // default: no glow
        if (_node1.IsAvailable() && _node2.IsAvailable()) {
            int rank1 = _node1.currentRank;
            int rank2 = _node2.currentRank;
            if (rank1 == _node1.maxRank && rank2 == _node2.maxRank) {
                state = 2; // both at max-rank, all-glow
            } else {
                // the state for being partially complete
                if (rank1 == _node1.maxRank || rank2 == _node2.maxRank) {
                    state = 1; // one at max-rank
                }
                if (state == 1) {
                    // a node has max rank, and the other has rank
                    if ((rank1 < _node1.maxRank && rank1 > 0) || (rank2 < _node2.maxRank && rank2 > 0)) {
                        state = 2;
                    }
                }
            }
        }

        // The amplitude is applied immediately, while the glow value itself is eased over time in
        // Update.
        if (state == 0) {
            _mesh.material.SetFloat(_glowAmplitudeId, 0);
            _targetGlow = 0;
        }
        else if (state == 1) {
            _mesh.material.SetFloat(_glowAmplitudeId, 0.04f);
            _targetGlow = 1;
        }
        else if (state == 2) {
            _mesh.material.SetFloat(_glowAmplitudeId, 0.08f);
            _targetGlow = 1;
        }
    }

    /// <summary>
    /// Rebuilds the link's geometry. It strips every BezierSpline and all but the first
    /// BezierCurve, then reuses or adds that curve. The two inner control points are placed at
    /// thirds between the nodes only when the curve is new or restartFromScratch is set, so a
    /// hand-shaped curve keeps its middle. The end points 0 and 3 are always snapped onto the nodes
    /// before the mesh is regenerated.
    /// </summary>
    public void UpdateSkillTreeLinks(bool restartFromScratch = false) {
        if (_node1 == null || _node2 == null) {
            Debug.LogError("Invalid node link: " + this.gameObject.name);
            return;
        }

        BezierSpline[] splines = GetComponents<BezierSpline>();
        for (int i = 0; i < splines.Length; i++) {
            DestroyImmediate(splines[i]);
        }
        BezierCurve[] curves = GetComponents<BezierCurve>();
        for (int i = 1; i < curves.Length; i++) {
            DestroyImmediate(curves[i]);
        }

        _spline = GetComponent<BezierCurve>();

        if (_spline == null || restartFromScratch) {
            if (_spline == null) {
                _spline = this.gameObject.AddComponent<BezierCurve>();
            }
            // E.g. nodes at (0,0) and (3,0) give inner points near (1,0) and (2,0), which makes a
            // straight line.
            _spline.SetBezierPoint(1, Vector3.Lerp(_node1.transform.position, _node2.transform.position, 0.33333f));
            _spline.SetBezierPoint(2, Vector3.Lerp(_node1.transform.position, _node2.transform.position, 0.66666f));
        }
        _spline.SetBezierPoint(0, _node1.transform.position);
        _spline.SetBezierPoint(3, _node2.transform.position);

        // Expects a CreateMeshFromLoopingSpline on the same object as the curve.
        var mesh = _spline.GetComponent<CreateMeshFromLoopingSpline>();
        mesh._centerMesh = true;
        mesh.CreateMesh();

        if (_mesh == null) {
            _mesh = GetComponent<MeshRenderer>();
        }
    }

    /// <summary>
    /// Unity calls this when the component is added or reset in the editor, which pre-fills the
    /// renderer reference.
    /// </summary>
    private void Reset() {
        _mesh = GetComponent<MeshRenderer>();
    }

    private void Awake() {
        _glowShaderId = Shader.PropertyToID("_GlowValue");
        _glowAmplitudeId = Shader.PropertyToID("_GlowAmplitude");
    }

    private void Update() {
        if (_node1 == null || _node2 == null) {
            return;
        }

        // In the editor, the end points follow moved nodes every frame. The distance check
        // converts to Vector2, so only x and y movement counts, and shifts under 0.0001 are
        // ignored.
        if (Application.isPlaying == false) {
            if (_spline != null) {
                bool shouldUpdateMesh = false;
                if (Vector2.Distance(_node1.transform.position, _spline.GetBezierPoint(0)) > 0.0001f) {
                    _spline.SetBezierPoint(0, _node1.transform.position);
                    shouldUpdateMesh = true;
                }
                if (Vector2.Distance(_node2.transform.position, _spline.GetBezierPoint(3)) > 0.0001f) {
                    _spline.SetBezierPoint(3, _node2.transform.position);
                    shouldUpdateMesh = true;
                }
            }
        }
        else {
            float v = _mesh.material.GetFloat(_glowShaderId);
            if (v != _targetGlow) {
                float diff = _targetGlow - v;

                // Steps toward the target by at most deltaTime times 4, clamped to the remaining
                // gap so it lands exactly on the target. At 60 fps that is about 0.067 per frame.
                _mesh.material.SetFloat(_glowShaderId, v + Mathf.Sign(diff) * Mathf.Min(Mathf.Abs(diff), Time.deltaTime * TRANSITION_SPEED));
            }
        }
    }
}
