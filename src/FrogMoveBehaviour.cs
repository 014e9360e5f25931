/*
 * Moves the frog along a jump arc. The arc is a straight line to the aim plus a curve-driven
 * height, driven by the progress value that UnitsBehaviour advances each frame. SetStartParametrs
 * must run first: it sets the duration from the distance, the start point, the direction and the
 * sound state. Each frame then places the player and tilts the rotator from the camera. Optional
 * sounds play at troughs of the jump curve, and EndBehaviour signals the finished jump.
 */
using UnityEngine;

public class FrogMoveBehaviour : UnitsBehaviour {
	private Frog frog;

	private Vector3 finalPoint;
	private Vector3 dirrectionVector;
	public AnimationCurve jumpCurve;
	public AnimationCurve jumpDownRotate;
	private Vector3 endSpeedVector;
	public float timeSpeed;
	private bool isEndSpeed;
	private Vector3 lastVector;
	private float lastVectorL;
	public int moveType;

	public AudioSource jumpStartSound;
	public AudioSource jumpEndSound;

	private float timeCoef = 1f;

	public bool soundInMin;
	private bool noSoundAtMinAtStart;
	private float lastEvalCoef;
	private int wayOfMove;
	private float lastEvalCoefFuture;
	private int wayOfMoveFuture;

	protected override void AfterUpdate () {
		myMoveUpdate();
		myRotateUpdate();
	}
	
	protected void myMoveUpdate() {
		if(progress<=1f) {
			float x = progress;
			// Height scales with distance. For example, from the origin with direction +X,
			// distance 4, x = 0.5 and a curve value of 0.25, the position is (2, 1, 0).
			frog.allPlayer.transform.position = pointStart + dirrectionVector*Mathf.Min(1f,x)*distance +
				Vector3.up*jumpCurve.Evaluate(x)*distance;
			// Troughs of jumpCurve are found by tracking whether it was falling and is now rising.
			// The start sound plays at the current sample, and the end sound uses a sample 0.025
			// ahead, so it sounds slightly early.
			if(soundInMin) {
				// The first frame only records curve values, because there is no previous sample
				// to compare yet.
				if(!noSoundAtMinAtStart) {
					if(wayOfMove!=0) {
						float heightSign = Mathf.Sign(-lastEvalCoef + jumpCurve.Evaluate(x));
						if(wayOfMove==-1&&heightSign==1&&jumpStartSound != null) {
							jumpStartSound.time = 0f;
							jumpStartSound.Play();
						}
					}
					if(wayOfMoveFuture!=0) {
						float heightSign = Mathf.Sign(-lastEvalCoefFuture + jumpCurve.Evaluate(x+0.025f));
						if(wayOfMoveFuture==-1&&heightSign==1&&jumpEndSound != null) {
							jumpEndSound.time = 0f;
							jumpEndSound.Play();
						}
					}

					// Mathf.Sign returns 1 for zero, so a flat stretch counts as rising.
					wayOfMove = (int)Mathf.Sign((-lastEvalCoef + jumpCurve.Evaluate(x)));
					wayOfMoveFuture = (int)Mathf.Sign((-lastEvalCoefFuture + jumpCurve.Evaluate(x+0.025f)));
				}

				noSoundAtMinAtStart = false;
				lastEvalCoef = jumpCurve.Evaluate(x);
				lastEvalCoefFuture = jumpCurve.Evaluate(x+0.025f);
			}
		}
	}

	protected void myRotateUpdate() {
		// Adds the curve's pitch to the camera's Euler angles.
		frog.rotator.transform.rotation = Quaternion.Euler(new Vector3(jumpDownRotate.Evaluate(progress),
		                                                               0f,
		                                                               0f) + frog.playerCamera.transform.rotation.eulerAngles);
	}

	private void FindEndSpeed() {
		endSpeedVector = (pointAim -  frog.allPlayer.transform.position)*10f;
		isEndSpeed = true;
	}

	public override void SetStartParametrs (System.Action action, float _liveTime, Unit _meUnit) {
		frog = (Frog)_meUnit;
		finalPoint = frog.newAim;
		distance = Vector3.Distance(finalPoint, transform.position);
		isEndSpeed = false;

		// The duration is distance times timeSpeed; for example, 4 units at 0.25 gives a 1 second
		// jump.
		base.SetStartParametrs(action,timeCoef*distance*timeSpeed,_meUnit);

		noSoundAtMinAtStart = true;
		wayOfMove = 0;
		wayOfMoveFuture = 0;
		dirrectionVector = (pointAim - frog.transform.position).normalized;
		Debug.DrawLine(pointAim,frog.transform.position,Color.red,10f);

		start = true;

		if(jumpStartSound != null) {
			jumpStartSound.time = 0f;
			jumpStartSound.Play();
		}

		// Overrides the base start point with the player root position, which is the object that
		// myMoveUpdate moves.
		pointStart = frog.allPlayer.transform.position;
	}

	public override void EndBehaviour () {
		base.EndBehaviour();
		Events.FinishJump();
		if(jumpStartSound != null) jumpStartSound.Stop();
		// The flag is still set only if no frame ran the sound tracking, for example with
		// soundInMin off. In that case the end sound plays here, on landing.
		if(noSoundAtMinAtStart&&jumpEndSound != null) {
			jumpEndSound.time = 0f;
			jumpEndSound.Play();
		}
	}
}
