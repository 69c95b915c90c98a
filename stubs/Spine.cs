// Stand-in for the Spine runtime (Spine, Spine.Unity): a skeleton that holds the names of the
// animations the host gives it and which one plays on each track; nothing is drawn.
using System;
using System.Linq;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public string name;
	}

	public class SkeletonData
	{
		internal Animation[] animations = new Animation[0];
		public Animation FindAnimation(string animationName) => animations.FirstOrDefault(a => a.name == animationName);
	}

	public class Skeleton
	{
		public SkeletonData data = new SkeletonData();
		public bool FlipX;
		/// <summary>Alpha of the whole skeleton.</summary>
		public float A = 1;
	}

	public class TrackEntry
	{
		public Animation Animation;
	}

	public class AnimationState
	{
		internal SkeletonData data;
		TrackEntry[] tracks = { new TrackEntry(), null, null, null };
		public TrackEntry GetCurrent(int trackIndex) => tracks[trackIndex];
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = data.FindAnimation(animationName);
			if (animation == null)
				throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
			return tracks[trackIndex] = new TrackEntry { Animation = animation };
		}
	}
}

namespace Spine.Unity
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SpineAnimation : Attribute { }

	public class SkeletonAnimation : MonoBehaviour
	{
		/// <summary>Host side: the skeleton's animation names; the first plays on track 0 from the start.</summary>
		public string[] animationNames;
		public bool loop;
		public float timeScale = 1;
		public Skeleton skeleton;
		public Skeleton Skeleton => skeleton;
		public Spine.AnimationState AnimationState;

		void Awake()
		{
			skeleton = new Skeleton();
			skeleton.data.animations = animationNames.Select(n => new Spine.Animation { name = n }).ToArray();
			AnimationState = new Spine.AnimationState { data = skeleton.data };
			if (animationNames.Length > 0)
				AnimationState.SetAnimation(0, animationNames[0], true);
		}
	}
}
