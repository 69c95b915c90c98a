/*
 * Static helpers that start one iTween.ValueTo on a given GameObject and apply each interpolated
 * value to position, scale, color, alpha or rotation. Each builds the same hash of from, to, time,
 * delay, easing, time-scale mode, loop type and name. It then adds an onupdate that writes to a
 * target chosen by which components exist. Unlike TweenAnimation, these leave delay and looping to
 * iTween itself and set no completion callback.
 */
using System.Collections;
using UnityEngine;

public static class iTweenCallMethod
{
    //Move
    public static void Move(GameObject go, Vector2 fr, Vector2 to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easeType, string name, iTween.LoopType loopType)
    {
        Hashtable ht = new Hashtable();
        // from and to keep their own types, so ValueTo interpolates a Vector2 here, and onupdate
        // casts it back to Vector2.
        ht.Add("from", fr);
        ht.Add("to", to);
        ht.Add("time", time);
        ht.Add("delay", delay);
        ht.Add("easetype", easeType);
        ht.Add("ignoretimescale", ignoreTimeScale);
        ht.Add("looptype", loopType);
        ht.Add("name", name);
        // UI objects move by anchoredPosition, and the RectTransform is looked up again on every
        // update.
        if(go.GetComponent<RectTransform>() != null)
        {
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                go.GetComponent<RectTransform>().anchoredPosition = (Vector2)newValue;
            }));
        }
        else if(go.GetComponent<Transform>() != null)
        {
            // Every GameObject has a Transform, so this branch catches all other objects. The
            // Vector2 conversion sets the world z position to 0.
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                go.transform.position = (Vector2)newValue;
            }));
        }

        iTween.ValueTo(go, ht);
    }

    //Scale
    public static void Scale(GameObject go, Vector2 fr, Vector2 to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easeType, string name, iTween.LoopType loopType)
    {
        Hashtable ht = new Hashtable();
        ht.Add("from", fr);
        ht.Add("to", to);
        ht.Add("time", time);
        ht.Add("delay", delay);
        ht.Add("easetype", easeType);
        ht.Add("ignoretimescale", ignoreTimeScale);
        ht.Add("looptype", loopType);
        ht.Add("name", name);
        // The Vector2 becomes a Vector3 with z 0, so the object's z scale is set to 0 on every
        // update.
        ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
            go.transform.localScale = (Vector2)newValue;
        }));
        iTween.ValueTo(go, ht);
    }

    //Color
    public static void Color(GameObject go, Color fr, Color to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easeType, string name, iTween.LoopType loopType)
    {
        Hashtable ht = new Hashtable();
        ht.Add("from", fr);
        ht.Add("to", to);
        ht.Add("time", time);
        ht.Add("delay", delay);
        ht.Add("easetype", easeType);
        ht.Add("ignoretimescale", ignoreTimeScale);
        ht.Add("looptype", loopType);
        ht.Add("name", name);
        // Only the first of SpriteRenderer, CanvasRenderer and Renderer found is animated. With
        // none of them, the tween still runs but changes nothing.
        if (go.GetComponent<SpriteRenderer>() != null)
        {
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                go.GetComponent<SpriteRenderer>().color = (Color)newValue;
            }));
        }
        else if (go.GetComponent<CanvasRenderer>() != null)
        {

            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                go.GetComponent<CanvasRenderer>().SetColor((Color)newValue);
            }));
        }
        else if (go.GetComponent<Renderer>() != null)
        {
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                go.GetComponent<Renderer>().material.color = (Color)newValue;
            }));
        }
        iTween.ValueTo(go, ht);
    }

    //Alpha
    public static void Alpha(GameObject go, float fr, float to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easeType, string name, iTween.LoopType loopType)
    {
        Hashtable ht = new Hashtable();
        ht.Add("from", fr);
        ht.Add("to", to);
        ht.Add("time", time);
        ht.Add("delay", delay);
        ht.Add("easetype", easeType);
        ht.Add("ignoretimescale", ignoreTimeScale);
        ht.Add("looptype", loopType);
        ht.Add("name", name);
        if (go.GetComponent<SpriteRenderer>() != null)
        {
            // RGB is read once at call time and reused on every update, so only alpha animates,
            // and a looping tween keeps restoring this RGB.
            Color col = go.GetComponent<SpriteRenderer>().color;
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                go.GetComponent<SpriteRenderer>().color = new Color(col.r, col.g, col.b, (float)newValue);
            }));
        }
        else if (go.GetComponent<CanvasRenderer>() != null)
        {
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                // SetAlpha leaves the CanvasRenderer color untouched.
                go.GetComponent<CanvasRenderer>().SetAlpha((float)newValue);
            }));
        }
        else if (go.GetComponent<Renderer>() != null)
        {
            Color col = go.GetComponent<Renderer>().material.color;
            ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
                go.GetComponent<Renderer>().material.color = new Color(col.r, col.g, col.b, (float)newValue);
            }));
        }
        iTween.ValueTo(go, ht);
    }
    //Rotation
    public static void Rotation(GameObject go, Vector3 fr, Vector3 to, float time, float delay, bool ignoreTimeScale, iTween.EaseType easeType, string name, iTween.LoopType loopType)
    {
        Hashtable ht = new Hashtable();
        ht.Add("from", fr);
        ht.Add("to", to);
        ht.Add("time", time);
        ht.Add("delay", delay);
        ht.Add("easetype", easeType);
        ht.Add("ignoretimescale", ignoreTimeScale);
        ht.Add("looptype", loopType);
        ht.Add("name", name);
        // Values are world Euler angles in degrees, written whole on each update.
        ht.Add("onupdate", (System.Action<System.Object>)((newValue) => {
            go.transform.eulerAngles = (Vector3)newValue;
        }));
        iTween.ValueTo(go, ht);
    }
}
