/*
 * Moves a lane-based runner around a rectangular track. Tick samples grounding and input and, once
 * the level has started, runs the side-collision, direction, lane, lane-end, curve, slide and jump
 * checks in that order. MovePlayer then applies gravity and moves the CharacterController.
 * Reaching a track edge loads the next segment and starts a spline turn through waypoints taken
 * from a lane-specific object, after which the heading advances by a quarter turn. Forward speed
 * is the product of runSpeed and currentLevelSpeed, both driven by iTween tweens that StartGame
 * begins. Init must run before Tick, since it fetches the CharacterController and calls Reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton&lt;CharController&gt; provides the shared Instance through which
/// CharacterColliderProxy and other controllers reach this character.
/// </summary>
public class CharController : Singleton<CharController> {

	#region Unity_Inspector
	/// <summary>
	/// Moved to the next corner and turned 90 degrees after each turn; the three per-lane objects
	/// below supply the spline waypoints that CheckCurve reads.
	/// </summary>
	public GameObject curveTurnListObjects;
	public GameObject curveTurnListObjects_Middle;
	public GameObject curveTurnListObjects_Left;
	public GameObject curveTurnListObjects_Right;
	#endregion

	#region Non-Persistants
	/// <summary>
	/// Only x and z are used; the track corners lie at (0,0,0), (0,0,z), (x,0,z) and (x,0,0), with
	/// the lane centre lines offset from the edges by laneSize.
	/// </summary>
	private Vector3 levelSize = new Vector3(578.0f, 1.0f, 952.0f);
	private GameObject curveTurnCurrentObjects;
	private CharacterController characterController;
	private float startLevelSpeed = 3f;
	private float endLevelSpeed = 7f;
	/// <summary>
	/// The level speed tween climbs from 3 to 7 over 400 seconds with easeOutQuad, so most of the
	/// increase happens early.
	/// </summary>
	private float timeBetweenLevelSpeeds = 400f;
	private float currentLevelSpeed;
	private Vector3 movementDirection = Vector3.zero;
	private Vector3 runDirection = Vector3.zero;
	private Vector3 strafeDirection = Vector3.zero;
	private LevelDirection currentLevelDirection;
	public Lane currentLane;
	public Lane lastLane;
	private float levelDirectionAngle;
	private Vector3 playerCurrentAngleDirection;
	private Vector3 currentEulerRotation;
	private bool isMakingATurn;
	private float turnTime;
	private InputDirection currentPlayerInput;
	/// <summary>
	/// Neither value is scaled by time: a jump adds 28 to vertical velocity and each MovePlayer
	/// call adds -2, so the rise ends after about 14 calls.
	/// </summary>
	private float jumpHeight = 28f;
	private float gravity = -2f;
	private float speedMulti = 5f;
	private float runSpeed;
	public bool isGrounded;
	private bool isStrafing;
	private bool isSliding;
	private bool isJumpSliding;
	/// <summary>
	/// Distance of the Left and Right lane centre lines from the Middle line, measured across the
	/// current heading.
	/// </summary>
	private float laneSize = 5f;
	private bool isAwaitingStart;
	private bool checkSideCollision;
	private float countDelayCheckSideCollision;
	/// <summary>
	/// Which side the last forced lane change came from; it holds only during the 0.3 second window
	/// that CheckSideCollision counts down.
	/// </summary>
	private CollisionSide collisionSide;
	private bool isDead;
	private bool hitWallCollision;
	private ParticleSystem slideParticles;
	/// <summary>
	/// Set to 2 seconds when the shield absorbs a wall hit; while it is positive, side collisions
	/// are ignored.
	/// </summary>
	private float escudoCooldownTimer;
	public GameObject frontCollisionObject;
	public bool collidingWithRamp;
	public ParticleSystem barricoCoinEffect;
	#endregion

	#region Singleton_Constructors
	private CharController() {}
	#endregion

	#region Public
	/// <summary>
	/// Caches the CharacterController that IsGrounded, Tick and MovePlayer rely on, then puts the
	/// character in its start state.
	/// </summary>
	public void Init(){
		characterController = GetComponent<CharacterController>();
		Reset();
	}
	
	public float GetCurrentLevelSpeed() {
		return currentLevelSpeed;
	}
	
	/// <summary>
	/// Places the character at the origin heading ForwardZ in the Middle lane, with the corner
	/// object at the first corner (0,0,levelSize.z). Both speeds are zero, and isAwaitingStart
	/// stays true until StartGame runs.
	/// </summary>
	public void Reset(){
		strafeDirection = Vector3.zero;
		currentLevelDirection = LevelDirection.ForwardZ;
		currentLane = Lane.Middle;
		lastLane = Lane.Middle;
		curveTurnListObjects.transform.position = new Vector3(0f, 0f, levelSize.z);
		curveTurnListObjects.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		currentPlayerInput = InputDirection.Null;
		turnTime = 0f;
		levelDirectionAngle = 0f;
		curveTurnCurrentObjects = null;
		runSpeed = 0.0f;
		currentLevelSpeed = 0f;
		countDelayCheckSideCollision = 0f;
		escudoCooldownTimer = 0f;
		movementDirection = Vector3.zero;
		this.transform.position = new Vector3(0f, 0f, 0f);
		this.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		isMakingATurn = false;
		isGrounded = true;
		isStrafing = false;
		isSliding = false;
		isJumpSliding = false;
		isDead = false;
		isAwaitingStart = true;
		collidingWithRamp = false;
		collisionSide = CollisionSide.Null;
		checkSideCollision = false;
		hitWallCollision = false;
		StopCoroutine("TimeoutSpecialRoutine");
	}
	
	public void StartGame(){
		StartCoroutine(StartGameWait());
	}
	
	/// <summary>
	/// runSpeed becomes 0.001 at once, so it is never zero while the first segment loads at the
	/// origin. After a one-second wait, runSpeed eases up to 1 over 3 seconds following a
	/// half-second delay, and the level speed tween starts at the same time.
	/// </summary>
	private IEnumerator StartGameWait(){
		isAwaitingStart = false;
		runSpeed = 0.001f;
		Singleton<LevelPoolController>.Instance.LoadLaneRandomPrefabs(Vector3.zero, 0f);
		yield return new WaitForSeconds(1.0f);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.001, "to", 1f, "time", 3.0f, "delay", 0.5f, "onupdatetarget", gameObject, "onupdate", "tweenSpeedParam", "easetype", iTween.EaseType.linear));
		iTween.ValueTo(gameObject, iTween.Hash("from", startLevelSpeed, "to", endLevelSpeed, "time", timeBetweenLevelSpeeds, "onupdatetarget", gameObject, "onupdate", "tweenLevelSpeedParam", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeOutQuad));
	}
	
	/// <summary>
	/// iTween calls this and tweenSpeedParam by the names given in the onupdate strings, so
	/// renaming either breaks those tweens silently.
	/// </summary>
	private void tweenLevelSpeedParam(float speed) {
		currentLevelSpeed = speed;
	}
	
	private void tweenSpeedParam(float newSpeed){
		runSpeed = newSpeed;
	}
	
	public bool GetIsAwaitingStart() {
		return isAwaitingStart;
	}
	
	public float GetRunSpeed() {
		return runSpeed;
	}
	
	/// <summary>
	/// Up jumps only from the ground. Down in the air forces a fast descent and arms a slide for
	/// the landing.
	/// </summary>
	public void CheckJump() {
		if (currentPlayerInput == InputDirection.Up && isGrounded) {
			Jump();
		} else if (currentPlayerInput == InputDirection.Down && !isGrounded) {
			QuickGround();
		}
	}
	
	/// <summary>
	/// Ends the run: it marks the character dead and zeroes horizontal velocity while keeping y so
	/// it can still fall. Zeroing currentLevelSpeed makes CheckDirection produce no forward speed
	/// on later ticks, and stopping the tweens stops the speed ramp from restoring it.
	/// </summary>
	public void HitWall() {
		Vector3 direction = Vector3.zero;
		if (currentLevelDirection == LevelDirection.ForwardZ) {
			direction = Vector3.forward * 2.5f;
		} else if (currentLevelDirection == LevelDirection.ForwardX) {
			direction = Vector3.right * 2.5f;
		} else if (currentLevelDirection == LevelDirection.NegativeZ) {
			direction = Vector3.back * 2.5f;
		} else if (currentLevelDirection == LevelDirection.NegativeX) {
			direction = Vector3.left * 2.5f;
		}
		Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.Colisao, transform.position);
		Singleton<CameraController>.Instance.ChangeCameraPosition(CameraPosition.PlayerDead);
		isDead = true;
		hitWallCollision = true;
		movementDirection = new Vector3(0f, movementDirection.y, 0f);
		StopCoroutine("TimeoutSpecialRoutine");
		currentLevelSpeed = 0f;
		iTween.Stop();
		Singleton<LevelController>.Instance.EndLevel();
	}
	
	/// <summary>
	/// Each frame it closes part of the remaining gap, 2 times deltaTime of it, so the approach
	/// slows near the end. It finishes within 0.5 units of the target without snapping onto it.
	/// </summary>
	public IEnumerator MoveBack(Vector3 position) {
		bool complete = false;
		while (!complete) {
			transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * 2f);
			if (Vector3.Distance(transform.position, position) < 0.5f) {
				complete = true;
			}
			yield return 0;
		}
		yield return 0;
		
	}
	
	public bool IsDead(){
		return isDead;
	}
	
	public bool HasHitWall() {
		return hitWallCollision;
	}

	/// <summary>
	/// Pulls vertical velocity down by twice the jump strength, 56. isJumpSliding makes HitGround
	/// start a slide when the character lands.
	/// </summary>
	public void QuickGround() {
		movementDirection.y -= jumpHeight * 2;
		isJumpSliding = true;
	}

	public void HitGround() {
		if (isJumpSliding) {
			isJumpSliding = false;
			StartCoroutine("Slide");
		}
	}

	/// <summary>
	/// The named tween is stopped before a new one starts, so only one spring tween runs at a time.
	/// Each starts from the current runSpeed, rising to 1.1 over 0.5 seconds or returning to 1 over
	/// one second.
	/// </summary>
	public void EnableRunSpring(bool enable) {
		if (enable) {
			iTween.StopByName("tween_spring");
			iTween.ValueTo(gameObject, iTween.Hash("from", runSpeed, "name", "tween_spring", "to", 1.1f, "time", 0.5f, "onupdatetarget", gameObject, "onupdate", "tweenSpeedParam", "easetype", iTween.EaseType.linear));
		} else {
			iTween.StopByName("tween_spring");
			iTween.ValueTo(gameObject, iTween.Hash("from", runSpeed, "name", "tween_spring", "to", 1f, "time", 1.0f, "onupdatetarget", gameObject, "onupdate", "tweenSpeedParam", "easetype", iTween.EaseType.linear));
		}
	}

	/// <summary>
	/// Eases Time.timeScale to 0.4 or back to 1 over 1.5 seconds. This scales every deltaTime-based
	/// step in this class, including the slide and start waits.
	/// </summary>
	public void EnableSlowDown(bool enable){
		if (enable) {
			iTween.ValueTo(gameObject, iTween.Hash("from", Time.timeScale, "to", 0.4f, "time", 1.5f, "onupdatetarget", gameObject, "onupdate", "tweenTimescaleParam", "easetype", iTween.EaseType.easeOutCubic));
		} else {
			iTween.ValueTo(gameObject, iTween.Hash("from", Time.timeScale, "to", 1f, "time", 1.5f, "onupdatetarget", gameObject, "onupdate", "tweenTimescaleParam", "easetype", iTween.EaseType.easeOutCubic));
		}
	}

	public void tweenTimescaleParam(float value) {
		Time.timeScale = value;
	}

	/// <summary>
	/// A slide needs Down input while grounded, not changing lanes and not already sliding.
	/// </summary>
	private void CheckSlide() {
		if (currentPlayerInput == InputDirection.Down && isGrounded && !isStrafing && !isSliding) {
			StartCoroutine("Slide");
		}
	}
	public bool ReturnCheckSideCollision() {
		return checkSideCollision;
	}

	/// <summary>
	/// Started by name, so StopCoroutine("Slide") could stop it. The slide lasts 0.25 seconds of
	/// scaled time and also clears the pending slide armed by QuickGround.
	/// </summary>
	public IEnumerator Slide() {
		isSliding = true;
		Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.Rasteira, transform.position);
		yield return new WaitForSeconds(0.25f);
		isSliding = false;
		isJumpSliding = false;
	}
	
	/// <summary>
	/// Reads the controller live, whereas the isGrounded field holds the value sampled at the start
	/// of the last Tick.
	/// </summary>
	public bool IsGrounded(){
		return characterController.isGrounded;
	}
	
	public bool IsStrafing(){
		return isStrafing && !isDead;
	}
	
	public bool IsSliding() {
		return isSliding;
	}
	
	public Lane GetCurrentLane() {
		return currentLane;
	}
	
	public Lane GetLastLane() {
		return lastLane;
	}
	
	public bool IsJumpSliding() {
		return isJumpSliding;
	}
	
	/// <summary>
	/// Only the Barrico character has a coin effect; other characters get nothing.
	/// </summary>
	public void PlayCoinEffect() {
		Character character = Singleton<CharacterTeamController>.Instance.GetCurrentCharacter();
		if (character == Character.Barrico) {
			barricoCoinEffect.Play();
		}
	}

	/// <summary>
	/// Call order matters. Side collisions can force a lane before CheckLane steers toward it, and
	/// CheckDirection rewrites horizontal velocity before CheckJump adds vertical velocity.
	/// MovePlayer runs even before the level starts, so gravity still applies.
	/// </summary>
	public void Tick() {
		isGrounded = characterController.isGrounded;
		if (isGrounded) {
			// Clearing vertical velocity on the ground stops gravity from piling up between ticks.
			// MovePlayer's -2 keeps the controller pressed down.
			movementDirection = Vector3.zero;
		}
		if (isDead) {
			strafeDirection = Vector3.zero;
		}
		// Input is cleared first, so every check sees Null while the level has not started.
		currentPlayerInput = InputDirection.Null;
		if (Singleton<LevelController>.Instance.IsLevelStarted()) {
			currentPlayerInput = Singleton<InputController>.Instance.GetCurrentInputDirection();
			CheckSideCollision();
			CheckDirection();
			CheckLane();
			CheckLaneEnd();
			CheckCurve();
			CheckSlide();
			CheckJump();
			// The shield cooldown counts down only while the level is running.
			if (escudoCooldownTimer > 0f) {
				escudoCooldownTimer -= Time.deltaTime;
			}
		} 
		MovePlayer();
	}

	/// <summary>
	/// Uses the side flag from the CharacterController's last Move. In Left or Right, a side hit
	/// counts only if the character is still within 2.7 units of the Middle line. For example,
	/// heading ForwardZ toward the Right lane at x=5, a hit while x&lt;2.7 sends it back to Middle.
	/// In Middle, drifting more than 0.5 units to one side sends it into the lane on that side.
	/// </summary>
	public void CheckSideCollision() {
		bool flag = false;
		if (!checkSideCollision && escudoCooldownTimer <= 0f && !collidingWithRamp) {
			if (currentLane == Lane.Right) {
				if ((characterController.collisionFlags & CollisionFlags.Sides) != 0) {
					if (!checkSideCollision) {
						if (transform.position.x < 2.7f && currentLevelDirection == LevelDirection.ForwardZ) {
							flag = true;
						}
						// ForwardX and NegativeZ measure across the track relative to levelSize.z
						// and levelSize.x, because their lane lines lie there rather than at zero.
						if (transform.position.z < levelSize.z + 2.7f && currentLevelDirection == LevelDirection.ForwardX) {
							flag = true;
						}
						if (transform.position.x < levelSize.x + 2.7f && currentLevelDirection == LevelDirection.NegativeZ) {
							flag = true;
						}
						if (transform.position.z < 2.7f && currentLevelDirection == LevelDirection.NegativeX) {
							flag = true;
						}
					}
					if (flag) {
						currentLane = Lane.Middle;
						checkSideCollision = true;
						collisionSide = CollisionSide.Right;
						Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.ColisaoLateral, transform.position);
					}
				}
			} else if (currentLane == Lane.Left) {
				if ((characterController.collisionFlags & CollisionFlags.Sides) != 0 && !checkSideCollision) {
					if (transform.position.x > -2.7f && currentLevelDirection == LevelDirection.ForwardZ) {
						flag = true;
					}
					if (transform.position.z > -2.7f + levelSize.z && currentLevelDirection == LevelDirection.ForwardX) {
						flag = true;
					}
					if (transform.position.x > -2.7f + levelSize.x && currentLevelDirection == LevelDirection.NegativeZ) {
						flag = true;
					}
					if (transform.position.z > -2.7f && currentLevelDirection == LevelDirection.NegativeX) {
						flag = true;
					}
					if (flag) {
						currentLane = Lane.Middle;
						checkSideCollision = true;
						collisionSide = CollisionSide.Left;
						Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.ColisaoLateral, transform.position);
					}
				}
			} else if (currentLane == Lane.Middle && (characterController.collisionFlags & CollisionFlags.Sides) != 0) {
				if (!checkSideCollision) {
					if (transform.position.x < (-0.5f) && currentLevelDirection == LevelDirection.ForwardZ) {
						flag = true;
					}
					if (transform.position.z > levelSize.z && currentLevelDirection == LevelDirection.ForwardX) {
						flag = true;
					}
					if (transform.position.x > levelSize.x && currentLevelDirection == LevelDirection.NegativeZ) {
						flag = true;
					}
					if (transform.position.z < (-0.5f) && currentLevelDirection == LevelDirection.NegativeX) {
						flag = true;
					}
					if (flag) {
						currentLane = Lane.Left;
						collisionSide = CollisionSide.Right;
						checkSideCollision = true;
						Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.ColisaoLateral, transform.position);
					}
				}
				if (!checkSideCollision) {
					if (transform.position.x > 0.5f && currentLevelDirection == LevelDirection.ForwardZ) {
						flag = true;
					}
					if (transform.position.z < levelSize.z && currentLevelDirection == LevelDirection.ForwardX) {
						flag = true;
					}
					if (transform.position.x < levelSize.x && currentLevelDirection == LevelDirection.NegativeZ) {
						flag = true;
					}
					if (transform.position.z > 0.5f && currentLevelDirection == LevelDirection.NegativeX) {
						flag = true;
					}
					if (flag) {
						currentLane = Lane.Right;
						collisionSide = CollisionSide.Left;
						checkSideCollision = true;
						Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.ColisaoLateral, transform.position);
					}
				}
			}
		}
		// While the window is open, new side hits are ignored and WallSlide obstacles cannot kill.
		// The timer adds fixedDeltaTime per call, so with the default 0.02 the window lasts 15
		// calls, whatever their real rate.
		if (checkSideCollision) {
			countDelayCheckSideCollision += Time.fixedDeltaTime;
			if (countDelayCheckSideCollision >= 0.3f) {
				checkSideCollision = false;
				collisionSide = CollisionSide.Null;
				countDelayCheckSideCollision = 0f;
			}
		}
	}
	
	/// <summary>
	/// Wall always triggers; WallSlide triggers only outside the side-collision window. With the
	/// shield, sliding under a WallSlide passes freely. Any other hit despawns the obstacle, shows
	/// particles 5 units ahead, starts the 2-second cooldown and removes the specials. Without the
	/// shield, a hit kills only once runSpeed exceeds 0.1, that is after the start ramp is under
	/// way.
	/// </summary>
	public void HitWallLogic(GameTagObject tagObject, Collider collider)	{
		if (tagObject == GameTagObject.Wall || (tagObject == GameTagObject.WallSlide && !checkSideCollision)) {
			PoolObject poolObject = NGUITools.FindInParents<PoolObject>(collider.transform);
			if (Singleton<SpecialController>.Instance.hasEscudoSpecial) {
				if (tagObject == GameTagObject.WallSlide && IsSliding()) {
					return;
				}
				if (poolObject) {
					poolObject.Despawn();
				}
				// Places the blocker particles one unit up and five units ahead along the current
				// heading.
				GameObject go = Instantiate(Resources.Load("special_blocker_particles")) as GameObject;
				if (currentLevelDirection == LevelDirection.ForwardZ) {
					go.transform.position = transform.position + Vector3.up + Vector3.forward * 5f;
				} else if (currentLevelDirection == LevelDirection.ForwardX) {
					go.transform.position = transform.position + Vector3.up + Vector3.right * 5f;
				} else if (currentLevelDirection == LevelDirection.NegativeZ) {
					go.transform.position = transform.position + Vector3.up + Vector3.back * 5f;
				} else if (currentLevelDirection == LevelDirection.NegativeX) {
					go.transform.position = transform.position + Vector3.up + Vector3.left * 5f;
				}
				ParticleSystem particleSystem = go.GetComponent<ParticleSystem>();
				if (particleSystem) {
				}
				escudoCooldownTimer = 2f;
				Singleton<SpecialController>.Instance.DeactivateSpecials();
			} else if (runSpeed > 0.1f) {
				if (tagObject == GameTagObject.Wall) {
					BoxCollider parentCollider = collider.gameObject.GetComponent<BoxCollider>();
					// Disabling the obstacle's collider stops the same obstacle from calling
					// HitWall again on later contacts.
					if (parentCollider) {
						parentCollider.enabled = false;
					} 
					HitWall();
				} else if (tagObject == GameTagObject.WallSlide && !IsSliding()) {
					BoxCollider parentCollider = collider.gameObject.GetComponent<BoxCollider>();
					if (parentCollider) {
						parentCollider.enabled = false;
					}
					HitWall();
				}
			}
		}
	}
	
	/// <summary>
	/// Cancels any slide. The jump adds 28, or 42 with the jump special, on top of whatever
	/// vertical velocity the tick already holds.
	/// </summary>
	public void Jump() {
		isSliding = false;
		isJumpSliding = false;
		movementDirection.y += jumpHeight;
		if (Singleton<SpecialController>.Instance.hasJumpSpecial) {
			movementDirection.y += jumpHeight / 2f;
			Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.PuloMola, transform.position);
		} else {
			Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.Pulo, transform.position);
		}
	}
	
	#endregion
	
	#region Private
	/// <summary>
	/// Turns the character toward the accumulated heading angle, which grows by 90 per turn (90,
	/// 180, 270, 360 and so on), covering 6 times deltaTime of the gap each call. During a turn the
	/// spline in CheckCurve sets the position, so no Move runs and no distance is scored.
	/// </summary>
	public void MovePlayer() {
		movementDirection.y += gravity;
		var levelMovementDirection = new Vector3(0f, levelDirectionAngle, 0f);
		playerCurrentAngleDirection = Vector3.Lerp(playerCurrentAngleDirection, levelMovementDirection, Time.deltaTime * 6f);
		transform.rotation = Quaternion.Euler(playerCurrentAngleDirection.x, playerCurrentAngleDirection.y, playerCurrentAngleDirection.z);
		if (!isMakingATurn) {
			Singleton<ScoreController>.Instance.AddDistance((currentLevelSpeed * 0.4f) * Time.deltaTime);
			// strafeDirection is the full offset to the lane target, so sideways speed shrinks as
			// the lane nears: 5 units away gives 40 units per second.
			characterController.Move((movementDirection + strafeDirection * 8f) * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// isStrafing stays true until the character comes within one unit of the target lane, when
	/// lastLane catches up. The three lane blocks are separate ifs, so a move from Middle to Left
	/// or Right also sets the steering toward the new lane in the same call.
	/// </summary>
	public void CheckLane() {
		if (isDead) {
			return;
		}
		var lanesMulti = 8f;
		if (currentLane != lastLane) {
			isStrafing = true;
		} else {
			isStrafing = false;
		}
		if (currentLane == Lane.Middle) {
			if (currentPlayerInput == InputDirection.Left) {
				currentLane = Lane.Left;
			} else if (currentPlayerInput == InputDirection.Right) {
				currentLane = Lane.Right;
			}
			var laneDirectionPosition = Vector3.zero;
			if (currentLevelDirection == LevelDirection.ForwardZ) {
				// For ForwardZ the lane lines are x = 0, -5 and 5. For ForwardX with levelSize.z
				// 952 they are z = 952, 957 and 947.
				laneDirectionPosition = new Vector3(0f, transform.position.y, transform.position.z);
			} else if (currentLevelDirection == LevelDirection.ForwardX) {
				laneDirectionPosition = new Vector3(transform.position.x, transform.position.y, levelSize.z);
			} else if (currentLevelDirection == LevelDirection.NegativeZ) {
				laneDirectionPosition = new Vector3(levelSize.x, transform.position.y, transform.position.z);
			} else if (currentLevelDirection == LevelDirection.NegativeX) {
				laneDirectionPosition = new Vector3(transform.position.x, transform.position.y, 0f);
			}
			// A target exactly at Vector3.zero leaves strafeDirection unchanged. This happens in
			// the Middle lane at the reset position (0,0,0) heading ForwardZ.
			if (laneDirectionPosition != Vector3.zero) {
				strafeDirection = laneDirectionPosition - transform.position;
				if (Vector3.Distance(transform.position, laneDirectionPosition) < 1f) {
					lastLane = Lane.Middle;
				}
			}
		}
		if (currentLane == Lane.Left) {
			if (currentPlayerInput == InputDirection.Right) {
				currentLane = Lane.Middle;
			}
			var laneDirectionPosition = Vector3.zero;
			if (currentLevelDirection == LevelDirection.ForwardZ) {
				laneDirectionPosition = new Vector3(-laneSize, transform.position.y, transform.position.z);
			} else if (currentLevelDirection == LevelDirection.ForwardX) {
				laneDirectionPosition = new Vector3(transform.position.x, transform.position.y, laneSize + levelSize.z);
			} else if (currentLevelDirection == LevelDirection.NegativeZ) {
				laneDirectionPosition = new Vector3(levelSize.x + laneSize, transform.position.y, transform.position.z);
			} else if (currentLevelDirection == LevelDirection.NegativeX) {
				laneDirectionPosition = new Vector3(transform.position.x, transform.position.y, -laneSize);
			}
			if (laneDirectionPosition != Vector3.zero) {
				strafeDirection = laneDirectionPosition - transform.position;
				if (Vector3.Distance(transform.position, laneDirectionPosition) < 1f) {
					lastLane = Lane.Left;
				}
			}
		}
		if (currentLane == Lane.Right) {
			if (currentPlayerInput == InputDirection.Left) {
				currentLane = Lane.Middle;
			}
			var laneDirectionPosition = Vector3.zero;
			if (currentLevelDirection == LevelDirection.ForwardZ) {
				laneDirectionPosition = new Vector3(laneSize, transform.position.y, transform.position.z);
			} else if (currentLevelDirection == LevelDirection.ForwardX) {
				laneDirectionPosition = new Vector3(transform.position.x, transform.position.y, levelSize.z - laneSize);
			} else if (currentLevelDirection == LevelDirection.NegativeZ) {
				laneDirectionPosition = new Vector3(levelSize.x - laneSize, transform.position.y, transform.position.z);
			} else if (currentLevelDirection == LevelDirection.NegativeX) {
				laneDirectionPosition = new Vector3(transform.position.x, transform.position.y, laneSize);
			}
			if (laneDirectionPosition != Vector3.zero) {
				strafeDirection = laneDirectionPosition - transform.position;
				if (Vector3.Distance(transform.position, laneDirectionPosition) < 1f) {
					lastLane = Lane.Right;
				}
			}
		}
	}
	
	/// <summary>
	/// Forward speed is runSpeed times levelSpeed times 5. After the ramp that is 1 × 3 × 5 = 15
	/// units per second, rising toward 35, or 38.5 with the spring at 1.1. The current vertical
	/// velocity is kept.
	/// </summary>
	public void CheckDirection() {
		float movementSpeed = runSpeed * currentLevelSpeed * speedMulti;
		switch (currentLevelDirection) {
		case LevelDirection.ForwardZ:
			movementDirection = new Vector3(0f, movementDirection.y, movementSpeed);
		break;
		case LevelDirection.ForwardX:
			movementDirection = new Vector3(movementSpeed, movementDirection.y, 0f);
		break;
		case LevelDirection.NegativeZ:
			movementDirection = new Vector3(0f, movementDirection.y, -movementSpeed);
		break;
		case LevelDirection.NegativeX:
			movementDirection = new Vector3(-movementSpeed, movementDirection.y, 0f);
		break;
		}
	}
	
	public LevelDirection GetCurrentLevelDirection() {
		return currentLevelDirection;
	}
	
	/// <summary>
	/// Works only when grounded, outside the side-collision window and with no shield cooldown.
	/// From Left or Right the character goes to Middle. From Middle, a Right side hit sends it Left
	/// and any other side sends it Right. Setting checkSideCollision after the first change stops
	/// the later blocks from moving it again.
	/// </summary>
	public void SideCollision(CollisionSide side, bool isActive) {
		if (!checkSideCollision && escudoCooldownTimer <= 0f) {
			if (currentLane == Lane.Right && !checkSideCollision && isGrounded) {
				currentLane = Lane.Middle;
				checkSideCollision = true;
				collisionSide = side;
				Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.Colisao, transform.position);
			}
			if (currentLane == Lane.Left && !checkSideCollision && isGrounded) {
				currentLane = Lane.Middle;
				checkSideCollision = true;
				collisionSide = side;
				Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.Colisao, transform.position);
			}
			if (currentLane == Lane.Middle) {
				if (!checkSideCollision && isGrounded && side == CollisionSide.Right) {
					currentLane = Lane.Left;
					checkSideCollision = true;
					collisionSide = side;
					Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.Colisao, transform.position);
				} else if (!checkSideCollision && isGrounded) {
					currentLane = Lane.Right;
					checkSideCollision = true;
					collisionSide = side;
					Singleton<AudioController>.Instance.PlayGameAudio(GameAudioClip.Colisao, transform.position);
				}
			}
		}
	}
	
	public CollisionSide ReturnCollisionSide() {
		return collisionSide;
	}
	
	/// <summary>
	/// The lane is checked on every call, so changing lanes mid-turn swaps the waypoint set.
	/// Waypoints follow the child order of the lane object. Spline.MoveOnPath advances turnTime
	/// through its ref argument. At 1 the heading steps ForwardZ, ForwardX, NegativeZ, NegativeX,
	/// then back to ForwardZ, and the corner object moves to the next corner.
	/// </summary>
	public void CheckCurve() {
		if (isMakingATurn) {
			if (currentLane == Lane.Left) {
				curveTurnCurrentObjects = curveTurnListObjects_Left;
			} else if (currentLane == Lane.Middle) {
				curveTurnCurrentObjects = curveTurnListObjects_Middle;
			} else if (currentLane == Lane.Right) {
				curveTurnCurrentObjects = curveTurnListObjects_Right;
			}
			var childCount = curveTurnCurrentObjects.transform.childCount;
			var count = 0;
			var waypoints = new Vector3[childCount];
			foreach (Transform obj in curveTurnCurrentObjects.transform) {
				var vector = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
				waypoints[count] = vector;
				count++;
			}
			var rotation = new Quaternion();
			// The rotation result goes unused here; MovePlayer sets the facing on its own from
			// levelDirectionAngle.
			transform.position = Spline.MoveOnPath((Spline.Path)waypoints, transform.position, ref turnTime, ref rotation, 35.0f, 120.0f, EasingType.EASE_IN_OUT_SINE, false, false);
			if (turnTime >= 1f) {
				isMakingATurn = false;
				if (currentLevelDirection == LevelDirection.ForwardZ) {
					currentLevelDirection = LevelDirection.ForwardX;
					curveTurnListObjects.transform.position = new Vector3(levelSize.x, 0f, levelSize.z);
					curveTurnListObjects.transform.eulerAngles = new Vector3(0f, 90f, 0f);
				} else if (currentLevelDirection == LevelDirection.ForwardX) {
					currentLevelDirection = LevelDirection.NegativeZ;
					curveTurnListObjects.transform.position = new Vector3(levelSize.x, 0f, 0f);
					curveTurnListObjects.transform.eulerAngles = new Vector3(0f, 180f, 0f);
				} else if (currentLevelDirection == LevelDirection.NegativeZ) {
					currentLevelDirection = LevelDirection.NegativeX;
					curveTurnListObjects.transform.position = new Vector3(0f, 0f, 0f);
					curveTurnListObjects.transform.eulerAngles = new Vector3(0f, 270f, 0f);
				} else if (currentLevelDirection == LevelDirection.NegativeX) {
					currentLevelDirection = LevelDirection.ForwardZ;
					curveTurnListObjects.transform.position = new Vector3(0f, 0f, levelSize.z);
					curveTurnListObjects.transform.eulerAngles = new Vector3(0f, 0f, 0f);
				}
			}
		}
	}
	
	/// <summary>
	/// The turn starts earlier on the inner lane. Heading ForwardZ with levelSize.z 952, the Left
	/// lane triggers at z ≥ 952, Middle at 947 and Right at 942. The check is skipped while a turn
	/// is already running.
	/// </summary>
	public void CheckLaneEnd() {
		var currentLaneMulti = 0f;
		var checkForLevelLoad = false;
		var nextPosition = new Vector3();
		var nextRotation = 0f;
		if (currentLevelDirection == LevelDirection.ForwardZ) {
			if (currentLane == Lane.Left) {
				currentLaneMulti = laneSize;
			} else if (currentLane == Lane.Right) {
				currentLaneMulti = -laneSize;
			}
			if (transform.position.z >= levelSize.z + currentLaneMulti - laneSize && !isMakingATurn) {
				checkForLevelLoad = true;
				nextPosition = new Vector3(0f, 0f, levelSize.z);
				nextRotation = 90f;
			}
		} else if (currentLevelDirection == LevelDirection.ForwardX) {
			if (currentLane == Lane.Left) {
				currentLaneMulti = laneSize;
			} else if (currentLane == Lane.Right) {
				currentLaneMulti = -laneSize;
			}
			if (transform.position.x >= levelSize.x + currentLaneMulti - laneSize && !isMakingATurn) {
				checkForLevelLoad = true;
				nextPosition = new Vector3(levelSize.x, 0f, levelSize.z);
				nextRotation = 180f;
			}
		} else if (currentLevelDirection == LevelDirection.NegativeZ) {
			if (currentLane == Lane.Left) {
				currentLaneMulti = -laneSize;
			} else if (currentLane == Lane.Right) {
				currentLaneMulti = laneSize;
			}
			if (transform.position.z <= 0f + currentLaneMulti + laneSize&& !isMakingATurn) {
				checkForLevelLoad = true;
				nextPosition = new Vector3(levelSize.x, 0f, 0f);
				nextRotation = 270f;
			}
		} else if (currentLevelDirection == LevelDirection.NegativeX) {
			if (currentLane == Lane.Left) {
				currentLaneMulti = -laneSize;
			} else if (currentLane == Lane.Right) {
				currentLaneMulti = laneSize;
			}
			if (transform.position.x <= 0f + currentLaneMulti + laneSize && !isMakingATurn) {
				checkForLevelLoad = true;
				nextPosition = new Vector3(0f, 0f, 0f);
				nextRotation = 0f;
			}
		}
		// Loads the next segment at the corner just reached with the next heading's rotation,
		// starts the spline turn from time zero and adds 90 degrees to the facing angle.
		if (checkForLevelLoad) {
			Singleton<LevelPoolController>.Instance.LoadLaneRandomPrefabs(nextPosition, nextRotation);
			checkForLevelLoad = false;
			isMakingATurn = true;
			turnTime = 0f;
			levelDirectionAngle += 90.0f;
		}
	}
	#endregion
}
