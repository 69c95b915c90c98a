using UnityEngine;

/// <summary>
/// The solid top of a conveyor belt (tag "Ball"): whatever stands on it is carried speedMove a
/// step in directMove (1 right, -1 left). BangTruyen keeps both values in step with the belt.
/// </summary>
public class ColliderBangtruyen : MonoBehaviour
{
	public float speedMove = 0.015f;
	public int directMove = 1;
}
