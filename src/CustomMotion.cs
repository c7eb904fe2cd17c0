using UnityEngine;

/// <summary>
/// Moves an obstacle's Rigidbody once its delay has passed, turning back every boomerang seconds.
/// </summary>
public class CustomMotion : MonoBehaviour
{
    private float delay;
    private float boomerang;
    private float elapsed;
    private Vector3 velocity;
    private Vector3 angularVelocity;

    public void setDelay(float seconds)
    {
        delay = seconds;
    }

    /// <summary>
    /// directionXY turns the motion in the screen plane from the x axis; directionZ lifts it
    /// towards z. Both are in degrees.
    /// </summary>
    public void setSpeedVector(int speed, int directionXY, int directionZ)
    {
        float xy = directionXY * Mathf.Deg2Rad;
        float z = directionZ * Mathf.Deg2Rad;
        velocity = new Vector3(Mathf.Cos(xy) * Mathf.Cos(z), Mathf.Sin(xy) * Mathf.Cos(z), Mathf.Sin(z)) * speed;
    }

    public void setAngularVelocity(Vector3 angularVelocity)
    {
        this.angularVelocity = angularVelocity;
    }

    /// <summary>
    /// boomerang: seconds after which the motion turns back, 0 for none. friction: index into the
    /// level's physic materials, for this obstacle's collider.
    /// </summary>
    public void setBoomerangOrFriction(int boomerang, int friction)
    {
        this.boomerang = boomerang;
        GetComponent<Collider>().material = GameManager.instance.levelGenerator.physMats[friction];
    }

    void FixedUpdate()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay)
            return;
        if (boomerang > 0 && elapsed - delay >= boomerang)
        {
            delay += boomerang;
            velocity = -velocity;
            angularVelocity = -angularVelocity;
        }
        Rigidbody body = GetComponent<Rigidbody>();
        body.velocity = velocity;
        body.angularVelocity = angularVelocity;
    }
}
