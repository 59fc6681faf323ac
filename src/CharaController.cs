/*
 * Drives the player character's physics and tilt. Start copies gravity scale and an upward-speed
 * threshold from App.charaData and freezes the animation until Update sees the game running. Each
 * physics step keeps the height between App.floarPosY - 20 and App.topPosY and then tilts the
 * body. Hitting "floar" ends the game through GameMainScene. Hitting "obs" sets
 * App.isColEnterObstacle and disables the colliders of that obstacle pair.
 */
using UnityEngine;
using VelriNex;

public class CharaController : MonoBehaviour {

	Animator anim;
	Vector3 dead_pos;

	void Start(){
		anim = GetComponent<Animator> ();
		// Animation stays frozen until Update sees App.isGameMainStart.
		anim.speed = 0;
		App.charaUpSPeed = App.charaData [2];
		GetComponent<Rigidbody2D> ().gravityScale = App.charaData [0];

	}

	void Update(){
		if (App.isGameMainStart && !App.isGameMainFinish) {
			anim.speed = 1;
		}
	}

	void FixedUpdate(){
		if (App.isGameMainFinish) {
			if (transform.position.y < App.floarPosY) {
				transform.position = new Vector3(transform.position.x, App.floarPosY - 20, transform.position.z);
			}
			if (transform.position.y > App.topPosY) {
				transform.position = new Vector3(transform.position.x, App.topPosY, transform.position.z);
			}
		} else {
			if (transform.position.y < App.floarPosY) {
				transform.position = new Vector3(transform.position.x, App.floarPosY - 20, transform.position.z);
			}
			if (transform.position.y > App.topPosY) {
				transform.position = new Vector3(transform.position.x, App.topPosY, transform.position.z);
			}
		}

		if (App.isGameMainStart && !App.isGameMainFinish && !App.isColEnterObstacle) {
			// With charaUpSPeed 300, the nose-up turn applies while velocity.y exceeds 200.
			if (GetComponent<Rigidbody2D> ().velocity.y > App.charaUpSPeed - 100) {
				if (transform.eulerAngles.z <= 360) {
					// Unity reports z in 0..360, so a nose-down body reads 267..360. Each step
					// turns it back by +4, and a step that wraps past 360 (358 becomes 2) drops
					// below 267 and snaps to 0.
					if (transform.eulerAngles.z >= 267) {
						transform.Rotate (new Vector3 (0, 0, 4));
						if (transform.eulerAngles.z < 267) {
							transform.eulerAngles = new Vector3(0,0,0);
						}
					}
				}

				if (transform.eulerAngles.z <= 0) {
					if (transform.eulerAngles.z >= -93) {
						transform.Rotate (new Vector3 (0, 0, 4));
						if (transform.eulerAngles.z >= 0) {
							transform.eulerAngles = new Vector3(0,0,0);
						}
					}
				}
			} else if(GetComponent<Rigidbody2D> ().velocity.y < 0) {
				// Falling turns the nose down by 3 per step, for example 0, then 357, then 354,
				// until z drops below 270.
				if (transform.eulerAngles.z <= 360) {
					if (transform.eulerAngles.z >= 270) {
						transform.Rotate (new Vector3 (0, 0, -3));
					}
				}

				// Starts the dive from near level (z 0..3), and the block above continues it on
				// later steps.
				if (transform.eulerAngles.z <= 3) {
					if (transform.eulerAngles.z >= -90) {
						transform.Rotate (new Vector3 (0, 0, -3));
					}
				}
			}
		}

		// After finishing or hitting an obstacle, the body keeps diving and snaps to -90, which
		// Unity reads back as 270.
		if(App.isGameMainFinish || App.isColEnterObstacle) {
			if (transform.eulerAngles.z <= 360) {
				if (transform.eulerAngles.z >= 270) {
					transform.Rotate (new Vector3 (0, 0, -3));
					if (transform.eulerAngles.z < 270) {
						transform.eulerAngles = new Vector3(0,0,-90);
					}
				}
			}

			if (transform.eulerAngles.z <= 3) {
				if (transform.eulerAngles.z >= -90) {
					transform.Rotate (new Vector3 (0, 0, -3));
					if (transform.eulerAngles.z <= -90) {
						transform.eulerAngles = new Vector3(0,0,-90);
					}
				}
			}
		}

	}


	void OnTriggerEnter2D(Collider2D trigger) {
		if (trigger.gameObject.name == "ScoreGetLine") {
			GameMainScene.instance.UpdateScore(1);
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		// Later contacts are ignored, so the death handling runs once.
		if (App.isGameMainFinish) {
			return;
		}
		Debug.Log ("col: " + col.gameObject.name);
		if (col.gameObject.name == "floar") {
			dead_pos = transform.position;
			GameMainScene.instance.FinGame ();
			anim.speed = 0;
			SoundManager.instance.Play ("se/dead", false, false);
		}
		if (col.gameObject.name == "obs") {
			if(Server.GetBind("is_debug_game_main")!="1") {
				App.isColEnterObstacle = true;
			}

			SoundManager.instance.Play ("se/dead", false, false);

			// Both colliders of the hit pair are disabled, so the character falls through that
			// pair without colliding again.
			Transform obstaclePair = col.transform.parent.parent;
			foreach (Transform child in obstaclePair) {
				if (child.gameObject.name == "TopObstacle") {
					child.FindChild ("obs").GetComponent<BoxCollider2D> ().enabled = false;
				} else if (child.gameObject.name == "BottomObstacle") {
					child.FindChild ("obs").GetComponent<BoxCollider2D> ().enabled = false;
				}
			}
		}
	}
}
