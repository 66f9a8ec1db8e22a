/*
 * Steers a flying creature by impulses instead of direct positions. Each SetGoalPosition call
 * pushes it toward the goal, or away from it when inside the keep-away radius, and switches to
 * reduced acceleration and top speed near the goal, with hysteresis. CalculateMoveThisFrame then
 * caps the accumulated impulse at the current top speed. Overlapping objects on the same layer
 * push each other apart on every trigger frame.
 */
using UnityEngine;

public class LDAIMovementFlyingHunter : TM_MovementComponent {
    GameManager theGame;
    LDCameraManager mainCamera;
    public LDGameActor myOwningActor;

    public float AccelerationPerSecond;
    public float MaxFlightSpeed;

    public float MinDistanceFromGoalForKeepAway;
    public float RangeToTargetInWhichToSlowDown;

    /// <summary>
    /// Both values stay 0 until SetGoalPosition first runs, and while the speed is 0 the per-frame
    /// cap reduces any impulse to zero.
    /// </summary>
    float fModifiedMaxSpeed;
    float fModifiedAcceleration;
    /// <summary>
    /// Remembers the previous call's slow state so the exit radius can be larger than the entry
    /// radius.
    /// </summary>
    bool bInSlowedApproachState;



    public virtual void Awake()
    {
        theGame = GameManager.GetGame();
        mainCamera = UnityEngine.Camera.main.GetComponent<LDCameraManager>();
    }
	
	public virtual void Update () {
        CalculateMoveThisFrame();
	}

    public override void SetGoalPosition(Vector2 vGoal)
    {
        Vector2 vToGoal = vGoal - myOwningActor.GetTargetingPosition();
        if (vToGoal.sqrMagnitude <MinDistanceFromGoalForKeepAway * MinDistanceFromGoalForKeepAway)
        {
            // Inside the keep-away distance the direction is flipped, so the flier backs away from
            // the goal.
            vToGoal *= -1.0f; //reverse inside keepaway
        }

        fModifiedAcceleration = AccelerationPerSecond;
        fModifiedMaxSpeed = MaxFlightSpeed;

        if (RangeToTargetInWhichToSlowDown != 0.0f)
        {
            float fMinRangeToSlowDown = RangeToTargetInWhichToSlowDown;
            if (bInSlowedApproachState)
            {
                // With a slow-down range of 4, slowing starts inside 4 and only stops beyond 6,
                // which avoids toggling at the boundary.
                fMinRangeToSlowDown *= 1.5f; //hysteresis
            }

            if (vToGoal.sqrMagnitude < fMinRangeToSlowDown* fMinRangeToSlowDown)
            {
                fModifiedAcceleration = AccelerationPerSecond * 0.1f;
                fModifiedMaxSpeed = MaxFlightSpeed * 0.2f;
                bInSlowedApproachState = true;
            } else
            {
                bInSlowedApproachState = false;
            }

        }



        // A zero offset stays zero after normalising, so a goal exactly at the targeting position
        // adds no impulse.
        vToGoal.Normalize();        
        vToGoal *= fModifiedAcceleration;

        AddImpulse(vToGoal, 0.0f);
    }

    public override void CalculateMoveThisFrame()
    {
        base.CalculateMoveThisFrame();

        // Over the cap, the impulse is rescaled to 98% of it; with a cap of 5, an impulse of
        // length 7 becomes 4.9.
        if (_vImpulse.sqrMagnitude > fModifiedMaxSpeed * fModifiedMaxSpeed)
        {
            //simulate drag
            Vector2 vDir = _vImpulse.normalized;
            vDir *= fModifiedMaxSpeed * 0.98f;
            _vImpulse = vDir;
        }
    }

    public void OnTriggerEnter2D(Collider2D hitObject)
    {
        OnHitObject(hitObject.gameObject);
    }

    public void OnTriggerStay2D(Collider2D hitObject)
    {
        OnHitObject(hitObject.gameObject);
    }

    /// <summary>
    /// Pushes this flier away from the other object, and the other the opposite way, each by the
    /// current acceleration. It runs on entry and on every stay frame, and always returns true.
    /// </summary>
    protected bool OnHitObject(GameObject hitObject)
    {
        if (hitObject.layer == gameObject.layer)
        {
            Vector2 vNewForce = (Vector2)hitObject.transform.position - (Vector2)transform.position;
            vNewForce.Normalize();
            if (vNewForce == Vector2.zero)
            {
                // Coincident positions get a random direction inside the unit circle, which can be
                // shorter than 1 and so gives a weaker push.
                vNewForce = Random.insideUnitCircle;
            }
            
            vNewForce *= -1.0f * fModifiedAcceleration;
            AddImpulse(vNewForce, 0.0f);


            //maybe affect other guy too
            TM_MovementComponent other = hitObject.GetComponent<TM_MovementComponent>();
            if (other != null)
            {
                // Pushes the other mover in the opposite direction, away from this one.
                other.AddImpulse(vNewForce * -1.0f, 0.0f);
            }
        }

        return true;

    }
}
