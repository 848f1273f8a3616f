/*
 * Simulates a rope hanging from StartPos as a chain of points that move by Verlet integration and
 * are pulled back to a fixed spacing. Start lays segmentLength points 0.25 apart straight down,
 * FixedUpdate steps the simulation and Update draws it. Both stop after five seconds, leaving the
 * last drawn line in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rope : MonoBehaviour
{
    LineRenderer lineRenderer;
    List<RopeSegment> ropeSegments = new List<RopeSegment>();
    float ropeSegLen = 0.25f;
    /// <summary>
    /// segmentLength must be set before Start, since the point list is built from it and every loop
    /// indexes by it.
    /// </summary>
    [HideInInspector]
    public int segmentLength = 35;
    float lineWidth = 0.1f;
    public Vector2 StartPos;
    bool canMove = true;
    float currentTimer;

    private void Start()
    {
        this.lineRenderer = GetComponent<LineRenderer>();
        Vector3 ropeStartPoint = StartPos;
        for (int i = 0; i < segmentLength; i++)
        {
            this.ropeSegments.Add(new RopeSegment(ropeStartPoint));
            ropeStartPoint.y -= ropeSegLen;
        }
    }

    private void Update()
    {
        if(canMove)
        DrawRope();

        currentTimer += Time.deltaTime;
        if (currentTimer > 5f)
            canMove = false;
    }
    private void FixedUpdate()
    {
        if(canMove)
        Simulate();
    }

    private void Simulate()
    {
        // SIMULATION
        Vector2 forceGravity = new Vector2(0f, -1.5f);

        // Point 0 is skipped here because ApplyConstraint pins it to StartPos. Each other point
        // carries on by its last displacement plus gravity times the step, so with a 0.02 s step
        // it gains 0.03 downward per step.
        for (int i = 1; i < this.segmentLength; i++)
        {
            RopeSegment firstSegment = this.ropeSegments[i];
            Vector2 velocity = firstSegment.posNow - firstSegment.posOld;
            firstSegment.posOld = firstSegment.posNow;
            firstSegment.posNow += velocity;
            firstSegment.posNow += forceGravity * Time.fixedDeltaTime;
            // RopeSegment is a struct, so the changed copy has to be written back.
            this.ropeSegments[i] = firstSegment;
        }

        //CONSTRAINTS
        for (int i = 0; i < 50; i++)
        {
            // Fifty passes let the spacing corrections spread along the chain.
            this.ApplyConstraint();
        }
    }

    private void ApplyConstraint()
    {
        //Constrant to first point 
        RopeSegment firstSegment = this.ropeSegments[0];
        firstSegment.posNow = StartPos;
        this.ropeSegments[0] = firstSegment;

        for (int i = 0; i < this.segmentLength - 1; i++)
        {
            RopeSegment firstSeg = this.ropeSegments[i];
            RopeSegment secondSeg = this.ropeSegments[i + 1];

            float dist = (firstSeg.posNow - secondSeg.posNow).magnitude;
            float error = Mathf.Abs(dist - ropeSegLen);
            Vector2 changeDir = Vector2.zero;

            if (dist > ropeSegLen)
            {
                changeDir = (firstSeg.posNow - secondSeg.posNow).normalized;

            }
            else if (dist < ropeSegLen)
            {
                changeDir = (secondSeg.posNow - firstSeg.posNow).normalized;
            }

            // Both points move half the error toward the target spacing: at 0.35 apart the error
            // is 0.1, so each shifts 0.05 toward the other. The pinned first point never moves,
            // and its neighbour takes the whole correction.
            Vector2 changeAmount = changeDir * error;
            if (i != 0)
            {
                firstSeg.posNow -= changeAmount * 0.5f;
                this.ropeSegments[i] = firstSeg;
                secondSeg.posNow += changeAmount * 0.5f;
                this.ropeSegments[i + 1] = secondSeg;
            }
            else
            {
                secondSeg.posNow += changeAmount;
                this.ropeSegments[i + 1] = secondSeg;
            }
        }
    }

    private void DrawRope()
    {
        lineRenderer.startWidth = this.lineWidth;
        lineRenderer.endWidth = this.lineWidth;

        Vector3[] ropePositions = new Vector3[this.segmentLength];
        for (int i = 0; i < this.segmentLength; i++)
        {
            ropePositions[i] = this.ropeSegments[i].posNow;
        }
        lineRenderer.positionCount = ropePositions.Length;
        lineRenderer.SetPositions(ropePositions);
    }

    public struct RopeSegment
    {
        public Vector2 posNow;
        public Vector2 posOld;

        public RopeSegment(Vector2 pos)
        {
            this.posNow = pos;
            this.posOld = pos;
        }
    }
}
