/*
 * Each physics step sets the local position to PingPong of global time*speed, from 0 to rangeX on
 * X and 0 to rangeY on Y. A zero range pins that axis at 0.
 */
using UnityEngine;

public class GimmickPingpong : MonoBehaviour
{
    public float speed;
    public float rangeX = 1.0f;
    public float rangeY = 1.0f;

    void FixedUpdate()
    {
        var x = 0f;
        var y = 0f;

        if(this.rangeX != 0f)x = Mathf.PingPong(Time.time * this.speed, this.rangeX);

        if (this.rangeY != 0f) y = Mathf.PingPong(Time.time * this.speed, this.rangeY);

        // The placed local position is discarded, so the path is measured from the parent's
        // origin.
        transform.localPosition = new Vector2(x,y);
    }
}
