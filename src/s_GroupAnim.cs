/*
 * Makes a group of child transforms sway: each one gets its own random phase, speed and amplitude,
 * then every frame its Z rotation and position are offset from its starting pose by a sine of its
 * phase. Start decides which transforms take part and sizes all per-object arrays to count; Update
 * and UpdateObject index those arrays in step, so they must stay as long as tRs.
 */
using UnityEngine;

/// <summary>
/// Этот компонент анимирует объект с дочерними трансформами так,
/// чтобы все дочерние объекты плавно расходились либо колебались вправо/влево и
/// вырачивались по часовой или против часовой стрелки.
/// </summary>
public class s_GroupAnim : MonoBehaviour {

    public bool automate = true;
    public bool doMove;
    public bool doRotate = true;
    public bool onlyTargetedObjects;
    public Transform[] tRs;
    public TRange rotateRange = new TRange(0.1f, 0.15f);
    public TRange rotateSpeed = new TRange(1.5f, 2);
    public TRange moveRangeX = new TRange(0.1f, 0.15f);
    public TRange moveRangeY = new TRange(0.1f, 0.15f);
    public TRange moveSpeed = new TRange(1.5f, 2);
    private float[] rotateTimes;
    private float[] moveTimes;
    private float[] rotateRanges;
    private float[] rotateSpeeds;
    private float[] moveRangesX;
    private float[] moveRangesY;
    private float[] moveSpeeds;
    private Vector3[] startRotations;
    private Vector3[] startPositions;
    private int count;
	// Use this for initialization
	void Start () 
    {
        Transform[] allTr;
        if (onlyTargetedObjects)
        {
            targetObject[] alltargetObjects = transform.GetComponentsInChildren<targetObject>();
            int tcount = alltargetObjects.Length;
            allTr = new Transform[tcount];
            for (int i = 0; i < tcount; i++)
            {
                allTr[i] = alltargetObjects[i].transform;
            }
        }
        else
        {
            // GetComponentsInChildren without true skips inactive children.
            allTr = transform.GetComponentsInChildren<Transform>();
        }
        
        if (automate && !onlyTargetedObjects)
        {
            // The first Transform returned is this object's own, so it is left out of the count
            // and copying starts at index 1.
            count = allTr.Length - 1;
        }
        else if (onlyTargetedObjects)
        {
            count = allTr.Length;
        }
        else
        {
            // With automate and onlyTargetedObjects both off, the Inspector's tRs array is used as
            // given.
            count = tRs.Length;
        }

        // With count 0 the arrays stay unallocated and Update does nothing.
        if (count > 0)
        {
            if (automate || onlyTargetedObjects)
            {
                tRs = new Transform[count];
                for (int i = 0; i < count; i++)
                {
                    if (onlyTargetedObjects)
                    {
                        tRs[i] = allTr[i];
                    }
                    else
                    {
                        tRs[i] = allTr[i + 1];
                    }
                }
            }
            rotateTimes = new float[count];
            moveTimes = new float[count];
            rotateRanges = new float[count];
            rotateSpeeds = new float[count];
            moveRangesX = new float[count];
            moveRangesY = new float[count];
            moveSpeeds = new float[count];
            startRotations = new Vector3[count];
            startPositions = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                // Random starting phases in 0..π keep the objects from swaying in unison.
                rotateTimes[i] = Random.Range(0, Mathf.PI);
                moveTimes[i] = Random.Range(0, Mathf.PI);
                rotateRanges[i] = Random.Range(rotateRange.Min, rotateRange.Max);
                rotateSpeeds[i] = Random.Range(rotateSpeed.Min, rotateSpeed.Max);
                moveRangesX[i] = Random.Range(moveRangeX.Min, moveRangeX.Max);
                moveRangesY[i] = Random.Range(moveRangeY.Min, moveRangeY.Max);
                moveSpeeds[i] = Random.Range(moveSpeed.Min, moveSpeed.Max);
                // The starting pose is recorded so every later frame sets an absolute offset from
                // it and no drift builds up.
                startRotations[i] = tRs[i].localRotation.eulerAngles;
                startPositions[i] = tRs[i].localPosition;
            }
        }
    }
	void Update () 
    {
        for (int i = 0; i < count; i++)
        {
            UpdateObject(i);
        }
    }
    void UpdateObject(int ind)
    {
        // A destroyed or empty entry is skipped without stopping the others.
        if (tRs[ind] != null)
        {
            rotateTimes[ind] = rotateTimes[ind] + Time.deltaTime * rotateSpeeds[ind];
            // Resetting at 2π keeps the phase small; sine is 0 at both ends, so the reset causes
            // no visible jump.
            if (rotateTimes[ind] >= 2 * Mathf.PI)
            {
                rotateTimes[ind] = 0;
            }
            float sinRot = Mathf.Sin(rotateTimes[ind]);
            if (doRotate)
            {
                // Only Z carries the sway, in degrees.
                tRs[ind].localRotation = Quaternion.Euler(startRotations[ind].x, startRotations[ind].y, startRotations[ind].z + sinRot * rotateRanges[ind]);
            }


            moveTimes[ind] = moveTimes[ind] + Time.deltaTime * moveSpeeds[ind];
            if (moveTimes[ind] >= 2 * Mathf.PI)
            {
                moveTimes[ind] = 0;
            }
            // One sine drives both axes, so each object moves back and forth along a straight
            // line: with X range 0.1 and Y range 0.15 it runs between (-0.1,-0.15) and (0.1,0.15)
            // from its start.
            sinRot = Mathf.Sin(moveTimes[ind]);
            if (doMove)
            {
                tRs[ind].localPosition = startPositions[ind] + new Vector3(sinRot * moveRangesX[ind], sinRot * moveRangesY[ind], 0);
            }
        }
    }
}
