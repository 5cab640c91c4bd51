using System.Collections.Generic;
using UnityEngine;
using HFramework.API;

using H.Games.SlingDrift.Roads;

namespace H.Games.SlingDrift
{
    /// <summary>
    /// Track builder.
    /// 
    /// Generate finite amount of segments in track.
    /// 
    /// </summary>
    public class TrackBuilder : MonoBehaviour
    {
        public ObjectPool[] segmentPools;

        public ObjectPool segmentPoolLoops;

        public ObjectPool segmentPoolStraight;

        public ObjectPool segmentPoolStart;

        public ObjectPool segmentPoolFinish;

        /// <summary>
        /// amount of segments before finish
        /// </summary>
        public int length = 9;

        /// <summary>
        /// chance to next segment in track will be straight
        /// </summary>
        public int straightSegmentChance = 60;

        /// <summary>
        /// Minimum distance between loop segments
        /// </summary>
        public int minLoopSegmentsDistance = 8;

        /// <summary>
        /// chance to next segment in track will be loop
        /// </summary>
        public int loopSegmentChance = 25;

        /// <summary>
        /// Minimum distance between different segments
        /// </summary>
        public float segmentsToleranceRadius = 2.0f;

        public Color color;
        public bool debugToggle = false;

        private RoadSegment startingSegment;
        private RoadSegment finishingSegment;
        private List<RoadSegment> generatedSegments;

        private RoadSegment.Direction trackDirection;
        private RoadSegment.Direction trackDirectionOpposite;

        private int segmentsFromLastLoopCount = 0;

        void Start()
        {
            SlingDriftCustomConfig config = null;
            if (GameController.GetInstance() != null)
            {
                config = GameController.GetInstance().config;
            }
            if (config != null)
            {
                // The config length is applied before the first track is generated.
                length = config.length;
            }

            GenerateNewTrack(null);
        }

        void Update()
        {
            if (debugToggle)
            {
                debugToggle = false;
                // Returns the finish segment first, because generation called with null does not
                // reuse it.
                ObjectPool.ReturnObject(finishingSegment.gameObject);
                GenerateNewTrack(null);
            }
        }

        /// <summary>
        /// Generates target amount of segments in track
        /// </summary>
        /// <param name="startSegment">Position and rotation of first segment in track</param>
        public void GenerateNewTrack(RoadSegment startSegment)
        {
            // Returns the previous start segment and the generated segments to their pools. The
            // finish segment is handled inside the loop.
            Clear();
            generatedSegments = new List<RoadSegment>();
            if (startSegment == null)
            {
                // Without a given start, a fresh start segment is taken from the pool. Otherwise
                // the given segment, such as the previous finish, becomes the new start.
                startSegment = CreateSegmentFromPool(segmentPoolStart);
            }

            int tryCounter = 0;
            do
            {
                ClearGeneratedSegments();

                // The finish segment stays in use when it is the start segment passed in.
                if (startSegment != finishingSegment)
                {
                    ClearFinishingSegment();
                }

                GenerateSegments(startSegment);
                tryCounter++;
                // Gives up after 101 attempts and keeps the last track even if segments overlap.
                if (tryCounter > 100)
                {
                    Debug.Log("Track generation failed after more than 100 tries. :(");
                    break;
                }
            } while (!IsTrackAlright());
        }

        /// <summary>
        /// Clear and return objects to pools
        /// </summary>
        public void Clear()
        {
            // Does not return the finish segment.
            if (startingSegment != null)
            {
                ObjectPool.ReturnObject(startingSegment.gameObject);
            }

            ClearGeneratedSegments();
        }

        /// <summary>
        /// Clears and return segments pool
        /// </summary>
        private void ClearGeneratedSegments()
        {
            if (generatedSegments != null)
            {
                for (int i = 0; i < generatedSegments.Count; i++)
                {
                    if (generatedSegments[i] != null)
                    {
                        ObjectPool.ReturnObject(generatedSegments[i].gameObject);
                    }
                }
                generatedSegments.Clear();
            }
        }

        /// <summary>
        /// Clears and return finishing segment to pool
        /// </summary>
        private void ClearFinishingSegment()
        {
            if (finishingSegment != null)
            {
                ObjectPool.ReturnObject(finishingSegment.gameObject);
            }
        }

        /// <summary>
        /// Sets color for all segments
        /// </summary>
        /// <param name="newColor">New color</param>
        public void SetSegmentsColor(Color newColor)
        {
            if (startingSegment != null)
            {
                startingSegment.SetColor(newColor);
            }

            // Needs GenerateNewTrack to have run so the list exists. The finish segment is not
            // recolored.
            for (int i = 0; i < generatedSegments.Count; i++)
            {
                if (generatedSegments[i] != null)
                {
                    generatedSegments[i].SetColor(newColor);
                }
            }
        }

        /// <summary>
        /// Generating segments starting with given position and rotation
        /// </summary>
        /// <param name="startSegment">Starting segment</param>
        private void GenerateSegments(RoadSegment startSegment)
        {
            RoadSegment currentSegment = null;
            RoadSegment previousSegment = null;
            int pivotsCount = 0;

            bool trackFinished = false;

            previousSegment = startingSegment = startSegment;

            trackDirection = startSegment.direction;
            // For example, Up (0) gives Down (2) and Left (1) gives Right (3).
            trackDirectionOpposite = (RoadSegment.Direction)(((int)trackDirection + 2) % 4);

            segmentsFromLastLoopCount = 0;
            do
            {
                bool loopSegment = false;
                bool finisingSegment = false;

                // limiting segments count
                if (pivotsCount >= length)
                {
                    currentSegment = CreateFinishSegment();
                    finisingSegment = true;
                }
                else
                    // allow loop segments at exact distance
                    if (segmentsFromLastLoopCount >= minLoopSegmentsDistance && Random.Range(0, 100) < loopSegmentChance)
                {
                    currentSegment = CreateLoopSegment();
                    loopSegment = true;
                }
                else
                        // straight segments are more likely
                        if (Random.Range(0, 100) < straightSegmentChance || previousSegment.forceStraightSegmentAfter)
                {
                    currentSegment = CreateStraightSegment();
                }
                else
                {
                    currentSegment = CreateRandomSegment();
                }

                // new segment shouldn't rotate same side as previous or even its opposite side after spawning
                if (currentSegment.direction == previousSegment.direction && !finisingSegment)
                {
                    ObjectPool.ReturnObject(currentSegment.gameObject);
                }
                else
                {
                    Vector3 newPosition = previousSegment.GetEndTransform().position;

                    float rotationAngle = 0;
                    // Turns the direction the previous segment exits toward into a quarter-turn
                    // angle.
                    switch (previousSegment.direction)
                    {
                        case RoadSegment.Direction.Up:
                            rotationAngle = 0;
                            break;
                        case RoadSegment.Direction.Down:
                            rotationAngle = 180;
                            break;
                        case RoadSegment.Direction.Left:
                            rotationAngle = 90;
                            break;
                        case RoadSegment.Direction.Right:
                            rotationAngle = 270;
                            break;
                    }

                    // Adds the previous segment's own rotation so the angles build up along the
                    // track. For example, Left (90) on a segment already at 90 gives 180.
                    rotationAngle += previousSegment.transform.rotation.eulerAngles.z;

                    currentSegment.transform.Rotate(0, 0, rotationAngle);

                    RoadSegment.Direction segmentDirection = GetRotatedDirection(currentSegment);
                    // Prevents the track from heading back against the start direction. The finish
                    // segment is exempt.
                    if (segmentDirection == trackDirectionOpposite && !finisingSegment)
                    {
                        ObjectPool.ReturnObject(currentSegment.gameObject);
                    }
                    else
                    {
                        // Read after rotating and while the segment is still at the origin, so
                        // this is the rotated offset of Begin. Subtracting it puts Begin on the
                        // previous End.
                        Vector3 diference = currentSegment.GetBeginTransform().position;
                        newPosition -= diference;
                        currentSegment.transform.position = newPosition;

                        if (finisingSegment)
                        {
                            finishingSegment = currentSegment;
                            trackFinished = true;
                        }
                        else
                        {
                            generatedSegments.Add(currentSegment);
                        }

                        previousSegment = currentSegment;
                        // The finish segment's pivots count as well.
                        pivotsCount += currentSegment.GetPivotsCount();
                        // Reset comes after placement and rolls coins and resets checkpoints for
                        // this use.
                        currentSegment.Reset();

                        if (loopSegment)
                        {
                            segmentsFromLastLoopCount = 0;
                        }
                        else
                        {
                            segmentsFromLastLoopCount++;
                        }
                    }
                }
            } while (pivotsCount < length || !trackFinished) ;
        }

        /// <summary>
        /// Creates random segment for next segments generation
        /// </summary>
        /// <returns>Random segment</returns>
        RoadSegment CreateRandomSegment()
        {
            RoadSegment obj;
            do
            {
                // Every pool is equally likely. Draws repeat until a pool yields an object with a
                // RoadSegment.
                obj = CreateSegmentFromPool(segmentPools[Random.Range(0, segmentPools.Length)]);
            } while (obj == null);

            return obj;
        }

        /// <summary>
        /// Tries to create loop segment
        /// </summary>
        /// <returns>Loop segment or random segment if couldn't create loop</returns>
        RoadSegment CreateLoopSegment()
        {
            RoadSegment obj = CreateSegmentFromPool(segmentPoolLoops);
            if (obj == null)
            {
                return CreateRandomSegment();
            }
            else
            {
                return obj;
            }
        }

        /// <summary>
        /// Tries to create straight segment
        /// </summary>
        /// <returns>Straight segment or random segment if couldn't create straight</returns>
        RoadSegment CreateStraightSegment()
        {
            RoadSegment obj = CreateSegmentFromPool(segmentPoolStraight);
            if (obj == null)
            {
                return CreateRandomSegment();
            }
            else
            {
                return obj;
            }
        }

        /// <summary>
        /// Tries to create finish segment
        /// </summary>
        /// <returns>Finish segment</returns>
        RoadSegment CreateFinishSegment()
        {
            RoadSegment obj = CreateSegmentFromPool(segmentPoolFinish);
            // Clears the finish latch so a reused finish segment starts a stage again.
            obj.GetComponentInChildren<RoadFinish>().Reset();
            return obj;
        }

        /// <summary>
        /// Creates segment from pool and sets its position and rotation
        /// </summary>
        /// <returns>The segment from pool.</returns>
        /// <param name="pool">Pool.</param>
        RoadSegment CreateSegmentFromPool(ObjectPool pool)
        {
            RoadSegment obj = pool.GetFreeObject().GetComponent<RoadSegment>();
            if (obj != null)
            {
                // The position and rotation must be cleared because GenerateSegments rotates
                // relative to identity and measures Begin from the origin.
                obj.transform.position = Vector3.zero;
                obj.transform.rotation = Quaternion.identity;
                // The pivots stay off until the car enters the segment.
                obj.SetPivotActive(false);
            }

            return obj;
        }

        /// <summary>
        /// Checks if track doesn't overlap with given tolerance radius
        /// </summary>
        /// <returns></returns>
        bool IsTrackAlright()
        {
            float closestDistance = float.PositiveInfinity;
            // Compares every pair once, so the cost is quadratic in the number of segments.
            for (int i = 0; i < generatedSegments.Count; i++)
            {
                for (int j = i + 1; j < generatedSegments.Count; j++)
                {
                    float distance = Vector3.Distance(generatedSegments[i].transform.position, generatedSegments[j].transform.position);
                    if (distance < closestDistance)
                        closestDistance = distance;

                    if (distance < segmentsToleranceRadius)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets direction that is given segment rotated to
        /// </summary>
        /// <returns>Rotated direction</returns>
        /// <param name="segment">Segment</param>
        public static RoadSegment.Direction GetRotatedDirection(RoadSegment segment)
        {
            // eulerAngles.z lies in [0, 360), so dividing by 90 and rounding gives the number of
            // quarter turns, even when the angle reads a little under a whole one. For example,
            // Left (1) at 270 gives (1+3)%4 = Up.
            int angle = Mathf.RoundToInt(Mathf.Abs(segment.transform.rotation.eulerAngles.z) / 90);
            int dir = (int)segment.direction;
            dir = (dir + angle) % 4;
            return (RoadSegment.Direction)dir;
        }
    }
}
