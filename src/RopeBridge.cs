/*
 * Simulates a rope stretched between the StartPoint and EndPoint transforms, with both ends pinned
 * and the middle points moved by Verlet integration and a fixed spacing. In the Normal state,
 * Update resizes the point list to the current distance. Suture switches it to shrinking in steps
 * down to MinLenghtClamp, and Stop then disables the component two seconds later, freezing the
 * last drawn line. FixedUpdate simulates in every state, and Update draws.
 */
using System.Collections.Generic;
using UnityEngine;

public enum RopeStatus
{
    Normal,
    Suture,
    Stop
}

    public class RopeBridge : MonoBehaviour
    {
        RopeStatus Status;
        List<RopeSegment> ropeSegments = new List<RopeSegment>();
        float ropeSegLen = 0.1f;
        [HideInInspector]
        public int segmentLength = 15;
        float lineWidth = 0.2f;
        public Transform StartPoint;
        public Transform EndPoint;
        LineRenderer lineRenderer;
        /// <summary>
        /// Tracks the point list's size for comparison with segmentLength.
        /// </summary>
        int currentSegmentLenght;
        float currentSutureTime;
        public int MinLenghtClamp;
        /// <summary>
        /// Divisor for the extra slack points added on top of the distance count.
        /// </summary>
        public int ropeTentionLineancy = 10;
        /// <summary>
        /// Segments removed per suture step, set by Suture.
        /// </summary>
        int fixValue;
        public RopeBridge childRope;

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
        private void Start()
        {
            this.lineRenderer = GetComponent<LineRenderer>();
            // The rope starts from StartPoint going down, with points 0.1 apart; Update then
            // resizes the list to the actual distance.
            Vector3 ropeStartPoint = StartPoint.position;
            for (int i = 0; i < segmentLength; i++)
            {
                this.ropeSegments.Add(new RopeSegment(ropeStartPoint));
                ropeStartPoint.y -= ropeSegLen;
            }
            currentSegmentLenght = segmentLength;
            Status = RopeStatus.Normal;
        }

        private void Update()
        {
            if (Status == RopeStatus.Normal)
            {
                float newDist = Vector2.Distance(StartPoint.position, EndPoint.position);
                // n = floor(distance / 0.1), plus n / ropeTentionLineancy in integer division as
                // slack, so 2.0 units with the default 10 gives 20 + 2 = 22.
                segmentLength = Mathf.FloorToInt(newDist / ropeSegLen) + Mathf.FloorToInt(Mathf.FloorToInt(newDist / ropeSegLen) / ropeTentionLineancy);

                // Counts above 350 drop to 300, counts from 301 to 350 stay, and anything under 4
                // becomes 4.
                if (segmentLength > 350)
                {
                    segmentLength = 300;
                }
                if (segmentLength < 4)
                {
                    segmentLength = 4;
                }
                if (currentSegmentLenght != segmentLength)
                {
                    Vector3 ropeStartPoint = EndPoint.position;
                    // New points start at EndPoint and stack downward, and the last one is pinned
                    // to EndPoint by ApplyConstraint.
                    if (currentSegmentLenght < segmentLength)
                    {
                        int newSegValue = segmentLength - currentSegmentLenght;
                        for (int i = 0; i < newSegValue; i++)
                        {
                            ropeSegments.Add(new RopeSegment(ropeStartPoint));
                            ropeStartPoint.y -= ropeSegLen;
                        }
                    }
                    else
                    {
                        int newSegValue = currentSegmentLenght - segmentLength;
                        for (int i = 0; i < newSegValue; i++)
                        {
                            // Removing at segmentLength - 1 again and again keeps the first
                            // segmentLength - 1 points and the final one: shrinking 6 to 4 keeps
                            // indices 0, 1, 2 and 5, so the point at EndPoint survives.
                            ropeSegments.RemoveAt(segmentLength - 1);
                        }
                    }

                    currentSegmentLenght = segmentLength;
                }
            }
            else if (Status == RopeStatus.Suture)
            {
                currentSutureTime += Time.deltaTime;
                // Each 0.2 s step lowers the count by fixValue, clamped to at least
                // MinLenghtClamp, so a rope of 60 with a minimum of 10 reaches it after ten steps,
                // about two seconds.
                if (currentSutureTime >= .2f)
                {
                    segmentLength -= fixValue;
                    segmentLength = Mathf.Clamp(segmentLength, MinLenghtClamp, 350);
                    currentSutureTime = 0;
                    int newSegValue = currentSegmentLenght - segmentLength;
                    // A rope sutured down to no segments keeps its last one, pinned to the end point.
                    for (int i = 0; i < newSegValue && segmentLength > 0; i++)
                    {
                        ropeSegments.RemoveAt(segmentLength - 1);
                    }
                }
                if (segmentLength <= MinLenghtClamp)
                {
                    Status = RopeStatus.Stop;
                }
            }
            else if (Status == RopeStatus.Stop)
            {
                // currentSutureTime was reset on the last suture step, so this waits two seconds
                // from then.
                currentSutureTime += Time.deltaTime;
                if (currentSutureTime >= 2f)
                {
                    // Disabling stops Update and FixedUpdate, and the LineRenderer keeps the last
                    // positions.
                    this.enabled = false;
                }
            }

            DrawRope();
        }

        private void FixedUpdate()
        {
            // The Suture branch changes segmentLength without updating currentSegmentLenght, so
            // this copy keeps the next step's removal count matched to the list.
            if (currentSegmentLenght != segmentLength)
            {
                currentSegmentLenght = segmentLength;
            }
            Simulate();
        }

        private void Simulate()
        {
            Vector2 forceGravity = new Vector2(0f, -1f);

            // Point 0 is skipped because it is pinned to StartPoint; each other point keeps its
            // last displacement and gains gravity times the step.
            for (int i = 1; i < this.segmentLength; i++)
            {
                RopeSegment firstSegment = this.ropeSegments[i];
                Vector2 velocity = firstSegment.posNow - firstSegment.posOld;
                firstSegment.posOld = firstSegment.posNow;
                firstSegment.posNow += velocity;
                firstSegment.posNow += forceGravity * Time.fixedDeltaTime;
                // RopeSegment is a struct, so the changed copy must be written back.
                this.ropeSegments[i] = firstSegment;
            }

            //CONSTRAINTS
            for (int i = 0; i < 50; i++)
            {
                this.ApplyConstraint();
            }
        }

       
        private void ApplyConstraint()
        {
            //Constrant to first point 
            RopeSegment firstSegment = this.ropeSegments[0];
            firstSegment.posNow = StartPoint.position;
            this.ropeSegments[0] = firstSegment;

            // The last point in the list is pinned to EndPoint, which is why resizing keeps that
            // point at the end.
            RopeSegment DestinySegment = this.ropeSegments[ropeSegments.Count - 1];
            DestinySegment.posNow = EndPoint.position;
            ropeSegments[ropeSegments.Count - 1] = DestinySegment;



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

                Vector2 changeAmount = changeDir * error;
                // Inner pairs split the spacing error, so points 0.14 apart against 0.1 each move
                // 0.02 toward the other. Pair 0 moves only the second point, since the first is
                // pinned.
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

        /// <summary>
        /// Splits the slack above MinLenghtClamp into ten steps; 60 segments with a minimum of 10
        /// shrink by 5. If the slack is under 10, the step is 1.
        /// </summary>
        public void Suture()
        {
            Status = RopeStatus.Suture;
            fixValue = Mathf.Max(1, (segmentLength - MinLenghtClamp) / 10);
            Debug.Log("Suture");
        }
        public void Shoot()
        {
        }
    }
