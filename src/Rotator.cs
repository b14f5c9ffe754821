/*
 * Spins its object 15, 30 and 45 degrees per second about x, y and z.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	//*** lifecycle
	void Update (){
		transform.Rotate(new Vector3(15, 30, 45) * Time.deltaTime);
	}
}
