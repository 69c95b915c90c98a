/*
 * Runs up to five looping tweens on its GameObject through iTween.ValueTo: scale, alpha, color,
 * position and world rotation. Start launches one coroutine per enabled settings block; the
 * coroutine waits Delay and then calls that block's Loop method. Each Loop call runs one leg
 * between Min and Max and names itself as iTween's oncomplete, so each finished leg starts the
 * next. loopType is read here rather than passed to iTween: pingPong alternates direction, none
 * runs one leg and then raises onFinishEvent through OnFinishEvent(int), and any other value
 * restarts from Min every leg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TweenAnimation : MonoBehaviour
{
    /// <summary>
    /// These are cached once in Start. The fade and color loops write to the first of mSr, cvr and
    /// rd that exists, in that order.
    /// </summary>
    private SpriteRenderer mSr;
    private CanvasRenderer cvr;
    private Renderer rd;
    public cPingPongScale m_ScaleAnimation;
    public cPingPongFade m_FadeAnimation;
    public cPingPongColor m_ColorAnimation;
    public cPingPongMove m_MoveAnimation;
    public cPingPongRotation m_RotationAnimation;

    /// <summary>
    /// The five settings classes share one shape. Enable gates the animation in Start, Delay is
    /// waited once before the first leg, Time is the length of a single leg in seconds, and
    /// easeType shapes every leg.
    /// </summary>
    [System.Serializable]
    public class cPingPongFade
    {
        public bool Enable;
        /// <summary>
        /// revert records the direction of the leg last started: true means Min to Max, false means
        /// Max to Min. It starts false, so the first leg always runs Min to Max.
        /// </summary>
        [HideInInspector]
        public bool revert;
        public float Min;
        public float Max = 1;
        public float Delay;
        public iTween.EaseType easeType = iTween.EaseType.linear;
        public float Time = 1;
        public bool ignoreScaleTime = true;
        public iTween.LoopType loopType = iTween.LoopType.pingPong;
        /// <summary>
        /// The loop methods route to this event only when loopType is none, after their single leg
        /// ends.
        /// </summary>
        public UnityEngine.Events.UnityEvent onFinishEvent;

        public void OnFinishEvent()
        {
            if (onFinishEvent != null)
            {
                onFinishEvent.Invoke();
            }
        }
    }
    [System.Serializable]
    public class cPingPongScale
    {
        public bool Enable;
        [HideInInspector]
        public bool revert;
        public float Delay;
        /// <summary>
        /// Scale Min and Max are absolute localScale values, so the default pulses between 1 and
        /// 1.1 on every axis.
        /// </summary>
        public Vector3 Min = new Vector3(1, 1, 1);
        public Vector3 Max = new Vector3(1.1f, 1.1f, 1.1f);
        public iTween.EaseType easeType = iTween.EaseType.linear;
        public float Time = 1;
        public bool ignoreScaleTime = true;
        public iTween.LoopType loopType = iTween.LoopType.pingPong;
        public UnityEngine.Events.UnityEvent onFinishEvent;

        public void OnFinishEvent()
        {
            if (onFinishEvent != null)
            {
                onFinishEvent.Invoke();
            }
        }
    }
    [System.Serializable]
    public class cPingPongColor
    {
        public bool Enable;
        [HideInInspector]
        public bool revert;
        public float Delay;
        public Color Min = Color.red;
        public Color Max = Color.green;
        public iTween.EaseType easeType = iTween.EaseType.linear;
        public float Time = 1;
        public bool ignoreScaleTime = true;
        public iTween.LoopType loopType = iTween.LoopType.pingPong;
        public UnityEngine.Events.UnityEvent onFinishEvent;

        public void OnFinishEvent()
        {
            if (onFinishEvent != null)
            {
                onFinishEvent.Invoke();
            }
        }
    }
    [System.Serializable]
    public class cPingPongMove
    {
        public bool Enable;
        [HideInInspector]
        public bool revert;
        public float Delay;
        /// <summary>
        /// Move Min and Max are absolute positions. With both left at zero, the object is held at
        /// its local or anchored origin.
        /// </summary>
        public Vector3 Min = new Vector3(0, 0, 0);
        public Vector3 Max = new Vector3(0, 0, 0);
        public iTween.EaseType easeType = iTween.EaseType.linear;
        public float Time = 1;
        public bool ignoreScaleTime = true;
        public iTween.LoopType loopType = iTween.LoopType.pingPong;
        public UnityEngine.Events.UnityEvent onFinishEvent;

        public void OnFinishEvent()
        {
            if (onFinishEvent != null)
            {
                onFinishEvent.Invoke();
            }
        }
    }
    [System.Serializable]
    public class cPingPongRotation
    {
        public bool Enable;
        [HideInInspector]
        public bool revert;
        public float Delay;
        /// <summary>
        /// Rotation values are world Euler angles in degrees. Both default to zero, so the rotation
        /// stays at zero until they are set.
        /// </summary>
        public Vector3 Min = new Vector3(0, 0, 0);
        public Vector3 Max = new Vector3(0, 0, 0);
        public iTween.EaseType easeType = iTween.EaseType.linear;
        public float Time = 1;
        public bool ignoreScaleTime = true;
        public iTween.LoopType loopType = iTween.LoopType.pingPong;
        public UnityEngine.Events.UnityEvent onFinishEvent;

        public void OnFinishEvent()
        {
            if (onFinishEvent != null)
            {
                onFinishEvent.Invoke();
            }
        }
    }
    /// <summary>
    /// The number comes from each loop method's oncompleteparams and must match these case labels.
    /// Values outside 0 to 4 do nothing.
    /// </summary>
    public void OnFinishEvent(int type)
    {
        switch(type)
        {
            case 0:   //Fade
                m_FadeAnimation.OnFinishEvent();
                break;
            case 1:   //Scale
                m_ScaleAnimation.OnFinishEvent();
                break;
            case 2:   //Color
                m_ColorAnimation.OnFinishEvent();
                break;
            case 3:   //Move
                m_MoveAnimation.OnFinishEvent();
                break;
            case 4:   //Rotation
                m_RotationAnimation.OnFinishEvent();
                break;
        }
    }
    /// <summary>
    /// Each enabled block gets its own coroutine, so several animations can run at once. Fade and
    /// color both write the renderer color, while scale, move and rotation write separate transform
    /// properties.
    /// </summary>
    void Start()
    {
        mSr = GetComponent<SpriteRenderer>();
        cvr = GetComponent<CanvasRenderer>();
        if (cvr && m_FadeAnimation.Enable)
        {
            // A UI element with a fade starts fully transparent; the fade then raises its alpha.
            cvr.SetAlpha(0);
        }
        // GetComponent<Renderer> also finds a SpriteRenderer, since it derives from Renderer, but
        // mSr is checked first wherever both are used.
        rd = GetComponent<Renderer>();
        if (m_ScaleAnimation.Enable)
        {
            StartCoroutine(StartDelayScale());
        }
        if (m_FadeAnimation.Enable)
        {
            StartCoroutine(StartDelayFade());
        }
        if(m_ColorAnimation.Enable)
        {
            StartCoroutine(StartDelayColor());
        }
        if(m_MoveAnimation.Enable)
        {
            StartCoroutine(StartDelayMove());
        }
        if(m_RotationAnimation.Enable)
        {
            StartCoroutine(StartDelayRotation());
        }
    }

    /// <summary>
    /// With ignoreScaleTime the delay runs on real time, so it still elapses when Time.timeScale is
    /// 0. Otherwise it stretches or pauses with the time scale. The four coroutines below repeat
    /// this pattern.
    /// </summary>
    IEnumerator StartDelayScale()
    {
        yield return new WaitForSecondsRealtime(0);
        if (m_ScaleAnimation.ignoreScaleTime)
        {
            yield return new WaitForSecondsRealtime(m_ScaleAnimation.Delay);
            ScaleLoop();
        }
        else
        {
            yield return new WaitForSeconds(m_ScaleAnimation.Delay);
            ScaleLoop();
        }
    }

    /// <summary>
    /// Same delay pattern, ending in FadeLoop.
    /// </summary>
    IEnumerator StartDelayFade()
    {
        yield return new WaitForSecondsRealtime(0);
        if (m_FadeAnimation.ignoreScaleTime)
        {
            yield return new WaitForSecondsRealtime(m_FadeAnimation.Delay);
            FadeLoop();
        }
        else
        {
            yield return new WaitForSeconds(m_FadeAnimation.Delay);
            FadeLoop();
        }
    }

    IEnumerator StartDelayColor()
    {
        yield return new WaitForSecondsRealtime(0);
        if (m_ColorAnimation.ignoreScaleTime)
        {
            yield return new WaitForSecondsRealtime(m_ColorAnimation.Delay);
            ColorLoop();
        }
        else
        {
            yield return new WaitForSeconds(m_ColorAnimation.Delay);
            ColorLoop();
        }
    }

    /// <summary>
    /// Same delay pattern, ending in MoveLoop.
    /// </summary>
    IEnumerator StartDelayMove()
    {
        yield return new WaitForSecondsRealtime(0);
        if (m_MoveAnimation.ignoreScaleTime)
        {
            yield return new WaitForSecondsRealtime(m_MoveAnimation.Delay);
            MoveLoop();
        }
        else
        {
            yield return new WaitForSeconds(m_MoveAnimation.Delay);
            MoveLoop();
        }
    }

    IEnumerator StartDelayRotation()
    {
        yield return new WaitForSecondsRealtime(0);
        if (m_RotationAnimation.ignoreScaleTime)
        {
            yield return new WaitForSecondsRealtime(m_RotationAnimation.Delay);
            RotationLoop();
        }
        else
        {
            yield return new WaitForSeconds(m_RotationAnimation.Delay);
            RotationLoop();
        }
    }

    /// <summary>
    /// Example with pingPong: revert goes from false to true, so the leg runs from Min (1,1,1) to
    /// Max (1.1,1.1,1.1). When it ends, iTween calls ScaleLoop again, revert flips to false, and
    /// the leg runs back to Min. For loop, revert stays true, so every leg restarts at Min.
    /// </summary>
    void ScaleLoop()
    {
        if (m_ScaleAnimation.loopType == iTween.LoopType.pingPong)
        {
            m_ScaleAnimation.revert = !m_ScaleAnimation.revert;
        }
        else
        {
            m_ScaleAnimation.revert = true;
        }
        // No looptype or delay key is passed, so each ValueTo is a single leg, and repetition
        // comes only from the oncomplete chain.
        Hashtable ht = new Hashtable();
        ht.Add("from", m_ScaleAnimation.revert ? m_ScaleAnimation.Min : m_ScaleAnimation.Max);
        ht.Add("to", !m_ScaleAnimation.revert ? m_ScaleAnimation.Min : m_ScaleAnimation.Max);
        ht.Add("time", m_ScaleAnimation.Time);
        ht.Add("easetype", m_ScaleAnimation.easeType);
        // onupdate receives the interpolated value boxed as object. It is a Vector3 because from
        // and to are Vector3.
        ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
            transform.localScale = (Vector3)newValue;
        }));
        ht.Add("ignoretimescale", m_ScaleAnimation.ignoreScaleTime);
        if (m_ScaleAnimation.loopType == iTween.LoopType.none)
        {
            // iTween calls the named method on this GameObject when the leg ends, so renaming
            // OnFinishEvent or a Loop method breaks the chain.
            ht.Add("oncomplete", "OnFinishEvent");
            ht.Add("oncompleteparams", 1);
        }
        else
        {
            ht.Add("oncomplete", "ScaleLoop");
        }
        iTween.ValueTo(gameObject, ht);
    }

    void FadeLoop()
    {
        if (m_FadeAnimation.loopType == iTween.LoopType.pingPong)
        {
            m_FadeAnimation.revert = !m_FadeAnimation.revert;
        }
        else
        {
            m_FadeAnimation.revert = true;
        }
        Hashtable ht = new Hashtable();
        // Fade values are alpha only; Min defaults to 0 and Max to 1.
        ht.Add("from", m_FadeAnimation.revert ? m_FadeAnimation.Min : m_FadeAnimation.Max);
        ht.Add("to", !m_FadeAnimation.revert ? m_FadeAnimation.Min : m_FadeAnimation.Max);
        ht.Add("time", m_FadeAnimation.Time);
        ht.Add("easetype", m_FadeAnimation.easeType);
        if(mSr != null)
        {
            // RGB is captured when the leg starts, so each update keeps that RGB and replaces only
            // alpha. A color change made by another tween during the leg is overwritten.
            Color col = mSr.color;
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                mSr.color = new Color(col.r, col.g, col.b, (float)newValue);
            }));
        }
        else if (cvr != null)
        {
            // A CanvasRenderer gets its alpha set directly, which leaves its color untouched.
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                cvr.SetAlpha((float)newValue);
            }));
        }
        else if (rd != null)
        {
            // rd.material gives this renderer its own material instance, so the fade does not
            // alter the shared material.
            Color col = rd.material.color;
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                rd.material.color = new Color(col.r, col.g, col.b, (float)newValue);
            }));
        }
        // If none of the three renderers exists, no onupdate is added, and the tween runs with no
        // visible effect.
        ht.Add("ignoretimescale", m_FadeAnimation.ignoreScaleTime);
        if (m_FadeAnimation.loopType == iTween.LoopType.none)
        {
            ht.Add("oncomplete", "OnFinishEvent");
            ht.Add("oncompleteparams", 0);
        }
        else
        {
            ht.Add("oncomplete", "FadeLoop");
        }
        iTween.ValueTo(gameObject, ht);
    }

    void ColorLoop()
    {
        if (m_ColorAnimation.loopType == iTween.LoopType.pingPong)
        {
            m_ColorAnimation.revert = !m_ColorAnimation.revert;
        }
        else
        {
            m_ColorAnimation.revert = true;
        }
        Hashtable ht = new Hashtable();
        ht.Add("from", m_ColorAnimation.revert ? m_ColorAnimation.Min : m_ColorAnimation.Max);
        ht.Add("to", !m_ColorAnimation.revert ? m_ColorAnimation.Min : m_ColorAnimation.Max);
        ht.Add("time", m_ColorAnimation.Time);
        ht.Add("easetype", m_ColorAnimation.easeType);
        // Color legs replace the whole color, alpha included, on the same target the fade would
        // choose.
        if (mSr != null)
        {
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                mSr.color = (Color)newValue;
            }));
        }
        else if (cvr != null)
        {
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                cvr.SetColor((Color)newValue);
            }));
        }
        else if (rd != null)
        {
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                rd.material.color = (Color)newValue;
            }));
        }
        ht.Add("ignoretimescale", m_ColorAnimation.ignoreScaleTime);
        if (m_ColorAnimation.loopType == iTween.LoopType.none)
        {
            ht.Add("oncomplete", "OnFinishEvent");
            ht.Add("oncompleteparams", 2);
        }
        else
        {
            ht.Add("oncomplete", "ColorLoop");
        }
        iTween.ValueTo(gameObject, ht);
    }

    void MoveLoop()
    {
        if (m_MoveAnimation.loopType == iTween.LoopType.pingPong)
        {
            m_MoveAnimation.revert = !m_MoveAnimation.revert;
        }
        else
        {
            m_MoveAnimation.revert = true;
        }
        Hashtable ht = new Hashtable();
        ht.Add("from", m_MoveAnimation.revert ? m_MoveAnimation.Min : m_MoveAnimation.Max);
        ht.Add("to", !m_MoveAnimation.revert ? m_MoveAnimation.Min : m_MoveAnimation.Max);
        ht.Add("time", m_MoveAnimation.Time);
        ht.Add("easetype", m_MoveAnimation.easeType);
        // A CanvasRenderer is taken to mean a UI element. Its RectTransform is fetched on every
        // update and moved in anchored space. Otherwise localPosition moves the object relative to
        // its parent.
        if (cvr)
        {
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                GetComponent<RectTransform>().anchoredPosition3D = (Vector3)newValue;
            }));
        }
        else
        {
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                transform.localPosition = (Vector3)newValue;
            }));
        }
        ht.Add("ignoretimescale", m_MoveAnimation.ignoreScaleTime);
        if (m_MoveAnimation.loopType == iTween.LoopType.none)
        {
            ht.Add("oncomplete", "OnFinishEvent");
            ht.Add("oncompleteparams", 3);
        }
        else
        {
            ht.Add("oncomplete", "MoveLoop");
        }
        iTween.ValueTo(gameObject, ht);
    }

    void RotationLoop()
    {
        if (m_RotationAnimation.loopType == iTween.LoopType.pingPong)
        {
            m_RotationAnimation.revert = !m_RotationAnimation.revert;
        }
        else
        {
            m_RotationAnimation.revert = true;
        }
        Hashtable ht = new Hashtable();
        ht.Add("from", m_RotationAnimation.revert ? m_RotationAnimation.Min : m_RotationAnimation.Max);
        ht.Add("to", !m_RotationAnimation.revert ? m_RotationAnimation.Min : m_RotationAnimation.Max);
        ht.Add("time", m_RotationAnimation.Time);
        ht.Add("easetype", m_RotationAnimation.easeType);
        // eulerAngles sets world rotation, so a rotated parent does not offset these values.
        ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
            transform.eulerAngles = (Vector3)newValue;
        }));
        ht.Add("ignoretimescale", m_RotationAnimation.ignoreScaleTime);
        if (m_RotationAnimation.loopType == iTween.LoopType.none)
        {
            ht.Add("oncomplete", "OnFinishEvent");
            ht.Add("oncompleteparams", 4);
        }
        else
        {
            ht.Add("oncomplete", "RotationLoop");
        }
        iTween.ValueTo(gameObject, ht);
    }
}
