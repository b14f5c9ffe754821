/*
 * Records the starting position, and a second point 3.5 units above it, when the object starts.
 */
using UnityEngine;
using DG.Tweening;

public class ParticleController : MonoBehaviour {
	
    
    private Vector3 pos1;
    private Vector3 pos2;

    private int dir = 1;
    

    void Start () {
        pos1 = transform.position;
        pos2 = pos1;

        pos2.y += 3.5f;
    }
	
    void Update () {
	}

    public void MoveForStep1 () {
    }
    public void MoveForStep2 () {
	}
}
