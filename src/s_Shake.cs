/*
 * Shakes this object's rotation around its starting angles for a set time after each DoShake call.
 * DoShake stores the parameters and resets the shared state, and Update then advances that state
 * each frame until elapsed reaches Duration. Start must have run first, since it caches the
 * Transform and the rest rotation that DoShake and Update use.
 */
using UnityEngine;

//Эффект тряски

public class s_Shake : MonoBehaviour {
    public AnimationCurve ShakeCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);

    private float Duration = 2f;

    //speed
    private float Speed = 22f;
    private float Magnitude = 1f;
    private float DistanceForce = 100f;
    private float RotationDamper = 2f;

    private Transform tr;

    private Vector3 startPos;

    private Vector3 startRotation;

    private Vector3 rotationOffset = Vector3.zero;

    private bool isPlaying = false;

    [HideInInspector]
    public bool canUpdate;

    private float elapsed;

    private Vector3 direction;

    private float time;

    private float randomStart;
    private float distanceDamper;

    /// <summary>
    /// The rest position is the world origin, not the position the object had at start.
    /// </summary>
    private void Start()
    {
        tr = transform;
        startPos = new Vector3(0f, 0f, 0f);
        startRotation = tr.rotation.eulerAngles;
    }

    public void DoShake(float iDuration, float iSpeed, float iMagnitude, float iDistanceForce, float
        iRotationDamper)
    {
        Duration = iDuration;
        Speed = iSpeed;
        Magnitude = iMagnitude;
        DistanceForce = iDistanceForce;
        // On non-mobile builds the rotation strength is halved; for example, 2 becomes 1.
        if (s_Common.mobile) {
            RotationDamper = iRotationDamper;
        } else {
            RotationDamper = iRotationDamper / 2f;
        }
        tr.position = startPos;
        elapsed = 0f;
        direction = (startPos - tr.position).normalized;
        time = 0f;
        randomStart = Random.Range(-1000f, 1000f);
        // The position was just set to startPos, so the distance term is 0 and distanceDamper
        // comes out as 1.
        distanceDamper = 1f - Mathf.Clamp01((tr.position - startPos).magnitude / DistanceForce);
        rotationOffset = Vector3.zero;

        isPlaying = true;
    }

    private void Update()
    {
        if (isPlaying && elapsed < Duration) {
            if (elapsed >= Duration) {
                isPlaying = false;
                elapsed = Duration;
            }
            elapsed += Time.deltaTime;
            float alpha = elapsed / Duration;
            // alpha runs from 0 to 1 over Duration. The default curve eases from 1 down to 0, so
            // with it the shake is strongest at the start and dies out at the end.
            float tCurve = ShakeCurve.Evaluate(alpha) * distanceDamper;
            // The phase advances only as fast as the curve allows, so the oscillation slows down
            // as well as shrinks near the end.
            time += Time.deltaTime * tCurve;
            tr.position -= direction * Time.deltaTime * Mathf.Sin(time * Speed) * tCurve * Magnitude / 2f;
            // randomStart picks a different stretch of Perlin noise for each shake. Over the whole
            // shake the seed moves by Speed / 10; for example, 3.5 for a speed of 35.
            float seed = randomStart + Speed * alpha / 10f;
            float valY = Mathf.PerlinNoise(seed, 0f) * 2f - 1f;
            float valX = Mathf.PerlinNoise(1000f + seed, seed + 1000f) * 2f - 1f;
            float valZ = Mathf.PerlinNoise(0, seed) * 2f - 1f;
            // Each axis gets its own noise-based weight, roughly -0.5 to 1.5 on x and -0.7 to 1.3
            // on y and z. All three are scaled by the sine, the curve, Magnitude and
            // RotationDamper.
            rotationOffset = Mathf.Sin(time * Speed) * tCurve * Magnitude * new Vector3(0.5f + valX, 0.3f +
                valY, 0.3f + valZ) * RotationDamper;
            // The offset is applied to the cached rest angles each frame instead of being added
            // on, so rotations do not build up.
            tr.rotation = Quaternion.Euler(startRotation + rotationOffset);
        }
    }
}
