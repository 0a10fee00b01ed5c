/*
 * Static match helpers for logging, win checks, direction maths, NavMesh and physics floor
 * queries, and waypoint routing. Degrees here run clockwise seen from above, with 0 along +x and
 * 90 along -z; GetVectorFromDegree and GetDegreeFromVector convert both ways through radians
 * offset by 90. Route building starts from GetAreaData, which finds the MatchArea under a
 * position. It then runs GetShortestWaypoint from each of that area's ConnectWaypoint entries over
 * the MatchRoute neighbour graph and keeps the cheapest result. NavMesh helpers snap or push
 * points onto the mesh, and ShiftCorners randomises a corner list before repairing any segment the
 * mesh blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace TELVILIO
{
    public class UtilMatch
    {
        #region Log
        public static string GetMatchID()
        {
            return DataMatchStat.GetInstance().MatchID;
        }

        /// <summary>
        /// Prefixes the message as "[matchID] error", with the ID read from the DataMatchStat
        /// singleton on each call.
        /// </summary>
        public static void LogError(string error)
        {
            string matchID = GetMatchID();

            Debug.LogErrorFormat("[{0}] {1}", matchID, error);
        }
        #endregion

        #region Game Rules
        /// <summary>
        /// XOR of the two sides is 0 only when they are equal, e.g. 1^1 = 0 and 0^1 = 1; IsWinner
        /// treats 0 as a win.
        /// </summary>
        public static int GetWinnerIndex(int playerSide, int winSide)
        {
            return playerSide ^ winSide;
        }

        public static bool IsWinner(int playerSide, int winSide)
        {
            int winIndex = GetWinnerIndex(playerSide, winSide);
            return IsWinner(winIndex);
        }

        public static bool IsWinner(int winIndex)
        {
            return winIndex == 0;
        }
        #endregion

        #region Physics

        public static float GetGravity()
        {
            return -0.01566f;
        }

        /// <summary>
        /// Types without a case, including 0 and negatives, fall through to 0.
        /// </summary>
        public static float GetWeaponHeadshot(int weaponType)
        {
            switch (weaponType)
            {
                case 1:
                    return 0.15f;
                case 3:
                    return 0.1f;
                case 4:
                    return 0.25f;
                case 2:
                    return 0.5f;
                case 5:
                    return 0.3f;
            }
            return 0f;
        }

        /// <summary>
        /// Rotates about world up; a positive angle turns the vector clockwise seen from above, so
        /// its GetDegreeFromVector value grows by that angle, e.g. (1,0,0) turned by 90 becomes
        /// (0,0,-1), degree 0 to 90.
        /// </summary>
        public static void RotateVector(ref Vector3 vector, float angleDegree)
        {
            vector = Quaternion.AngleAxis(angleDegree, Vector3.up) * vector;
        }

        public static bool CheckSight(Vector3 playerPosition, Vector3 oppPosition)
        {
            Vector3 vector = oppPosition - playerPosition;
            // The direction is taken before the origin is raised by 1.5, so the ray runs parallel
            // to the ground-level line between the two and ends 1.5 above oppPosition.
            playerPosition.y += 1.5f;

            int layerMask = 1 << 16 | 1 << 17;
            // Sight holds only when no collider on layers 16 or 17 lies along that segment.
            return !Physics.Raycast(playerPosition, vector, vector.magnitude, layerMask);
        }
        #endregion

        #region NavMesh
        public static void NavMeshMovePoint(ref Vector3 source, Vector3 pushVector)
        {
            Vector3 point = source + pushVector;

            NavMeshHit navHit;
            // NavMesh.Raycast reports a hit when the straight move meets the mesh edge, and the
            // point then stops there. Otherwise the full push is kept and snapped within the
            // default radius of 5; if snapping fails, the unsnapped point stays.
            bool hit = NavMesh.Raycast(source, point, out navHit, NavMesh.AllAreas);
            if (hit)
            {
                source = navHit.position;
            }
            else
            {
                source = point;
                NavMeshSample(ref source);
            }
        }

        public static Vector3 NavMeshThrowPoint(PlayerController player, Vector3 throwVector)
        {
            // First try: MovePosition plus the throw, snapped within 10 (left as is when sampling
            // finds nothing), and kept when IsInSight accepts it.
            Vector3 point = player.MovePosition + throwVector;
            NavMeshSample(ref point, 10f);

            if (player.IsInSight(point))
            {
                return point;
            }

            // The fallback starts at MoveTarget rather than MovePosition and pushes along the
            // mesh, stopping at an edge.
            Vector3 backupPoint = player.MoveTarget;
            NavMeshMovePoint(ref backupPoint, throwVector);
            return backupPoint;
        }

        /// <summary>
        /// Snaps point to the nearest mesh position within sampleDistance and returns true; on a
        /// miss, point is left untouched and false is returned.
        /// </summary>
        public static bool NavMeshSample(ref Vector3 point, float sampleDistance = 5f)
        {
            NavMeshHit navHit;
            bool hit = NavMesh.SamplePosition(point, out navHit, sampleDistance, NavMesh.AllAreas);
            if (hit)
            {
                point = navHit.position;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the step back from the projection of source along the limiter direction to
        /// limiter, when the projection reaches past it; zero when source points the other way or
        /// falls short of limiter. With limiter (4,0,0) and source (6,0,3): projection (6,0,0),
        /// result (-2,0,0).
        /// </summary>
        public static Vector3 LimitVector(Vector3 source, Vector3 limiter)
        {
            Vector3 v = Vector3.Project(source, limiter);
            // Vector3 != compares approximately, so this rejects a projection that points opposite
            // limiter; a zero limiter gives a zero projection and a zero result.
            if (v.normalized != limiter.normalized)
            {
                return Vector3.zero;
            }

            float squareSourceMag = v.sqrMagnitude;
            float squareLimitMag = limiter.sqrMagnitude;
            if (squareSourceMag < squareLimitMag)
            {
                return Vector3.zero;
            }

            Vector3 diff = limiter - v;
            return diff;
        }

        /// <summary>
        /// Pulls the ideal position back when it goes past the point that keeps the weapon's short
        /// range, plus a 0.5 margin, from the main target.
        /// </summary>
        public static void LimitIdealPosition(ref Vector3 idealPosition, PlayerController player, Vector3 mainTarget)
        {
            Vector3 vector = idealPosition - player.MoveTarget;
            vector.y = 0;

            // Main Weapon Short Range
            PlayerModel.PlayerWeapon PlayerAWeapon = player.Model.CurrentWeapon;
            float PlayerAWeaponShort = PlayerAWeapon.Range.Short + 0.5f;

            // The threshold never drops below 1.3499999, even for very short weapon ranges.
            float idealDistance = Mathf.Max(1.3499999f, PlayerAWeaponShort);

            // Check backpoint if total distance is longer than ideal point.
            Vector3 temp = mainTarget - player.MoveTarget;
            float distance = temp.magnitude;
            float diff = distance - idealDistance;
            // tempVector runs from MoveTarget toward mainTarget with length distance minus
            // idealDistance, so its tip is the point idealDistance from mainTarget. Example:
            // MoveTarget (0,0,0), mainTarget (10,0,0), short range 3.5 give idealDistance 4 and
            // tempVector (6,0,0); idealPosition (8,0,2) projects to (8,0,0), 2 past it, so it is
            // pushed by (-2,0,0) to about (6,0,2). When already nearer than idealDistance,
            // tempVector points away, and only positions retreating past that point are pulled
            // back.
            Vector3 tempVector = temp.normalized * diff;
            tempVector.y = 0;

            // Find limited vector.
            Vector3 limitedVector = TELVILIO.UtilMatch.LimitVector(vector, tempVector);
            if (limitedVector != Vector3.zero)
            {
                NavMeshMovePoint(ref idealPosition, limitedVector);
            }
        }

        public static NavMeshPath NavMeshGetPath(
            Vector3 sourcePosition, Vector3 targetPosition, int areaMask)
        {
            NavMeshPath path = new NavMeshPath();
            // The path is returned whatever CalculatePath reports, so its status and corners carry
            // the outcome.
            NavMesh.CalculatePath(sourcePosition, targetPosition, areaMask, path);
            return path;
        }

        public static Vector3[] NavMeshGetCorners(
            Vector3 sourcePosition, Vector3 targetPosition, int areaMask = NavMesh.AllAreas)
        {
            NavMeshPath path = new NavMeshPath();
            NavMesh.CalculatePath(sourcePosition, targetPosition, areaMask, path);

            Vector3[] corners = path.corners;
            // A failed or degenerate path has fewer than two corners; the route then falls back to
            // the straight pair source, target, so callers always get at least two points.
            if (corners.Length < 2)
            {
                corners = new Vector3[] { sourcePosition, targetPosition };
            }

            return corners;
        }

        public static void NavMeshAdjust(ref Vector3 point)
        {
            NavMeshHit navHit;
            // Tighter than NavMeshSample: the radius is 1.5, and a miss is logged with the match
            // ID while point keeps its value.
            bool hit = NavMesh.SamplePosition(point, out navHit, 1.5f, NavMesh.AllAreas);
            if (hit)
            {
                point = navHit.position;
            }
            else
            {
                LogError("NavMesh Sampling Failed");
            }
        }

        public static Vector3[] MergeRoute(Vector3[] route1, Vector3[] route2)
        {
            List<Vector3> list = new List<Vector3>(route1);
            // Skips route2's first point, so a route2 that starts where route1 ends does not
            // repeat the joint: [A,B] + [B,C] gives [A,B,C].
            list.AddRange(route2.Skip(1));
            return list.ToArray();
        }
        #endregion

        #region Physics Floor
        private static bool PhysicsFloor(Vector3 source, int layerMask, out RaycastHit hit)
        {
            // The default probe starts 2 above source and reaches 14 down, covering from 2 above
            // to 12 below it.
            return PhysicsFloor(source, 2f, 14f, layerMask, out hit);
        }

        private static bool PhysicsFloor(Vector3 source, float stepBack, float rayDistance, int layerMask, out RaycastHit hit)
        {
            source.y += stepBack;

            return Physics.Raycast(source,
                Vector3.down, out hit, rayDistance, layerMask);
        }

        public static MatchArea PhysicsFloorArea(Vector3 source, out RaycastHit hit)
        {
            int layerMask = 1 << 16;
            // Only layer 16 is tested; null comes back when nothing is hit or the hit collider
            // carries no MatchArea.
            if (PhysicsFloor(source, layerMask, out hit))
            {
                return hit.collider.GetComponent<MatchArea>();
            }

            return null;
        }

        public static MatchArea PhysicsFloorArea(Vector3 source)
        {
            RaycastHit hit;
            return PhysicsFloorArea(source, out hit);
        }

        public static GameObject PhysicsFloorZone(Vector3 source, out RaycastHit hit)
        {
            // The same probe against layer 14, returning whatever object is hit.
            int layerMask = 1 << 14;
            if (PhysicsFloor(source, layerMask, out hit))
            {
                return hit.collider.gameObject;
            }

            return null;
        }

        public static GameObject PhysicsFloorZone(Vector3 source)
        {
            RaycastHit hit;
            return PhysicsFloorZone(source, out hit);
        }

        /// <summary>
        /// On success, point moves to the floor hit and the area is returned; otherwise the failure
        /// is logged and point keeps its value.
        /// </summary>
        public static MatchArea PhysicsAdjust(ref Vector3 point)
        {
            RaycastHit hit;
            MatchArea area = PhysicsFloorArea(point, out hit);
            if (area != null)
            {
                point = hit.point;
                return area;
            }

            LogError("Physics Raycast Failed [" + point + "]");
            return null;
        }
        #endregion

        #region Distance

        /// <summary>
        /// Sums horizontal lengths between consecutive corners, ignoring height; fewer than two
        /// corners give 0. Example: (0,0,0), (3,5,4), (3,0,10) give 5 + 6 = 11.
        /// </summary>
        public static float GetRouteDistance(IEnumerable<Vector3> routeCorners)
        {
            float dist = 0f;
            for (int i = 1; i < routeCorners.Count(); i++)
            {
                Vector3 a = routeCorners.ElementAt(i - 1);
                Vector3 b = routeCorners.ElementAt(i);

                dist += GetXZDistance(a, b);
            }

            return dist;
        }

        public static float GetRouteDistance(Vector3 source, Vector3 target)
        {
            NavMeshPath path = new NavMeshPath();
            NavMesh.CalculatePath(source, target, NavMesh.AllAreas, path);
            // A path with no corners yields a distance of 0.
            return GetRouteDistance(path.corners);
        }

        public static float GetXZDistance(Vector3 a, Vector3 b)
        {
            a.y = 0f;
            b.y = 0f;
            return Vector3.Distance(a, b);
        }

        #endregion

        #region AngleVector
        public static bool IsInFront(PlayerController player, Vector3 targetPosition)
        {
            float faceDegree = player.FaceDir;
            Vector3 position = player.MovePosition;

            Vector3 faceVector = GetVectorFromDegree(faceDegree);
            Vector3 targetVector = targetPosition - position;
            // A dot product with the facing vector from FaceDir; a target exactly beside the
            // player, or at its position, gives 0 and counts as not in front.
            return Vector3.Dot(targetVector, faceVector) > 0;
        }

        /// <summary>
        /// Steps exactly speed along the horizontal direction to the corner and keeps startPos.y;
        /// it can pass the corner when closer than speed, and it returns startPos when both share x
        /// and z.
        /// </summary>
        public static Vector3 CalculateSimpleMove(Vector3 startPos, Vector3 cornerTarget, float speed)
        {
            Vector3 diff = cornerTarget - startPos;
            diff.y = 0f;

            Vector3 moveVector = diff.normalized * speed;
            Vector3 movedTarget = startPos + moveVector;
            return movedTarget;
        }
        #endregion

        #region AngleVector
        public static Vector3 GetRandomDirVector()
        {
            // A unit vector in the XZ plane at a degree drawn by UtilRandom between 0 and 360.
            return GetVectorFromDegree(UtilRandom.Range(0f, 360f));
        }

        public static float GetAngleFromDegree(float degree)
        {
            // The +90 shift, combined with the (sin, cos) layout in GetVectorFromAngle, maps
            // degree 0 to (1,0,0) and 90 to (0,0,-1).
            return Mathf.Deg2Rad * (90f + degree);
        }

        public static Vector3 GetVectorFromAngle(float angle)
        {
            // sin, cos
            return new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle));
        }

        public static Vector3 GetVectorFromDegree(float degree)
        {
            return GetVectorFromAngle(GetAngleFromDegree(degree));
        }

        /// <summary>
        /// Atan2(x, z) undoes the (sin, cos) layout and GetDegreeFromAngle removes the 90 offset,
        /// so results fall in (-270, 90]; e.g. (0,0,1) gives 0 rad, then -90 degrees.
        /// </summary>
        public static float GetAngleFromVector(Vector3 vector)
        {
            return Mathf.Atan2(vector.x, vector.z);
        }

        public static float GetDegreeFromAngle(float angle)
        {
            return angle * 180f / Mathf.PI - 90f;
        }

        public static float GetDegreeFromVector(Vector3 vector)
        {
            return GetDegreeFromAngle(GetAngleFromVector(vector));
        }

        public static float GetDegreeDiff(float a, float b)
        {
            // C# % keeps the sign of b - a, giving a value in (-360, 360) that is then folded into
            // [-180, 180]. Example: a 350, b 10 gives -340, then 20.
            float val = (b - a) % 360f;
            if (val > 180f)
            {
                return val - 360f;
            }
            else if (val < -180f)
            {
                return val + 360f;
            }
            return val;
        }

        /// <summary>
        /// Returns the signed length of pointCheck - player projected on the move direction:
        /// distance times the cosine of the angle between them, negative when the point lies
        /// behind. Example: moveDegree 0 (+x) and offset (-4,0,0) give pointDegree -180 and diff
        /// -180, so the point is behind; it is re-angled to 0, cos is 1, and the result is -4.
        /// </summary>
        public static float GetFrontDistance(float moveDegree, Vector3 player, Vector3 pointCheck)
        {
            // calculate distance that is projected to move degree

            Vector3 dir = pointCheck - player;
            dir.y = 0f;

            float distance = dir.magnitude;
            float pointDegree = GetDegreeFromVector(dir);
            float diffDegree = GetDegreeDiff(moveDegree, pointDegree);

            float diffAngle = Mathf.Abs(diffDegree);
            bool front = diffAngle <= 90f;

            // If back, re-angle to (0 ~ 90)
            if (!front)
            {
                // For a point behind, the supplementary angle keeps the cosine positive, and the
                // later sign flip restores the negative projection, equal to distance times the
                // cosine of the original angle.
                diffAngle = 180f - diffAngle;
            }

            float toRadian = diffAngle * Mathf.Deg2Rad;
            float projDistance = distance * Mathf.Cos(toRadian);

            if (!front)
            {
                projDistance *= -1f;
            }
            return projDistance;
        }

        public static bool IsJumpLink(Vector3 start, Vector3 end)
        {
            foreach(NavMeshLink link in MatchController.Instance.Map.NavMeshLinkList)
            {
                // A segment matches a link only in the link's direction: start within sqrt(0.3),
                // about 0.55, of link.Start, and end within that of link.End.
                if(Vector3.SqrMagnitude(start - link.Start.position) < 0.3f
                && Vector3.SqrMagnitude(end - link.End.position) < 0.3f)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Randomises the interior corners of a route, then restores mesh connectivity. The first
        /// pass moves each corner except the first and last sideways from the direction to its
        /// following corner. The second pass finds segments whose straight line the mesh blocks and
        /// inserts NavMesh path corners between them. Jump-link segments keep both ends in both
        /// passes.
        /// </summary>
        public static void ShiftCorners(ref List<Vector3> corners)
        {
            HashSet<Vector3> ignore = new HashSet<Vector3>();

            for (int i = 1; i < corners.Count - 1; i++)
            {
                Vector3 a = corners[i];
                Vector3 b = corners[i + 1];

                // Jump Link Ignore
                if(IsJumpLink(a, b))
                {   
                    // The link's start is recorded for the second pass, and i++ plus the loop's
                    // increment skips the link's end, so neither end of the link moves.
                    ignore.Add(a);
                    i++;
                    continue;
                }

                // Last Corners are Target
                // Second Last Corners are origin
                Vector3 diff = b - a;

                // min is always 0 because a magnitude is never negative, so the shift distance is
                // drawn between 0 and the segment length capped at 5.
                float min = Mathf.Min(diff.magnitude, 0);
                float max = Mathf.Min(diff.magnitude, 5);
                float dist = UtilRandom.Range(min, max);

                float baseDegree = UtilMatch.GetDegreeFromVector(diff);
                // The offset is 45 to 90 degrees from the segment, to whichever side UtilRandom
                // picks.
                float diffDegree = UtilRandom.Range(45f, 90f) * (UtilRandom.Range(0, 2) == 1 ? 1 : -1);
                float degree = baseDegree + diffDegree;

                Vector3 move = UtilMatch.GetVectorFromDegree(degree);
                Vector3 movedCorner = a + move * dist;

                // NavMeshMove
                NavMeshHit navHit;
                // The shifted corner stops where the mesh blocks the straight move from a, or else
                // is snapped within 5; if snapping fails, the corner stays at a.
                if (NavMesh.Raycast(a, movedCorner, out navHit, NavMesh.AllAreas))
                {
                    movedCorner = navHit.position;
                }
                else if (!NavMeshSample(ref movedCorner))
                {
                    movedCorner = a;
                }

                // The next iteration reads corners[i + 1] before it is moved, so each shift is
                // measured against the following corner's unshifted position.
                corners[i] = movedCorner;
            }

            for (int i = 0; i < corners.Count - 1; i++)
            {
                Vector3 a = corners[i];
                Vector3 b = corners[i + 1];

                // Segments starting at a recorded jump-link start are kept as they are, so the
                // link's two ends stay adjacent.
                if (ignore.Contains(a))
                {
                    continue;
                }

                NavMeshHit navHit;
                if (NavMesh.Raycast(a, b, out navHit, NavMesh.AllAreas))
                {
                    NavMeshPath path = new NavMeshPath();
                    NavMesh.CalculatePath(a, b, NavMesh.AllAreas, path);

                    List<Vector3> route = new List<Vector3>(path.corners);
                    if (route.Count < 2)
                    {
                        Debug.Log("ERROR");
                        continue;
                    }
                    // The path's first and last corners duplicate a and b, so only the inner ones
                    // are inserted; i then jumps past them, so inserted corners are not rechecked
                    // and the loop resumes at b.
                    route.RemoveAt(0);
                    route.RemoveAt(route.Count - 1);

                    corners.InsertRange(i + 1, route);

                    i += route.Count;
                }
            }
        }
        #endregion

        #region Route Calculator

        public static MatchArea GetAreaData(Vector3 pos)
        {
            // The position is raised 1.5, then cast straight down with no length limit against
            // layer 16 only.
            pos.y += 1.5f;

            RaycastHit hit;
            Physics.Raycast(pos, Vector3.down, out hit, float.MaxValue, 1 << 16);
            MatchArea area = hit.collider.GetComponent<MatchArea>();

            return area;
        }

        public static List<Vector3> GetAreaRoute(Vector3 pos, MatchArea targetArea, MatchRoute routeData)
        {
            return GetAreaRoute(pos, targetArea.MainWaypoint, routeData);
        }

        public static List<Vector3> GetAreaRoute(Vector3 pos, MatchWaypoint targetPoint, MatchRoute routeData,
            out float routeDistance)
        {
            MatchArea area = GetAreaData(pos);
            // In the same area, the route is the single waypoint position and the distance is 0.
            if (area == targetPoint.Area)
            {
                List<Vector3> result = new List<Vector3>();
                result.Add(targetPoint.transform.position);
                routeDistance = 0f;
                return result;
            }

            // Each ConnectWaypoint of pos's area is tried as a start; SortedList keeps ascending
            // keys, so the first entry is the cheapest route.
            SortedList<float, List<Vector3>> pointList = new SortedList<float, List<Vector3>>();
            foreach (MatchWaypoint connect in area.ConnectWaypoint)
            {
                float shortest;
                var path = GetShortestWaypoint(routeData, connect, targetPoint, out shortest);
                var route = GetVectorList(path);

                pointList.Add(shortest, route);
            }

            var finalList = pointList;
            // routeDistance counts only waypoint-to-waypoint travel, not the leg from pos to the
            // chosen connect waypoint.
            routeDistance = finalList.ElementAt(0).Key;

            var result1 = finalList.ElementAt(0).Value;
            return result1;
        }

        public static List<Vector3> GetAreaRoute(Vector3 pos, MatchWaypoint targetPoint, MatchRoute routeData)
        {
            float tempDist;
            return GetAreaRoute(pos, targetPoint, routeData, out tempDist);
        }

        public static List<Vector3> GetAreaRouteChain(Vector3 pos, MatchWaypoint targetPoint, List<MatchWaypoint> stepRoute, MatchRoute routeData)
        {
            MatchArea area = GetAreaData(pos);
            if (area == targetPoint.Area)
            {
                List<Vector3> result = new List<Vector3>();
                result.Add(targetPoint.transform.position);
                return result;
            }

            // Each candidate runs from connect through every stepRoute waypoint in order to
            // targetPoint via GetChainWaypoint, and the cheapest total wins; the same-area
            // shortcut above ignores stepRoute.
            SortedList<float, List<Vector3>> pointList = new SortedList<float, List<Vector3>>();
            foreach (MatchWaypoint connect in area.ConnectWaypoint)
            {
                float shortest;
                List<MatchWaypoint> pointRoute = new List<MatchWaypoint>();
                pointRoute.Add(connect);
                pointRoute.AddRange(stepRoute);
                pointRoute.Add(targetPoint);

                var pathPoint = GetChainWaypoint(routeData, pointRoute, out shortest);

                var route = GetVectorList(pathPoint);

                pointList.Add(shortest, route);
            }

            var finalList = pointList;
            var result1 = finalList.ElementAt(0).Value;
            return result1;
        }

        public static List<Vector3> GetAreaRouteDetail(Vector3 pos, Vector3 targetPos, MatchRoute routeData)
        {
            MatchArea area = GetAreaData(targetPos);
            return GetAreaRouteDetail(pos, targetPos, area, routeData);
        }

        public static List<Vector3> GetAreaRouteDetail(Vector3 pos, MatchWaypoint targetWaypoint, MatchRoute routeData)
        {
            MatchArea area = targetWaypoint.Area;
            return GetAreaRouteDetail(pos, targetWaypoint.transform.position, area, routeData);
        }

        public static List<Vector3> GetAreaRouteDetail(Vector3 pos, Vector3 targetPos, MatchArea targetArea, MatchRoute routeData)
        {
            MatchArea area = GetAreaData(pos);
            if (area == targetArea)
            {
                List<Vector3> pathResult = new List<Vector3>();
                pathResult.Add(targetPos);
                return pathResult;
            }

            // Routes toward the target area's MainWaypoint, then trims trailing waypoints inside
            // the target area and ends at the exact targetPos. Example: [C, W1, W2, M] with W2 and
            // M in the target area becomes the positions of C and W1 plus targetPos. Trimming
            // stops at the first waypoint from the end that lies outside the area, and can empty
            // the list, leaving just targetPos.
            SortedList<float, List<MatchWaypoint>> pointList = new SortedList<float, List<MatchWaypoint>>();
            foreach (MatchWaypoint connect in area.ConnectWaypoint)
            {
                float shortest;
                List<MatchWaypoint> path =
                    GetShortestWaypoint(routeData, connect, targetArea.MainWaypoint, out shortest);
                pointList.Add(shortest, path);
            }

            var finalList = pointList;
            var result = finalList.ElementAt(0).Value;
            for (int i = result.Count - 1; i >= 0; i--)
            {
                // Remove Unwanted Match Waypoint after Target Point
                MatchWaypoint wp = result[i];
                if (wp.Area == targetArea)
                {
                    result.RemoveAt(i);
                }
                else
                {
                    break;
                }
            }
            List<Vector3> result2 = UtilMatch.GetVectorList(result);
            result2.Add(targetPos);
            return result2;
        }
        #endregion

        #region Match Assistant
        /// <summary>
        /// Wraps into [0, 360): -30 becomes 330 and 720 becomes 0.
        /// </summary>
        public static void AdjustDegreeValue(ref float degree)
        {
            degree %= 360f;
            if (degree < 0f)
            {
                degree += 360f;
            }
        }

        public static List<Vector3> GetVectorList(List<MatchWaypoint> waypointList)
        {
            List<Vector3> routes = new List<Vector3>();

            foreach (MatchWaypoint wp in waypointList)
            {
                routes.Add(wp.transform.position);
            }
            return routes;
        }

        public static List<MatchWaypoint> GetShortestWaypoint(MatchRoute routeData, MatchWaypoint start, MatchWaypoint goal)
        {
            float tempDist;
            return GetShortestWaypoint(routeData, start, goal, out tempDist);
        }

        /// <summary>
        /// A label-correcting search with a FIFO frontier: a waypoint is queued again whenever a
        /// cheaper cost to it is found. The loop runs until the frontier empties, so the whole
        /// reachable graph is settled regardless of goal. costSoFar is read for goal directly, so
        /// goal has to be reachable from start.
        /// </summary>
        public static List<MatchWaypoint> GetShortestWaypoint(MatchRoute routeData, MatchWaypoint start, MatchWaypoint goal, out float totalDist)
        {
            List<MatchWaypoint> frontier = new List<MatchWaypoint>();
            Dictionary<MatchWaypoint, MatchWaypoint> cameFrom = new Dictionary<MatchWaypoint, MatchWaypoint>();
            Dictionary<MatchWaypoint, float> costSoFar = new Dictionary<MatchWaypoint, float>();

            cameFrom[start] = null;
            costSoFar[start] = 0;
            frontier.Add(start);

            while (frontier.Count > 0)
            {
                // The frontier may hold duplicates; each pop uses the current best cost, so stale
                // entries only repeat work.
                MatchWaypoint current = frontier[0];
                float currDist = costSoFar[current];
                frontier.RemoveAt(0);

                var neighbourList = routeData.GetListNeighbour(current);

                foreach (var nb in neighbourList)
                {
                    MatchWaypoint next = nb.Point;
                    float nbDist = nb.Distance;

                    float nextDist = currDist + nbDist;
                    bool relax = false;

                    if (costSoFar.ContainsKey(next))
                    {
                        if (nextDist < costSoFar[next])
                        {
                            relax = true;
                        }
                    }
                    else
                    {
                        relax = true;
                    }

                    if (relax)
                    {
                        // If relax
                        costSoFar[next] = nextDist;
                        frontier.Add(next);

                        cameFrom[next] = current;
                    }
                }
            }


            totalDist = costSoFar[goal];
            List<MatchWaypoint> result = new List<MatchWaypoint>();

            MatchWaypoint curr = goal;
            result.Add(curr);
            // Walks cameFrom back from goal until reaching start, whose entry is null, then
            // reverses, so the list runs from start to goal with both ends included.
            while (cameFrom.ContainsKey(curr) && cameFrom[curr] != null)
            {
                curr = cameFrom[curr];
                result.Add(curr);
            }

            result.Reverse();
            return result;
        }

        public static List<Vector3> GetShortestRoute(MatchRoute routeData, MatchWaypoint start, MatchWaypoint goal)
        {
            float tempDist;
            return GetShortestRoute(routeData, start, goal, out tempDist);
        }

        public static List<Vector3> GetShortestRoute(MatchRoute routeData, MatchWaypoint start, MatchWaypoint goal, out float totalDist)
        {
            return GetVectorList(GetShortestWaypoint(routeData, start, goal, out totalDist));
        }

        public static List<MatchWaypoint> GetChainWaypoint(MatchRoute routeData, List<MatchWaypoint> step)
        {
            float tempDist;
            return GetChainWaypoint(routeData, step, out tempDist);
        }

        public static List<MatchWaypoint> GetChainWaypoint(MatchRoute routeData, List<MatchWaypoint> step, out float totalDist)
        {
            List<MatchWaypoint> routes = new List<MatchWaypoint>();
            routes.Add(step[0]);

            totalDist = 0f;
            for (int i = 1; i < step.Count; i++)
            {
                float dist;
                List<MatchWaypoint> branch = GetShortestWaypoint(routeData, step[i - 1], step[i], out dist);
                // Each leg's path begins with the previous leg's end, which is already in routes,
                // so it is dropped: steps A, B, C with legs [A,X,B] and [B,C] give [A,X,B,C]. A
                // single-step list returns just that waypoint with distance 0.
                branch.RemoveAt(0);

                totalDist += dist;
                routes.AddRange(branch);
            }
            return routes;
        }
        #endregion
    }
}
