/*
 * Orbits the camera object around a target transform from touch input and moves it between preset
 * viewpoints. LateUpdate turns one-finger drags into angular velocity and two-finger pinches into
 * distance changes. It then places the camera at the target's position, offset by -distance along
 * the orbit rotation, and lets the velocity decay each frame. Orbiting runs only while
 * Global.canRotate is set, a target exists and manualMode is false. ChangeTarget and
 * ChangePosition set manualMode and tween the transform directly, and ChangeTarget clears it when
 * its position tween ends. ChangeTargetWithBack instead tweens the orbit fields that LateUpdate
 * reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pixelplacement;
using UnityEngine.Events;

public class RotateWithMouse : MonoBehaviour
{
    #region VARIABLES
    public Camera cam;

    public Transform target;
    public Animator animObject;
    public Transform targetTester;
    public List<TargetCamera> listTargets;

    public List<GameObject> measureCanvas;
    public float distance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    public float distanceMin = .5f;
    public float distanceMax = 15f;

    public float smoothTime = 2f;

    /// <summary>
    /// Orbit angles in degrees: rotationYAxis is the yaw and rotationXAxis the pitch, which
    /// ClampAngle keeps within yMinLimit..yMaxLimit.
    /// </summary>
    public float rotationYAxis = 0.0f;
    public float rotationXAxis = 0.0f;

    public float velocityX = 0.0f;
    public float velocityY = 0.0f;

    public bool canRotate;
    /// <summary>
    /// While true, LateUpdate leaves the transform alone so that tweens can move it.
    /// </summary>
    public bool manualMode=true;

    public float zoomSpeed = 0.15f;
    TargetCamera targetSelected;

    Ray ray;
    RaycastHit hit;
    #endregion

    private void Awake() {
        Global.rotateWithMouse = this;
    }

    // Use this for initialization
    void Start()
    {
        // Seeds the orbit angles from the pose in the scene, so the first orbit frame does not
        // snap the camera.
        Vector3 angles = transform.eulerAngles;
        rotationYAxis = angles.y;
        rotationXAxis = angles.x;
    }

    void LateUpdate()
    {
        if (Global.canRotate && target && !manualMode) {
            if (Input.touchCount == 1) {
                if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                    // Drags only count while the pointer is more than 200 pixels above the bottom
                    // of the screen.
                    if (Input.mousePosition.y > 200f) {
                        // The touch movement this frame in pixels, scaled by speed and 0.003; e.g.
                        // a 10-pixel horizontal move with xSpeed 120 adds 3.6 to the yaw velocity.
                        velocityX += xSpeed * Input.GetTouch(0).deltaPosition.x * 0.003f;
                        velocityY += ySpeed * Input.GetTouch(0).deltaPosition.y * 0.003f;
                    }
                }
            }

            if (Input.touchCount == 2) {
                // Store both touches.
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                // Fingers moving together make the previous gap larger than the current one, so
                // the difference is positive and the camera backs away; e.g. a gap shrinking from
                // 300 to 280 adds 20 * 0.15 = 3 units.
                distance += deltaMagnitudeDiff * zoomSpeed;
                // Kept within the limits of the target's view, set in ChangeTarget.
                distance = Mathf.Clamp(distance, distanceMin, distanceMax);
            }



            rotationYAxis += velocityX;
            rotationXAxis -= velocityY;

            rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);

            Quaternion fromRotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
            // Rotating (0, 0, -distance) by the orbit rotation puts the camera behind the target
            // along its own forward axis, so it keeps facing the target.
            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            Vector3 position = fromRotation * negDistance + target.position;

            transform.rotation = fromRotation;
            transform.position = position;

            // Each frame removes the fraction deltaTime * smoothTime of the velocity; at 60 fps
            // with smoothTime 2 that is about 3.3%, which makes a drag coast and slow down.
            velocityX = Mathf.Lerp(velocityX, 0, Time.deltaTime * smoothTime);
            velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * smoothTime);
        }
    }

    /// <summary>
    /// Tweens the camera over 1.5 s to the viewpoint stored in tc and takes tc as the new orbit
    /// target; manualMode holds LateUpdate off until CallbackFinishChangeTarget runs at the end of
    /// the position tween.
    /// </summary>
    public void ChangeTarget(TargetCamera tc) {
        manualMode = true;
        targetSelected = tc;
        rotationXAxis = ClampAngle(tc.xRotation, yMinLimit, yMaxLimit);
        Quaternion fromRotation = Quaternion.Euler(tc.xRotation, tc.yRotation, 0);
        Vector3 negDistance = new Vector3(0.0f, 0.0f, -tc.distance);
        Vector3 position = fromRotation * negDistance + tc.transform.position;

        Tween.Rotation(transform, fromRotation, 1.5f, 0f, Tween.EaseInOut, Tween.LoopType.None, null, null, true);
        Tween.Position(transform, position, 1.5f, 0f, Tween.EaseInOut, Tween.LoopType.None, null, CallbackFinishChangeTarget, true);

        // The orbit fields jump straight to the end pose, so when LateUpdate resumes it computes
        // the same pose the tween reached.
        rotationYAxis = tc.yRotation;
        rotationXAxis = tc.xRotation;
        distance = tc.distance;
        distanceMin = tc.minDistance;
        distanceMax = tc.maxDistance;
        target = targetSelected.transform;
    }

    /// <summary>
    /// Leaves manualMode and target as they are and animates the orbit fields instead of the
    /// transform, so the visible motion comes from LateUpdate applying those fields.
    /// </summary>
    public void ChangeTargetWithBack(TargetCamera tc) {
        distanceMin = tc.minDistance;
        distanceMax = tc.maxDistance;
        StartCoroutine(ChangeTargetWithBackCoroutine(tc));
    }

    IEnumerator ChangeTargetWithBackCoroutine(TargetCamera tc) {
        // Wraps Y to within -180..180, so that the nearer of the target's angle and its 360-shifted
        // twin below is the shortest turn.
        rotationYAxis = Mathf.Repeat(rotationYAxis + 180f, 360f) - 180f;
        // Pulls the camera 0.5 units back over the first 0.75 s; after the wait below, the
        // distance tweens to tc.distance.
        Tween.Value(distance, distance + .5f, HandleTweenDistance, 0.75f, 0f, Tween.EaseInOut, Tween.LoopType.None, null, null, true);
        float angleSet = 0f;
        if (tc.yRotation >= 0f) {
            // Picks the nearer of tc.yRotation and its 360-shifted twin; e.g. at 350, wrapped to
            // -10, toward 10 it compares 10 with -350 and chooses 10.
            float distanceForward = Vector2.Distance(new Vector2(0f, rotationYAxis), new Vector2(0f, tc.yRotation));
            float distanceBack = Vector2.Distance(new Vector2(0f, rotationYAxis), new Vector2(0f, -360f + tc.yRotation));
            if (distanceForward <= distanceBack) {
                angleSet = tc.yRotation;
            } else {
                angleSet = -360f + tc.yRotation;
            }
        } else {
            float distanceForward = Vector2.Distance(new Vector2(0f, rotationYAxis), new Vector2(0f, tc.yRotation));
            float distanceBack = Vector2.Distance(new Vector2(0f, rotationYAxis), new Vector2(0f, 360f + tc.yRotation));
            if (distanceForward <= distanceBack) {
                angleSet = tc.yRotation;
            } else {
                angleSet = 360f + tc.yRotation;
            }
        }

        // The angle tweens start after a 0.35 s delay, overlapping the pull-back.
        Tween.Value(rotationYAxis, angleSet, HandleTweenRotationY, 1.5f, .35f, Tween.EaseInOut, Tween.LoopType.None, null, null, true);        
        Tween.Value(rotationXAxis, tc.xRotation, HandleTweenRotationX, 1.5f, .35f, Tween.EaseInOut, Tween.LoopType.None, null, null, true);        
        // targetTester, not target, is moved toward the new viewpoint's position over 1.5 s.
        Tween.Position(targetTester, tc.transform.position, 1.5f, 0f, Tween.EaseInOut, Tween.LoopType.None, null, null, true);
        yield return new WaitForSeconds(.75f);
        Tween.Value(distance, tc.distance, HandleTweenDistance, 0.75f, 0f, Tween.EaseInOut, Tween.LoopType.None, null, null, true);
    }

    void HandleTweenDistance(float value) {
        distance = value;
    }

    void HandleTweenRotationY(float value) {
        rotationYAxis = value;
    }

    void HandleTweenRotationX(float value) {
        rotationXAxis = value;
    }

    public void CallbackFinishChangeTarget() {
        manualMode = false;
    }

    /// <summary>
    /// Works like ChangeTarget but with explicit angles, distance and target object, over 1 s; it
    /// sets manualMode and the orbit fields and does not reassign target.
    /// </summary>
    public void ChangePosition(float toRotationX, float toRotationY, float toDistance, GameObject newTarget) {
        manualMode = true;
        rotationXAxis = ClampAngle(toRotationX, yMinLimit, yMaxLimit);
        Quaternion fromRotation = Quaternion.Euler(toRotationX, toRotationY, 0);
        Vector3 negDistance = new Vector3(0.0f, 0.0f, -toDistance);
        Vector3 position = fromRotation * negDistance + newTarget.transform.position;
        Debug.Log(position);
        Tween.Rotation(transform, fromRotation, 1f, 0f, Tween.EaseInOut, Tween.LoopType.None, null, null, true);
        Tween.Position(transform, position, 1f, 0f, Tween.EaseInOut, Tween.LoopType.None, null, null, true);

        rotationYAxis = toRotationY;
        rotationXAxis = toRotationX;
        distance = toDistance;
    }

    /// <summary>
    /// Wraps the angle once into -360..360 when it lies just outside, then clamps it; e.g. -370
    /// becomes -10 and stays -10 within -20..80, while 100 is clamped to 80.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
