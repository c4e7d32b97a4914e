/*
 * Spins the object about its local Z axis by -turnSpeed degrees per second.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	public float turnSpeed = 50f;
	// Use this for initialization
	void Start () {

	}

	void Update () {
		transform.Rotate(Vector3.forward, -turnSpeed * Time.deltaTime);
	}
    public void Rotate()
    {
    }
}
