/*
 * Exercises TweenAnimation, the static iTweenCallMethod helpers and the IsVisibleFrom renderer
 * extension in scenes run by Host. Tweened resets Host, turns on its rethrow flag, then builds a
 * GameObject with a SpriteRenderer and a TweenAnimation and passes the component to a setup
 * callback inside Host.Build. The tests then advance time with Host.Frame or Host.Run and compare
 * transform and colour values with the minimum and maximum ends each track was given.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>TweenAnimation, iTweenCallMethod and RendererExtensions.</summary>
public class HelperTests
{
	/// <summary>
	/// The returned component is assigned only inside the Build callback, so it is non-null only
	/// once Build has invoked that callback.
	/// </summary>
	static TweenAnimation Tweened(System.Action<TweenAnimation> setup)
	{
		Host.Reset();
		Host.rethrow = true;
		TweenAnimation tween = null;
		Host.Build(() =>
		{
			var go = new GameObject("Tweened");
			go.AddComponent<SpriteRenderer>();
			tween = go.AddComponent<TweenAnimation>();
			setup(tween);
		});
		return tween;
	}

	[Fact]
	public void TweenAnimationPingPongsBackFromMaxAndLoopsFromMinAgain()
	{
		TweenAnimation tween = Tweened(t =>
		{
			t.m_ScaleAnimation.Enable = true;
			t.m_FadeAnimation.Enable = true;
			t.m_FadeAnimation.Min = 0.2f;
			t.m_ColorAnimation.Enable = true;
			t.m_ColorAnimation.loopType = iTween.LoopType.loop;
			t.m_MoveAnimation.Enable = true;
			t.m_MoveAnimation.Max = new Vector3(2, 0, 0);
			t.m_RotationAnimation.Enable = true;
			t.m_RotationAnimation.Max = new Vector3(0, 0, 90);
			t.m_RotationAnimation.loopType = iTween.LoopType.loop;
		});
		Transform t = tween.transform;
		// Steps one frame at a time until scale x reaches 1.1 within 1e-4. The cap of 120 frames
		// ends the loop if the tween stalls, and the asserts below then report the failure.
		for (int i = 0; i < 120 && t.localScale.x < 1.1f - 1e-4f; i++)
			Host.Frame();
		// The move and rotation tracks reach their set maxima of 2 and 90 on the same frame as the
		// scale track.
		Assert.Equal(1.1f, t.localScale.x, 3);
		Assert.Equal(2, t.localPosition.x, 3);
		Assert.Equal(90, t.eulerAngles.z, 1);
		// After 0.1 s more, the tracks left on their default loop type head back from the maximum,
		// so scale stays in 1.05..1.1 and position in 1..2. Fade, with its minimum of 0.2, also
		// keeps alpha at 0.6 or above. The colour and rotation tracks use loopType.loop and
		// restart from the minimum, so rotation z is under 45 instead of staying near 90.
		Host.Run(0.1f);
		SpriteRenderer sprite = tween.GetComponent<SpriteRenderer>();
		Assert.InRange(t.localScale.x, 1.05f, 1.1f);
		Assert.InRange(sprite.color.a, 0.6f, 1);
		Assert.InRange(t.localPosition.x, 1, 2);
		Assert.InRange(sprite.color.r, 0.5f, 1);
		Assert.InRange(t.eulerAngles.z, 0, 45);
	}

	[Fact]
	public void OnlyAFadingUiElementStartsTransparent()
	{
		// Without fade the CanvasRenderer alpha stays 1 after the first frame; with fade it is 0.
		foreach (bool fade in new[] { false, true })
		{
			TweenAnimation tween = Tweened(t =>
			{
				t.gameObject.AddComponent<CanvasRenderer>();
				t.m_ScaleAnimation.Enable = true;
				t.m_FadeAnimation.Enable = fade;
			});
			Host.Frame();
			Assert.Equal(fade ? 0 : 1, tween.GetComponent<CanvasRenderer>().GetAlpha());
		}
	}

	[Fact]
	public void AOneShotTweenFiresItsFinishEventOnce()
	{
		int finished = 0;
		Tweened(t =>
		{
			t.m_MoveAnimation.Enable = true;
			// LoopType.none makes the move a one-shot. Running 3 s must raise onFinishEvent
			// exactly once, not once for every frame after the tween ends.
			t.m_MoveAnimation.loopType = iTween.LoopType.none;
			t.m_MoveAnimation.onFinishEvent.AddListener(() => finished++);
		});
		Host.Run(3);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void ITweenCallMethodReachesEachEndValue()
	{
		Host.Reset();
		Host.rethrow = true;
		// Three kinds of target. The UI object's move is read from its anchoredPosition and its
		// colour from CanvasRenderer.GetColor. The sprite's values come from its transform and
		// SpriteRenderer, and the mesh's colour from its material.
		var ui = new GameObject("Ui", typeof(RectTransform));
		ui.AddComponent<CanvasRenderer>();
		var sprite = new GameObject("Sprite");
		sprite.AddComponent<SpriteRenderer>();
		var mesh = new GameObject("Mesh");
		mesh.AddComponent<MeshRenderer>();
		iTween.EaseType linear = iTween.EaseType.linear;
		iTween.LoopType none = iTween.LoopType.none;
		// Every call takes 0.5 s. Only this UI move has a delay of 0.2 s, and only the alpha call
		// passes true for the flag before the ease type.
		iTweenCallMethod.Move(ui, Vector2.zero, new Vector2(3, 4), 0.5f, 0.2f, false, linear, "move", none);
		iTweenCallMethod.Color(ui, Color.white, Color.red, 0.5f, 0, false, linear, "color", none);
		iTweenCallMethod.Move(sprite, Vector2.zero, new Vector2(-1, 2), 0.5f, 0, false, linear, "move", none);
		iTweenCallMethod.Scale(sprite, Vector2.one, new Vector2(2, 3), 0.5f, 0, false, linear, "scale", none);
		iTweenCallMethod.Alpha(sprite, 1, 0.25f, 0.5f, 0, true, linear, "alpha", none);
		iTweenCallMethod.Rotation(sprite, Vector3.zero, new Vector3(0, 0, 45), 0.5f, 0, false, linear, "rotation", none);
		iTweenCallMethod.Color(mesh, Color.white, Color.green, 0.5f, 0, false, linear, "color", none);
		// With timeScale 0, only the alpha tween (the one passing true) reaches its end of 0.25
		// during this second. The sprite move stays at zero.
		Time.timeScale = 0;
		Host.Run(1);
		Assert.Equal(0.25f, sprite.GetComponent<SpriteRenderer>().color.a, 3);
		Assert.Equal(Vector2.zero, (Vector2)sprite.transform.position);
		// With scaled time restored, one more second finishes every other tween. The delayed UI
		// move needs only 0.2 + 0.5 = 0.7 s.
		Time.timeScale = 1;
		Host.Run(1);
		Assert.Equal(new Vector2(3, 4), ((RectTransform)ui.transform).anchoredPosition);
		Assert.Equal(Color.red, ui.GetComponent<CanvasRenderer>().GetColor());
		Assert.Equal(new Vector3(-1, 2, 0), sprite.transform.position);
		Assert.Equal(new Vector3(2, 3, 0), sprite.transform.localScale);
		Assert.Equal(45, sprite.transform.eulerAngles.z, 3);
		Assert.Equal(Color.green, mesh.GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void ARendererIsVisibleInsideTheMainCameraOnly()
	{
		// Level 1's Heart starts inside the main camera's view. Moving it to (9.2, 4) puts it
		// outside the view, so IsVisibleFrom turns false.
		Game.StartLevel(1);
		Renderer heart = Game.Named("Heart").GetComponent<Renderer>();
		Assert.True(heart.IsVisibleFrom(Camera.main));
		heart.transform.position = new Vector3(9.2f, 4, 0);
		Assert.False(heart.IsVisibleFrom(Camera.main));
	}
}
