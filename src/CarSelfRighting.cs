/*
 * Lifts the car one unit and resets its orientation once it has stayed overturned and slower than
 * the threshold for longer than the wait time.
 */
using UnityEngine;

public class CarSelfRighting : MonoBehaviour
{
    private float lastOkTime;

    [SerializeField]
    private float waitTime = 3.0f;

    [SerializeField]
    private float velocityThreshold = 1.0f;

    private void Update()
    {
        // Being upright or moving faster than the threshold resets the timer. With waitTime 3, the
        // car is righted after 3 s spent overturned and nearly still.
        if (transform.up.y > 0 || GetComponent<Rigidbody>().velocity.magnitude > velocityThreshold)
            lastOkTime = Time.time;

        if (Time.time > lastOkTime + waitTime)
            RightCar();
    }

    private void RightCar()
    {
        transform.position += Vector3.up;
        // LookRotation with the default up vector keeps the current forward direction and turns
        // the up vector back toward world up.
        transform.rotation = Quaternion.LookRotation(transform.forward);
    }
}
