// Stand-in for the vehicle physics assets (a car kit's VehicleParent, Suspension, VehicleAssist,
// FlipControl, MobileInputGet, VehicleDamage, plus a bike and a helicopter controller): a simple
// arcade model that drives the vehicle's Rigidbody, or its transform when it has none.
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class VehicleParent : MonoBehaviour
{
    public float topSpeed = 30f;
    public float acceleration = 10f;
    public float brakeDeceleration = 20f;
    public float turnRate = 60f;
    public float boostFactor = 1.5f;

    private float accelInput;
    private float brakeInput;
    private float ebrakeInput;
    private float steerInput;
    private bool boostInput;
    private float speed;

    // Speed of the vehicle in units per second.
    public float velMag
    {
        get { return VehicleMotion.Speed(GetComponent<Rigidbody>(), speed); }
    }

    public void SetAccel(float f)
    {
        accelInput = Mathf.Clamp01(f);
    }

    public void SetBrake(float f)
    {
        brakeInput = Mathf.Clamp01(f);
    }

    // Switched off (parked), the vehicle is still held by its wheels: the e-brake slows it at once.
    public void SetEbrake(float f)
    {
        ebrakeInput = Mathf.Clamp01(f);
        if (!enabled)
        {
            Step(0f, 0f, 0f, 1f, Time.deltaTime);
        }
    }

    public void SetSteer(float f)
    {
        steerInput = Mathf.Clamp(f, -1f, 1f);
    }

    public void SetBoost(bool b)
    {
        boostInput = b;
    }

    // One step of motion from the given pedals and steer, with the e-brake as set.
    private void Step(float accel, float brake, float steer, float boost, float dt)
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        speed = VehicleMotion.ForwardSpeed(transform, rb, speed);
        speed = VehicleMotion.NextSpeed(speed, accel, brake, ebrakeInput,
            topSpeed * boost, acceleration * boost, brakeDeceleration, dt);
        VehicleMotion.Move(transform, rb, speed, VehicleMotion.GroundYaw(steer, speed, turnRate), false, dt);
    }

    void FixedUpdate()
    {
        Step(accelInput, brakeInput, steerInput, boostInput ? boostFactor : 1f, Time.fixedDeltaTime);

        // The wheels' steer angle is the steer input, -1 (full left) to 1 (full right).
        foreach (Suspension suspension in GetComponentsInChildren<Suspension>())
        {
            suspension.steerAngle = steerInput;
        }
    }
}

public class Suspension : MonoBehaviour
{
    public float steerAngle;
}

public class VehicleAssist : MonoBehaviour
{
}

public class FlipControl : MonoBehaviour
{
}

public class MobileInputGet : MonoBehaviour
{
}

public class VehicleDamage : MonoBehaviour
{
    // Impacts slower than this leave no damage.
    private const float ImpactThreshold = 5f;

    public float damage;

    public void ApplyDamage(float amount)
    {
        if (amount > 0f)
        {
            damage += amount;
        }
    }

    public void Repair()
    {
        damage = 0f;
    }

    void OnCollisionEnter(Collision collision)
    {
        ApplyDamage(collision.relativeVelocity.magnitude - ImpactThreshold);
    }
}

// Bikes and helicopters: while enabled, each moves its vehicle from the inputs VehicleInputCatcher reads.
public abstract class RiddenVehicle : MonoBehaviour
{
    public float topSpeed;
    public float acceleration;
    public float brakeDeceleration;
    public float turnRate;

    private float speed;

    // A flying vehicle keeps its height and turns on the spot.
    protected abstract bool Flies { get; }

    void FixedUpdate()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        float dt = Time.fixedDeltaTime;
        float steer = VehicleMotion.SteerInput();
        speed = VehicleMotion.ForwardSpeed(transform, rb, speed);
        speed = VehicleMotion.NextSpeed(speed, VehicleMotion.AccelInput(), VehicleMotion.BrakeInput(), 0f,
            topSpeed, acceleration, brakeDeceleration, dt);
        float yaw = Flies ? steer * turnRate : VehicleMotion.GroundYaw(steer, speed, turnRate);
        VehicleMotion.Move(transform, rb, speed, yaw, Flies, dt);
    }
}

public class BikeControl : RiddenVehicle
{
    public BikeControl() { topSpeed = 25f; acceleration = 12f; brakeDeceleration = 20f; turnRate = 70f; }
    protected override bool Flies { get { return false; } }
}

public class HelicopterController : RiddenVehicle
{
    public HelicopterController() { topSpeed = 40f; acceleration = 8f; brakeDeceleration = 10f; turnRate = 45f; }
    protected override bool Flies { get { return true; } }
}

// Shared by the vehicles above.
internal static class VehicleMotion
{
    // Speed under which steering is weaker, as it is for a car barely rolling.
    private const float FullSteerSpeed = 5f;
    private const float CoastDeceleration = 1f;
    private const float ReverseFraction = 0.3f;

    // The same buttons and axis that the game's VehicleInputCatcher reads for cars.
    public static float AccelInput()
    {
        return CrossPlatformInputManager.GetButton("AccelerationButton") ? 1f : 0f;
    }

    public static float BrakeInput()
    {
        return CrossPlatformInputManager.GetButton("BrakeButton") ? 1f : 0f;
    }

    public static float SteerInput()
    {
        float h = CrossPlatformInputManager.GetAxis("Joystick_Horizontal");
        if (h < -0.01f || CrossPlatformInputManager.GetButton("LeftButton")
            || CrossPlatformInputManager.GetButton("Actor2DLeftButton")
            || CrossPlatformInputManager.GetButton("Actor2DLeftRunButton"))
        {
            return -1f;
        }
        if (h > 0.01f || CrossPlatformInputManager.GetButton("RightButton")
            || CrossPlatformInputManager.GetButton("Actor2DRightButton")
            || CrossPlatformInputManager.GetButton("Actor2DRightRunButton"))
        {
            return 1f;
        }
        return 0f;
    }

    private static bool Physical(Rigidbody rb)
    {
        return rb != null && !rb.isKinematic;
    }

    public static float Speed(Rigidbody rb, float speed)
    {
        return Physical(rb) ? rb.velocity.magnitude : Mathf.Abs(speed);
    }

    // Signed speed along the vehicle's forward; kept by the caller when there is no physics body.
    public static float ForwardSpeed(Transform t, Rigidbody rb, float speed)
    {
        return Physical(rb) ? Vector3.Dot(rb.velocity, t.forward) : speed;
    }

    // Accelerates toward top speed, brakes to a stop and then reverses slowly while the brake is
    // held; the e-brake only stops; with no pedal the vehicle coasts to a stop.
    public static float NextSpeed(float speed, float accel, float brake, float ebrake,
        float top, float acceleration, float braking, float dt)
    {
        if (ebrake > 0f)
        {
            speed = Mathf.MoveTowards(speed, 0f, ebrake * braking * dt);
        }
        if (accel > 0f && speed < top)
        {
            speed = Mathf.Min(speed + accel * acceleration * dt, top);
        }
        if (brake > 0f)
        {
            if (speed > 0.01f)
            {
                speed = Mathf.MoveTowards(speed, 0f, brake * braking * dt);
            }
            else if (accel <= 0f && ebrake <= 0f)
            {
                speed = Mathf.Max(speed - brake * acceleration * dt, -top * ReverseFraction);
            }
        }
        if (accel <= 0f && brake <= 0f && ebrake <= 0f)
        {
            speed = Mathf.MoveTowards(speed, 0f, CoastDeceleration * dt);
        }
        return speed;
    }

    // Turn rate in degrees per second for a wheeled vehicle: none when standing, reversed when
    // going backwards.
    public static float GroundYaw(float steer, float speed, float turnRate)
    {
        float yaw = steer * turnRate * Mathf.Clamp01(Mathf.Abs(speed) / FullSteerSpeed);
        return speed < 0f ? -yaw : yaw;
    }

    // Sets the forward speed (dropping sideways slip; keeping vertical motion unless flying) and
    // the turn about the vehicle's up axis.
    public static void Move(Transform t, Rigidbody rb, float speed, float yaw, bool flying, float dt)
    {
        if (Physical(rb))
        {
            Vector3 v = rb.velocity;
            v = v - t.forward * Vector3.Dot(v, t.forward) - t.right * Vector3.Dot(v, t.right);
            if (flying)
            {
                v = Vector3.zero;
            }
            rb.velocity = v + t.forward * speed;
            rb.angularVelocity = t.up * (yaw * Mathf.Deg2Rad);
        }
        else
        {
            t.position = t.position + t.forward * (speed * dt);
            t.Rotate(new Vector3(0f, yaw * dt, 0f));
        }
    }
}
