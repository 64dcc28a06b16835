/*
 * Drives a shared color-lookup effect and tints sprites by where they sit on a line across a room.
 * Start and end points are fractions of the room's size, so (0.5, 0.5) is the room center. Both
 * paths project a position onto the start-to-end line and feed the normalized distance into
 * _curve. In play mode, Update checks each frame whether the player is inside the room's rectangle
 * and, if so, blends the camera's lookup between two LUT textures by that curve value. UpdateColor
 * applies the same gradient to sprites and batched meshes listed by RoomRecoloring components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
public class SectionRecoloring : MonoBehaviour
{
    /// <summary>
    /// Normalized room coordinates: each axis runs 0 to 1 across the room's width or height, mapped
    /// to world space around the room's transform position.
    /// </summary>
    public Vector2 _startPoint;
    public Vector2 _endPoint;
    public Texture2D _startLut;
    public Texture2D _endLut;
    /// <summary>
    /// Hashes of the LUT names last converted, compared with the lookup component's own hashes to
    /// detect when another converter has replaced its table.
    /// </summary>
    private int _startLutHash;
    private int _endLutHash;
    public AnimationCurve _curve;
    /// <summary>
    /// When set, Update keeps _lutIntensity as assigned from outside instead of deriving it from
    /// the player's position.
    /// </summary>
    public bool _manualLutUpdate;
    public float _lutIntensity;

    [System.Serializable]
    public class RecolorSetting
    {
        public string recolorGroup;
        public Color startColor;
        public Color endColor;
        public bool changeAlpha;
    }

    public List<RecolorSetting> _recolorSettings = new List<RecolorSetting>();

    private RoomDefinition _roomDefinition;

    public bool _liveRecoloring;

    private ColorCorrectionLookup _colorLut;

    /// <summary>
    /// True while the player was inside last frame, so one extra update runs after leaving and
    /// writes the intensity once more at the exit position.
    /// </summary>
    private bool _lastFrameUpdate;
    private bool _playerInSection;
    /// <summary>
    /// Set once a conversion has succeeded; later CacheLut calls then do nothing.
    /// </summary>
    private bool _isCached;

    private void CacheLut()
    {
        if (!_isCached)
        {
            if (_colorLut == null && GameUtil.ExplorationCamera != null)
                _colorLut = GameUtil.ExplorationCamera.GetComponent<ColorCorrectionLookup>();

            // Conversion needs the camera's lookup and both textures; if any is missing, _isCached
            // stays false and the next call retries.
            if (_colorLut != null && _startLut != null && _endLut != null)
            {
                _colorLut.Convert(_startLut, _startLut.name, _endLut, _endLut.name, false);
                UpdateLutHashCodes();
                _isCached = true;
            }
        }
    }

    private void OnDisable()
    {
        // Cache LUT on editor exit playmode to prevent GC
        CacheLut();
    }

    private void Start()
    {
        // Cache LUT in start of gameplay to prevent GC
        CacheLut();
    }

    /// <summary>
    /// Finds the room definition once and keeps it: first on this object, then on direct children
    /// in order, then on any descendant, including inactive ones.
    /// </summary>
    private void UpdateRoomDefinition()
    {
        if (_roomDefinition == null)
        {
            _roomDefinition = GetComponent<RoomDefinition>();
 
            if (_roomDefinition == null)
            {
                for (int i = 0; i < transform.childCount && _roomDefinition == null; i++)
                {
                    _roomDefinition = transform.GetChild(i).GetComponent<RoomDefinition>();
                }
            }
        
            if (_roomDefinition == null)
            {
                RoomDefinition[] rds = GetComponentsInChildren<RoomDefinition>(true);
                if (rds.Length > 0)
                {
                    _roomDefinition = rds[0];
                }
            }
        }
    }

    private void Update()
    {
        UpdateRoomDefinition();

        // Runtime only: in edit mode the lookup intensity is never touched here.
        if (_startLut == null || 
            _endLut == null || 
            !Application.isPlaying || 
            _roomDefinition == null)
        {
            return;
        }
        
		// Inside test against the room's axis-aligned rectangle centered on its transform; a point
		// exactly on an edge counts as outside.
		_playerInSection = Mathf.Abs(GameUtil.PlayerObject.transform.position.x - _roomDefinition.transform.position.x) < _roomDefinition._roomWidth/2f && 
                           Mathf.Abs(GameUtil.PlayerObject.transform.position.y - _roomDefinition.transform.position.y) < _roomDefinition._roomHeight/2f;
		
		if (_playerInSection || _lastFrameUpdate)
        {
			if (_playerInSection)
	        {
	            _lastFrameUpdate = true;
	        }
	        else
	        {
	            _lastFrameUpdate = false;
	        }

			if (_colorLut == null)
            {
                _colorLut = GameUtil.ExplorationCamera.GetComponent<ColorCorrectionLookup>();
            }
            
            if (_colorLut != null && _startLut != null && _endLut != null)
            {
                // Re-converts the table first if it was built from other LUTs, so the intensity
                // set below blends this section's pair.
                UpdateLut();
                
                if (!_manualLutUpdate)
                {
                    // Example: start (0, 0.5) and end (1, 0.5) in a room 10 wide centered at the
                    // origin give pivots (-5, 0) and (5, 0).
                    Vector2 pivotPoint 	= _roomDefinition.transform.position + new Vector3((_startPoint.x-0.5f)*_roomDefinition._roomWidth, (_startPoint.y-0.5f)*_roomDefinition._roomHeight);
                    Vector2 pivotPoint2 = _roomDefinition.transform.position + new Vector3((_endPoint.x-0.5f)*_roomDefinition._roomWidth, (_endPoint.y-0.5f)*_roomDefinition._roomHeight);

                    Vector2 u   = pivotPoint2-pivotPoint;
                    float rSqr  = u.sqrMagnitude;
                    float rInv = 1f/rSqr;

                    Vector2 v = (Vector2)GameUtil.PlayerObject.transform.position - pivotPoint;

                    // Projects the player offset onto the start-to-end vector, so localDist is
                    // |dot(v,u)|/|u|². With the pivots above, a player at x=0 gets 0.5 and one at
                    // x=-7 gets 0.2: the sign is lost, so positions behind the start never go
                    // negative.
                    Vector2 proj = (Vector2.Dot(v,u)*rInv)*u;
                    float localDist = Mathf.Sqrt(proj.sqrMagnitude/rSqr);

                    _lutIntensity = _curve.Evaluate(localDist);
                }
                
                _colorLut.intensity = _lutIntensity;
            }
        }
    }

    public void UpdateLutHashCodes()
    {
        _startLutHash = _startLut.name.GetHashCode();
        _endLutHash = _endLut.name.GetHashCode();
    }

    /// <summary>
    /// Conversion is skipped while the lookup's stored hashes still match this section's LUT names,
    /// so repeated frames do no conversion work.
    /// </summary>
    public void UpdateLut()
    {
        if (_colorLut._basedOnHash1 != _startLutHash ||
            _colorLut._basedOnHash2 != _endLutHash)
        {
            _colorLut.Convert(_startLut, _startLut.name, _endLut, _endLut.name, true);
            UpdateLutHashCodes();
        }
    }

    /// <summary>
    /// Bakes the gradient into the colors of each sprite and sprite-batch vertex in groups whose
    /// name matches an entry in _recolorSettings; roomHolder defaults to this object.
    /// </summary>
    public void UpdateColor(Transform roomHolder = null)
    {
        UpdateRoomDefinition();
        
        if (_roomDefinition == null)
            return;

        if (roomHolder == null)
        {
            roomHolder = transform;
        }
        
        RoomRecoloring[] rrs   = roomHolder.GetComponentsInChildren<RoomRecoloring>(true);

        Vector2 pivotPoint 	= _roomDefinition.transform.position + new Vector3((_startPoint.x-0.5f)*_roomDefinition._roomWidth,
                                                                                (_startPoint.y-0.5f)*_roomDefinition._roomHeight);
        Vector2 pivotPoint2 = _roomDefinition.transform.position + new Vector3((_endPoint.x-0.5f)*_roomDefinition._roomWidth,
                                                                                (_endPoint.y-0.5f)*_roomDefinition._roomHeight);
        Vector2 u   = pivotPoint2-pivotPoint;
        float rSqr  = u.sqrMagnitude;

        float rInv = 1f/rSqr;
        
        for (int i = 0; i < rrs.Length; i++)
        {
            RoomRecoloring rr = rrs[i];

            for (int j = 0; j < rr._recolorGroups.Count; j++)
            {
                RoomRecoloring.RecolorGroup group = rr._recolorGroups[j];
                
                // The first setting with the same group name wins; groups with no setting are left
                // unchanged.
                RecolorSetting rs = _recolorSettings.Find(p => p.recolorGroup == group.recolorGroup);
                if (rs == null)
                    continue;
                
                Color sc = rs.startColor;
                Color ec = rs.endColor;

                foreach(var sprite in group.sprites)
                {
                    if (sprite != null)
                    {
                        Vector2 v = (Vector2)sprite.transform.position - pivotPoint;
                        
                        Vector2 proj = (Vector2.Dot(v,u)*rInv)*u;
                        float localDist = Mathf.Sqrt(proj.sqrMagnitude/rSqr);
                        
                        // Alpha comes from the setting only when changeAlpha is set; otherwise the
                        // sprite's current alpha is kept at both ends of the blend.
                        Color
                            startColor  = new Color(sc.r, sc.g, sc.b, rs.changeAlpha ? sc.a : sprite.color.a),
                            endColor    = new Color(ec.r, ec.g, ec.b, rs.changeAlpha ? ec.a : sprite.color.a);

                        sprite.color   = Color.Lerp(startColor, endColor, _curve.Evaluate(localDist));
                    }
                }

                foreach(var sb in group.spriteBatches)
                {
                    if (sb != null)
                    {
                        sb.AwakeBuild();
                              
                        if (sb.GetMesh() != null)
                        {
                            Mesh m          = sb.GetMesh();                            
                            Vector3[] vs    = m.vertices;
                            
                            List<Color32> cs = new List<Color32>(m.colors32);
                            
                            for (int k = 0; k < vs.Length; k++)
                            {
                                Vector3 vc = vs[k];
                                // Vertex positions are offset by the batch's world position only;
                                // its rotation and scale are not applied.
                                Vector2 vcp = vc + sb.transform.position;
                                Vector2 v = vcp - pivotPoint;
                                
                                Vector2 proj = (Vector2.Dot(v,u)*rInv)*u;
                                float localDist = Mathf.Sqrt(proj.sqrMagnitude/rSqr);
                                
                                Color
                                    startColor  = new Color(sc.r, sc.g, sc.b, rs.changeAlpha ? sc.a : cs[k].a / 255f),
                                    endColor    = new Color(ec.r, ec.g, ec.b, rs.changeAlpha ? ec.a : cs[k].a / 255f);
                                // Uses the same curve value as the runtime path, evaluated per
                                // vertex; the new colors go back to the batch in one call after
                                // the loop.
                                cs[k]           = Color.Lerp(startColor, endColor, _curve.Evaluate(localDist));
                            }
                            sb.UpdateColor(cs);
                        }
                    }
                }
            }
        }
    }
}
