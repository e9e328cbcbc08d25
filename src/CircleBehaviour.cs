/*
 * A projectile that adds nothing of its own and runs every ProjectileBehaviour step unchanged.
 */
using UnityEngine;

public class CircleBehaviour : ProjectileBehaviour {
}
