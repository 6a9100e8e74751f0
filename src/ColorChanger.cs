/*
 * Drives a TweenColor's target through a ramp of seven color stops over rotationTime seconds. Each
 * frame, time moves forward, or backward while ping is false. The code then picks the segment
 * between two stops, blends them, and clamps each channel to at least 82/255. At the end of the
 * ramp it either reverses direction when pingpong is set, or disables itself.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour
{
    public TweenColor tween;
    public float rotationTime;
    public bool pingpong;

    int index = 0;
    float currentTime = 0;
    float baseColor = 1.0f / 255.0f * 82f;

    float[] r = new float[] { 1, 1, 1, 0, 0, 1, 1 };
    float[] g = new float[] { 1, 0, 0, 0, 1, 0, 1 };
    float[] b = new float[] { 0, 0, 1, 1, 1, 1, 0 };

    bool ping = true;

    // Update is called once per frame
    void Update()
    {
        float delta = Time.deltaTime;
        currentTime += (ping ? delta : -delta);

        // The ramp has six equal segments. For example, with rotationTime 6 and currentTime 2.5,
        // index is 2 and the blend is 0.5 between stop 2 (1,0,1) and stop 3 (0,0,1). That gives
        // (0.5,0,1), and g is then clamped up to about 0.32.
        index = (int)(currentTime / rotationTime * (r.Length-1));

        if (currentTime > rotationTime || index + 1 == r.Length)
        {
            // At or past the end, time is pinned to the last segment. With pingpong, the direction
            // flips and this frame's color update is skipped.
            index = r.Length - 2;
            currentTime = rotationTime;

            if (pingpong)
            {
                ping = !ping;
                return;
            }
            else
            {
                enabled = false;
            }
        }

        if(!ping && currentTime < 0)
        {
            // When running backward below zero, pingpong turns the direction forward again, and
            // time restarts at 0.
            if(pingpong)
            {
                ping = !ping;
            }
            currentTime = 0;
        }

        float lerpValue = currentTime / (rotationTime / (r.Length - 1));

        // The value from the line above is overwritten here. This is the fraction inside the
        // current segment: (t - index*seg) / seg.
        lerpValue = (currentTime - index * (rotationTime / (r.Length - 1))) /
            ((index + 1) * (rotationTime / (r.Length - 1)) - index * (rotationTime / (r.Length - 1)));


        float x = Mathf.Lerp(r[index], r[index + 1], lerpValue);
        float y = Mathf.Lerp(g[index], g[index + 1], lerpValue);
        float z = Mathf.Lerp(b[index], b[index + 1], lerpValue);

        if (x < baseColor) x = baseColor;
        if (y < baseColor) y = baseColor;
        if (z < baseColor) z = baseColor;

        tween.to = new Color(x, y, z);
    }
}
