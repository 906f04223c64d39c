/*
 * Orbits this camera around a target during LateUpdate. Moving touches feed two angular
 * velocities, which shift stored yaw and pitch angles; pitch is clamped, and the camera is placed
 * distance units behind the target along the resulting rotation. A two-finger pinch changes
 * distance within distanceMin..distanceMax. Start sets a fixed pose and reads its angles, and
 * nothing moves while target is null. The velocities decay toward zero each frame, so the orbit
 * coasts after the finger stops.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse drag Orbit with zoom")]
public class DragMouseOrbit : MonoBehaviour
{
    public Transform target;
    public float distance = 7.5f;
    public float xSpeed = 2.5f;
    public float ySpeed = 2.5f;

    public float yMinLimit = 0f;
    public float yMaxLimit = 80f;

    public float distanceMin = 4f;
    public float distanceMax = 11.5f;

    public float smoothTime = 2f;

    /// <summary>
    /// Accumulated yaw and pitch in degrees; pitch is kept inside yMinLimit..yMaxLimit by
    /// ClampAngle.
    /// </summary>
    float rotationYAxis = 0.0f;
    float rotationXAxis = 0.0f;

    /// <summary>
    /// Per-frame angle increments: leerTouch adds to them and LateUpdate decays them.
    /// </summary>
    float velocityX = 0.0f;
    float velocityY = 0.0f;

    void Start()
    {
        // Freezing rotation stops physics from turning the body while this script writes its
        // rotation.
        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }

        this.gameObject.transform.position = new Vector3(-0.2000211f, 1.680671f, -7.085715f);
        this.gameObject.transform.rotation = Quaternion.Euler(new Vector3(13.73f, 0, 0));
        // The orbit starts from the pose just set.
        Vector3 angles = transform.eulerAngles;
        rotationYAxis = angles.y;
        rotationXAxis = angles.x;
    }
 
    void LateUpdate()
    {
        if (target)
        {
            leerTouch();
            rotationYAxis += velocityX;
            rotationXAxis -= velocityY;

            rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);

            Quaternion fromRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);
            Quaternion toRotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
            Quaternion rotation = toRotation;
            

            // Zoom needs both fingers moving. Their current separation is compared with last
            // frame's (position minus deltaPosition): spreading moves the camera in by
            // fixedDeltaTime*5, e.g. 0.02*5 = 0.1 units per frame, and pinching moves it out.
            if (Input.touchCount == 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    if (Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        Vector3 touchDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
                        Vector3 prevTouchDist = Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
                        if (touchDist.magnitude > prevTouchDist.magnitude)
                        {
                            distance = Mathf.Clamp(distance - Time.fixedDeltaTime * 5f, distanceMin, distanceMax);
                        }
                        else
                        {
                            distance = Mathf.Clamp(distance + Time.fixedDeltaTime * 5f, distanceMin, distanceMax);
                        }
                    }
                }
            }

            // Rotating a -Z offset puts the camera behind the target, facing it; e.g. distance 7.5
            // with identity rotation gives target.position + (0,0,-7.5).
            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            Vector3 position = rotation * negDistance + target.position;
 
            transform.rotation = rotation;
            transform.position = position;
            
            // With t = deltaTime*smoothTime, at 60 fps and smoothTime 2 each frame keeps about 97%
            // of the velocity.
            velocityX = Mathf.Lerp(velocityX, 0, Time.deltaTime * smoothTime);
            velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * smoothTime);
        }
    }

    /// <summary>
    /// Wraps by a single 360 step only when the angle is past ±360, then clamps; e.g. -370 with
    /// limits 0..80 becomes -10, then 0.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }

    private void leerTouch()
    {
        foreach (Touch touch in Input.touches)
        {
            Vector3 position = Vector3.zero;
            position.x = touch.position.x;
            position.y = touch.position.y;
            
            // Every moving touch adds the frame's mouse-axis deltas, so two moving fingers add
            // twice. The yaw gain also grows with distance.
            if (touch.phase == TouchPhase.Moved)
            {    
                velocityX += xSpeed * Input.GetAxis("Mouse X") * distance * 0.02f;
                velocityY += ySpeed * Input.GetAxis("Mouse Y") * 0.02f;
            }
        }
    }

    /// <summary>
    /// Only the target changes; angles and distance carry over to the new target.
    /// </summary>
    public void setTarget(Transform pTarget)
    {
        this.target = pTarget;
    }
}
