using UnityEngine;

/// <summary>
/// Drifts the object around its starting local position along a randomly retimed cosine/sine path.
/// </summary>
public class s_Glowworm : MonoBehaviour 
{
    public float speed = 1;
    public float range = 1;
    private float rangeX;
    private float rangeY;
    private float speedX;
    private float speedY;
    private Transform tr;
    private float timeX;
    private float timeY;
    private Vector2 startPos;

    // Use this for initialization
    void Start()
    {
        tr = transform;
        startPos = tr.localPosition;
        RandomizeX();
        RandomizeY();
    }
    void RandomizeX()
    {
        rangeX = Random.Range(0.5f, 1);
        speedX = Random.Range(0.2f, 0.4f) * RandomDirection();
    }
    void RandomizeY()
    {
        rangeY = Random.Range(0.5f, 1);
        speedY = Random.Range(0.2f, 0.4f) * RandomDirection();
    }
    bool RandomBool()
    {
        // Range(1,100) gives 1..99, so values 1..49 make true: 49 out of 99.
        return (Random.Range(1, 100) < 50);
    }
    int RandomDirection()
    {
        bool value = RandomBool();
        int d = 1;
        if (!value)
        {
            d = -1;
        }
        return d;
    }
	// Update is called once per frame
	void Update () 
    {
        timeX = timeX + Time.deltaTime * speedX * speed;
        // Phase runs from -pi/2 to 3pi/2, a full cosine period (or down to -3pi/2 at a negative
        // speed), so restarting at -1.57 where cos is 0 avoids a jump in position.
        if (Mathf.Abs(timeX) >= 4.712f)
        {
            timeX = -1.57f;
            RandomizeX();
        }
        float xTranslate = Mathf.Cos(timeX) * rangeX * range;

        timeY = timeY + Time.deltaTime * speedY * speed;
        // Sine is near zero at 0 and at 6.28 either way, so re-randomising the speed there keeps
        // the path continuous.
        if (Mathf.Abs(timeY) >= 6.28f)
        {
            timeY = 0;
            RandomizeY();
        }
        float yTranslate = Mathf.Sin(timeY) * rangeY * range;
        // Assigning a Vector2 sum resets local Z to 0.
        tr.localPosition = startPos + new Vector2(xTranslate, yTranslate);
    }
}
