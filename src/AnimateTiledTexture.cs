/*
 * Plays a sprite-sheet flipbook by stepping the main texture offset through a grid of m_uvTileX by
 * m_uvTileY tiles. It can also scroll the texture, fade a tint, ping-pong position and scale,
 * spin, or face the camera. Play resets the per-run timers and starts one coroutine per enabled
 * effect. Awake must have run first, since it captures the origin position and scale that Play
 * restores. Every coroutine stops once it finds the renderer disabled, so hiding it, as ObjectLife
 * and the Once end of updateTiling do, halts all effects until Play enables it again.
 */
using System.Collections;
using UnityEngine;

public class AnimateTiledTexture : MonoBehaviour
{
    //-------------------------------------------
    //public
    //-------------------------------------------
    public float _framesPerSecond = 10;
    /// <summary>
    /// Grid columns and rows; frame index i shows column i % m_uvTileX and row i / m_uvTileX.
    /// </summary>
    public int m_uvTileX = 2;
    public int m_uvTileY = 2;
    /// <summary>
    /// Each tick adds 1 / _framesPerSecond times this speed to the offset, so 0.5 at 10 fps moves
    /// it 0.05 per tick.
    /// </summary>
    public float m_fScrollSpeedX;
    public float m_fScrollSpeedY;
    public bool AnimPositionOneshot;
    public float AnimPositionSecond;
    public Vector3 AnimMaxPosition = Vector3.zero;
    /// <summary>
    /// Ticks per second for the plain spin, each turning AnimRotateValue * 0.1 degrees; in
    /// billboard mode it only gates the spin and AnimRotateValue is the step.
    /// </summary>
    public float AnimRotatePerSecond;
    public float AnimRotateValue;
    public ERotateAxis AnimRotateAxis = ERotateAxis.Up;
    /// <summary>
    /// Only compared with none here: any other value selects the camera-facing loop, which then
    /// takes precedence over the plain spin.
    /// </summary>
    public EBillboard_type BillboardAxis;
    public Vector2 BillboardRandRotX;
    public Vector2 BillboardRandRotY;
    public Vector2 BillboardRandRotZ;

    public bool AnimScaleOneshot;
    public float AnimFadeScaleTime;
    public Vector3 AnimScaleMultiple = new Vector3(1, 1, 1);

    public bool AnimColorOneshot;
    public float AnimColorTime;
    public Color[] AnimColor;

    /// <summary>
    /// Seconds after Play before ObjectLife hides the renderer; 0 means no timer, and it also lets
    /// a Once run hide the renderer when its frames end.
    /// </summary>
    public float DisableObjTime;
    public EPlayType PlayType;
    public bool _playOnEnable = true;
    public bool _UseRandomUV;

    private int _index; // texture index does not have to be sequential. select any frame desired
    private Vector2 _textureSize = Vector2.zero;
    private bool _isPlaying;
    private Vector3 OriginPosition = Vector3.zero;
    private Vector3 OriginScale = Vector3.zero;
    private Vector3 YRot;
    private Vector3 BillBoardRotate;
    private int AnimColorCount;
    private Color OldColor;
    private float TempAnimColorTime;
    private float TempDisableObjTime;
    private float TempScaleTime;
    private float TempScrollSpeedX;
    private float TempScrollSpeedY;

    public void Play()
    {
        // A new Play while running restarts every effect instead of stacking a second set of
        // coroutines.
        if (_isPlaying)
        {
            StopAllCoroutines();
            _isPlaying = false;
        }

        GetComponent<Renderer>().enabled = true;
        BillBoardRotate.x = Random.Range(BillboardRandRotX.x, BillboardRandRotX.y);
        BillBoardRotate.y = Random.Range(BillboardRandRotY.x, BillboardRandRotY.y);
        BillBoardRotate.z = Random.Range(BillboardRandRotZ.x, BillboardRandRotZ.y);
        TempDisableObjTime = DisableObjTime;
        TempScaleTime = AnimFadeScaleTime;
        TempScrollSpeedX = m_fScrollSpeedX;
        TempScrollSpeedY = m_fScrollSpeedY;

        // OldColor starts equal to the first entry, so the first color segment holds that color
        // before fading to the next.
        if (AnimColor.Length > 0)
        {
            AnimColorCount = 0;
            OldColor = AnimColor[AnimColorCount];
        }

        // Playback starts at index m_uvTileX, which is row 1 of the grid, not frame 0. A single row
        // has no row 1, so it starts at 0.
        _index = m_uvTileY > 1 ? m_uvTileX : 0;
        StartCoroutine(updateTiling());
        StartCoroutine(ObjectLife());

        //AnimColor
        if (AnimColorCount < AnimColor.Length && AnimColorTime > 0)
        {
            StartCoroutine(ApplyAnimColor());
        }

        // Position and scale go back to the values captured in Awake, so a replay starts from the
        // same pose.
        if (AnimPositionSecond > 0)
        {
            transform.localPosition = OriginPosition;
            StartCoroutine(updateTilePosition());
        }

        //AnimScale
        if (AnimFadeScaleTime > 0)
        {
            transform.localScale = OriginScale;
            StartCoroutine(ChangeScale());
        }

        if (BillboardAxis > 0)
        {
            StartCoroutine(UpdateBillboard());
        }
        else if (AnimRotatePerSecond > 0)
        {
            StartCoroutine(updateTileRotation());
        }
    }

    private void Awake()
    {
        OriginScale = transform.localScale;
        OriginPosition = transform.localPosition;
        // Each tile is 1/m_uvTileX by 1/m_uvTileY of the texture; a 2 by 2 grid gives a texture
        // scale of 0.5 by 0.5.
        _textureSize = new Vector2(1.0f / m_uvTileX, 1.0f / m_uvTileY);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", _textureSize);
    }

    private void OnEnable()
    {
        // Only _textureSize is recomputed here; the material keeps the scale Awake set. Awake runs
        // before the first OnEnable, so the origin pose is known when Play runs.
        _textureSize = new Vector2(1.0f / m_uvTileX, 1.0f / m_uvTileY);
        if (_playOnEnable)
        {
            Play();
        }
    }

    /* Set the UV coordinates to display current frame    */
    private IEnumerator updateTiling()
    {
        _isPlaying = true;
        // checkAgainst is the end of the current pass: all tiles at first, then only the first
        // row's count in Once mode.
        var checkAgainst = m_uvTileY * m_uvTileX;
        while (true)
        {
            if (!gameObject.GetComponent<Renderer>().enabled)
            {
                yield break;
            }

            // The offset is applied before the range check, so the index that reaches checkAgainst
            // is shown for one tick before the wrap.
            ApplyOffset();

            if (_index >= checkAgainst)
            {
                _index = 0;
                if (PlayType == EPlayType.Once)
                {
                    // The second wrap in Once mode ends playback; with a single row checkAgainst
                    // already equals m_uvTileX, so Once ends at the first wrap.
                    if (checkAgainst == m_uvTileX)
                    {
                        if (TempDisableObjTime <= 0)
                        {
                            gameObject.GetComponent<Renderer>().enabled = false;
                        }

                        _isPlaying = false;
                        yield break;
                    }

                    // The first wrap narrows the pass to m_uvTileX indices, so Once plays one
                    // short extra pass before stopping.
                    checkAgainst = m_uvTileX;
                }
            }

            // Advance to next index
            if (_UseRandomUV)
            {
                // Random.Range with int bounds excludes the upper one, so this picks 0 through
                // checkAgainst; drawing checkAgainst makes the next tick show it and wrap.
                _index = Random.Range(0, checkAgainst + 1);
            }
            else
            {
                _index++;
            }

            yield return new WaitForSeconds(1.0f / _framesPerSecond);
        }
    }

    private void ApplyOffset()
    {
        if (TempScrollSpeedX > 1000)
        {
            TempScrollSpeedX = 0;
        }

        if (TempScrollSpeedY > 1000)
        {
            TempScrollSpeedY = 0;
        }

        TempScrollSpeedX += 1.0f / _framesPerSecond * m_fScrollSpeedX;
        TempScrollSpeedY += 1.0f / _framesPerSecond * m_fScrollSpeedY;

        // x is the column fraction (i % m_uvTileX) / m_uvTileX and y is 1 minus the row fraction.
        // In a 2 by 2 grid index 3 gives (0.5, 0.5) and index 1 gives (0.5, 1), which the next
        // check turns into 0.
        var offset = new Vector2((float)_index / m_uvTileX - _index / m_uvTileX,
            1 - (float)(_index / m_uvTileX) / m_uvTileY);

        if (offset.y == 1f)
        {
            offset.y = 0f;
        }

        // This centering adds 0 while _textureSize is exactly one tile, as Awake and OnEnable set
        // it.
        offset.x += (1.0f / m_uvTileX - _textureSize.x) / 2.0f;
        offset.y += (1.0f / m_uvTileY - _textureSize.y) / 2.0f;

        offset.x += TempScrollSpeedX;
        offset.y += TempScrollSpeedY;

        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
    }

    private IEnumerator ApplyAnimColor()
    {
        if (AnimColor.Length > 0)
        {
            // Each entry gets an equal share: 3 colors over 3 s give 1 s per fade.
            TempAnimColorTime = AnimColorTime / AnimColor.Length;
        }

        var FadeColorMaxTime = TempAnimColorTime;

        var OldTime = Time.time;
        while (true)
        {
            if (!gameObject.GetComponent<Renderer>().enabled)
            {
                yield break;
            }

            // The weight runs from 1 to 0 as the timer drains, so each segment fades from OldColor
            // to AnimColor[AnimColorCount]; it is taken before the timer is reduced.
            var lerpedColor = Color.Lerp(AnimColor[AnimColorCount], OldColor, TempAnimColorTime / FadeColorMaxTime);

            // Timers use elapsed Time.time, not the nominal wait, so a slow frame shortens the
            // remaining time by its real length.
            TempAnimColorTime -= Time.time - OldTime;
            OldTime = Time.time;

            if (TempAnimColorTime <= 0)
            {
                OldColor = AnimColor[AnimColorCount];
                TempAnimColorTime = FadeColorMaxTime;
                AnimColorCount++;

                if (AnimColorCount >= AnimColor.Length)
                {
                    AnimColorCount = 0;
                    if (AnimColorOneshot)
                    {
                        GetComponent<Renderer>().material.SetColor("_TintColor", AnimColor[AnimColor.Length - 1]);
                        yield break;
                    }
                }
            }

            GetComponent<Renderer>().material.SetColor("_TintColor", lerpedColor);
            yield return new WaitForSeconds(1.0f / _framesPerSecond);
        }
    }

    private IEnumerator ObjectLife()
    {
        var OldTime = Time.time;
        var DisableObjMaxTime = DisableObjTime;
        TempDisableObjTime = DisableObjTime;
        // A DisableObjTime of 0 means no lifetime; a negative one hides the renderer on the first
        // tick.
        if (DisableObjMaxTime == 0)
        {
            yield break;
        }

        while (true)
        {
            if (!gameObject.GetComponent<Renderer>().enabled)
            {
                yield break;
            }

            if (TempDisableObjTime <= 0)
            {
                gameObject.GetComponent<Renderer>().enabled = false;
                _isPlaying = false;
                yield break;
            }

            TempDisableObjTime -= Time.time - OldTime;
            OldTime = Time.time;
            yield return new WaitForSeconds(1.0f / _framesPerSecond);
        }
    }

    private IEnumerator UpdateBillboard()
    {
        while (true)
        {
            if (!gameObject.GetComponent<Renderer>().enabled)
            {
                yield break;
            }

            SetBillboard();

            yield return new WaitForSeconds(0.01f);
        }
    }

    private void SetBillboard()
    {
        var target = Camera.main.transform;
        // LookAt resets the orientation each tick, so the extra turn comes only from
        // BillBoardRotate: a spin of z * 0.1 degrees about forward, z growing each tick, when
        // AnimRotatePerSecond is above 0, otherwise the fixed random Euler angles drawn in Play.
        transform.LookAt(target);
        if (AnimRotatePerSecond > 0)
        {
            // The spin builds by AnimRotateValue every 0.01 s tick and wraps to 0 past 3600, which
            // the 0.1 scale below turns into one full turn.
            BillBoardRotate.z += AnimRotateValue;
            if (BillBoardRotate.z > 3600)
            {
                BillBoardRotate.z = 0;
            }

            transform.Rotate(transform.forward, BillBoardRotate.z * 0.1f, Space.World);
        }
        else
        {
            transform.Rotate(BillBoardRotate);
        }
    }

    private IEnumerator updateTileRotation()
    {
        while (true)
        {
            if (!gameObject.GetComponent<Renderer>().enabled)
            {
                yield break;
            }

            // Right is the fallback for any other value. A value of 10 at 20 ticks per second
            // turns about 20 degrees a second about that world-space object axis.
            if (AnimRotateAxis == ERotateAxis.Forward)
            {
                transform.Rotate(transform.forward, AnimRotateValue * 0.1f, Space.World);
            }
            else if (AnimRotateAxis == ERotateAxis.Up)
            {
                transform.Rotate(transform.up, AnimRotateValue * 0.1f, Space.World);
            }
            else
            {
                transform.Rotate(transform.right, AnimRotateValue * 0.1f, Space.World);
            }

            yield return new WaitForSeconds(1.0f / AnimRotatePerSecond);
        }
    }

    private IEnumerator ChangeScale()
    {
        var OldTime = Time.time;
        var bSwitch = true;
        // The scale Play just reset to OriginScale is the small end; ScaleMax multiplies it per
        // axis, so a multiple of (2,2,2) on scale 1 gives 2.
        var ScaleMin = transform.localScale;
        var ScaleMax = new Vector3(ScaleMin.x * AnimScaleMultiple.x, ScaleMin.y * AnimScaleMultiple.y,
            ScaleMin.z * AnimScaleMultiple.z);
        // Each leg takes half the period: AnimFadeScaleTime 2 gives 1 s growing and 1 s shrinking.
        TempScaleTime = AnimFadeScaleTime / 2;
        var FadeScaleMaxTime = TempScaleTime;

        while (true)
        {
            if (!gameObject.GetComponent<Renderer>().enabled)
            {
                yield break;
            }

            if (TempScaleTime <= 0)
            {
                if (AnimScaleOneshot)
                {
                    transform.localScale = ScaleMax;
                    yield break;
                }

                TempScaleTime = FadeScaleMaxTime;
                bSwitch = !bSwitch;
            }

            // With bSwitch true the weight falls from 1 to 0, moving from ScaleMin to ScaleMax;
            // the false branch goes back, and one-shot stops after the first leg.
            if (bSwitch)
            {
                transform.localScale = new Vector3(Mathf.Lerp(ScaleMax.x, ScaleMin.x, TempScaleTime / FadeScaleMaxTime),
                    Mathf.Lerp(ScaleMax.y, ScaleMin.y, TempScaleTime / FadeScaleMaxTime),
                    Mathf.Lerp(ScaleMax.z, ScaleMin.z, TempScaleTime / FadeScaleMaxTime));
            }
            else
            {
                transform.localScale = new Vector3(Mathf.Lerp(ScaleMin.x, ScaleMax.x, TempScaleTime / FadeScaleMaxTime),
                    Mathf.Lerp(ScaleMin.y, ScaleMax.y, TempScaleTime / FadeScaleMaxTime),
                    Mathf.Lerp(ScaleMin.z, ScaleMax.z, TempScaleTime / FadeScaleMaxTime));
            }

            TempScaleTime -= Time.time - OldTime;
            OldTime = Time.time;
            yield return new WaitForSeconds(1.0f / _framesPerSecond);
        }
    }

    private IEnumerator updateTilePosition()
    {
        var OldTime = Time.time;

        var bSwitch = true;

        // PosMax is AnimMaxPosition added to the local start position, so the move is relative to
        // where Awake found the object.
        var PosMax = AnimMaxPosition + OriginPosition;

        var TempPosTime = AnimPositionSecond / 2;
        var FadePosMaxTime = TempPosTime;

        while (true)
        {
            if (!gameObject.GetComponent<Renderer>().enabled)
            {
                yield break;
            }

            // Same ping-pong as ChangeScale: the first leg moves out to PosMax, one-shot stops
            // there, otherwise the direction flips each half period.
            if (TempPosTime <= 0)
            {
                if (AnimPositionOneshot)
                {
                    transform.localPosition = PosMax;
                    yield break;
                }

                TempPosTime = FadePosMaxTime;
                bSwitch = !bSwitch;
            }

            if (bSwitch)
            {
                transform.localPosition = new Vector3(
                    Mathf.Lerp(PosMax.x, OriginPosition.x, TempPosTime / FadePosMaxTime),
                    Mathf.Lerp(PosMax.y, OriginPosition.y, TempPosTime / FadePosMaxTime),
                    Mathf.Lerp(PosMax.z, OriginPosition.z, TempPosTime / FadePosMaxTime));
            }
            else
            {
                transform.localPosition = new Vector3(
                    Mathf.Lerp(OriginPosition.x, PosMax.x, TempPosTime / FadePosMaxTime),
                    Mathf.Lerp(OriginPosition.y, PosMax.y, TempPosTime / FadePosMaxTime),
                    Mathf.Lerp(OriginPosition.z, PosMax.z, TempPosTime / FadePosMaxTime));
            }

            TempPosTime -= Time.time - OldTime;
            OldTime = Time.time;
            yield return new WaitForSeconds(1.0f / _framesPerSecond);
        }
    }

    public enum EPlayType
    {
        Once,
        Loop
    }

    public enum ERotateAxis
    {
        Forward,
        Up,
        Right
    }

    public enum EBillboard_type
    {
        none,
        ALL,
        X,
        Y,
        Z,
        LocalY,
        Bar
    }
}
