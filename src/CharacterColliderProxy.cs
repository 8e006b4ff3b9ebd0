/*
 * Passes trigger hits and non-ground controller hits on to GameController, and sets
 * CharController's ramp flag from the tag of each controller hit.
 */
using UnityEngine;

public class CharacterColliderProxy : MonoBehaviour {

	private GameController gameController;

	void Start() {
		gameController = Singleton<GameController>.Instance;
	}

	public void OnTriggerEnter(Collider other) {
		gameController.OnTriggerEnter(other);
	}

	void OnControllerColliderHit(ControllerColliderHit hit) {
		if (hit.gameObject.tag != "Tag_GameGround") {
			gameController.OnControllerColliderHit(hit);
		}
		// Every other hit, ground included, clears the flag.
		if (hit.gameObject.tag == "Tag_GameGroundRamp") {
			Singleton<CharController>.Instance.collidingWithRamp = true;
		} else {
			Singleton<CharController>.Instance.collidingWithRamp = false;
		}
	}
}
