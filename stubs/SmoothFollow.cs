// Stand-in for the engine's standard camera-follow script; PlayerController only holds a reference.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
}
