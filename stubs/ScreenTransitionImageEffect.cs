// Stand-in for the camera image effect that wipes between scenes through a mask texture: it holds
// the mask and how far the wipe has gone; nothing is drawn.
using UnityEngine;

public class ScreenTransitionImageEffect : MonoBehaviour
{
	public Texture2D maskTexture;
	public float maskValue;
}
