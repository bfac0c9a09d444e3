/*
 * Precomputes distances along a polyline so that a point can be found from a 0–1 fraction of the
 * path's length. The constructor fills RealPositions, the distance from the first point to each
 * point, and PositionsFromLastPoint, the length of the segment that ends at each point. Index 0 of
 * PositionsFromLastPoint holds the closing segment from the last point back to the first.
 * GetPositions, GetPoint and GetPointLoop each scan RealPositions for the first point at or past a
 * target distance, then lerp across the segment ending there. GetPointLoop also walks the closing
 * segment.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineInformation
{
    public float TotalLength;
    public float[] PositionsFromLastPoint;
    public float[] RealPositions;
    public Vector3[] Points;

    public LineInformation(Vector3[] Points){
        float Length = 0;
        RealPositions = new float[Points.Length];
        PositionsFromLastPoint = new float[Points.Length];
        // Points must hold at least one element or this indexing throws. The open-path methods
        // only interpolate into indices of 1 or more, so this closing length is read only by
        // GetPointLoop.
        PositionsFromLastPoint[0] = (Points[0] - Points[Points.Length - 1]).magnitude;
        RealPositions[0] = 0;
        // Example: points (0,0,0), (3,0,0) and (3,4,0) give PositionsFromLastPoint [5,3,4],
        // RealPositions [0,3,7] and TotalLength 7.
        for(int i = 1; i < Points.Length; i++){
            PositionsFromLastPoint[i] = (Points[i] - Points[i - 1]).magnitude;
            Length += PositionsFromLastPoint[i];
            RealPositions[i] = Length;
        }
        TotalLength = Length;
        this.Points = Points;
    }

    /// <summary>
    /// Returns the stored points whose distance lies between the two fractions, plus interpolated
    /// end points when a bound falls inside a segment. With the example path, 0.2 to 0.8 gives
    /// distances 1.4 and 5.6. That yields StartIndex 1 and EndIndex 1, so the result is (1.4,0,0),
    /// then (3,0,0), then lerp at (5.6-3)/4=0.65, which is (3,2.6,0).
    /// </summary>
    public Vector3[] GetPositions(float NormalizedStart, float NormalizedEnd){
        float StartPosition = NormalizedStart * TotalLength;
        float EndPosition = NormalizedEnd * TotalLength;
        int StartIndex = 0;
        int EndIndex = Points.Length - 1;
        for(int i = 0; i < Points.Length; i++){
            if(StartPosition <= RealPositions[i]){
                StartIndex = i;
                break;
            }
        }
        for(int i = Points.Length - 1; i >= 0; i--){
            if(EndPosition >= RealPositions[i]){
                EndIndex = i;
                break;
            }
        }
        int BeforeStartIndex = Mathf.Max(StartIndex - 1, 0);
        int AfterEndIndex = Mathf.Min(EndIndex + 1, Points.Length - 1);
        // An exact hit on a stored distance adds no interpolated point, which would otherwise
        // duplicate the stored one.
        if(StartPosition == RealPositions[StartIndex])
            BeforeStartIndex = StartIndex;
        if(EndPosition == RealPositions[EndIndex])
            AfterEndIndex = EndIndex;

        List<Vector3> Result = new List<Vector3>();
        for(int i = StartIndex; i <= EndIndex; i++)
            Result.Add(Points[i]);
        if(StartIndex != BeforeStartIndex)
            Result.Insert(0, Vector3.Lerp(Points[BeforeStartIndex], Points[StartIndex], (StartPosition - RealPositions[BeforeStartIndex]) / PositionsFromLastPoint[StartIndex]));
        if(EndIndex != AfterEndIndex)
            Result.Add(Vector3.Lerp(Points[EndIndex], Points[AfterEndIndex], (EndPosition - RealPositions[EndIndex]) / PositionsFromLastPoint[AfterEndIndex]));
        return Result.ToArray();
    }

    /// <summary>
    /// Wraps the input into [0,1). With PingPong, an odd whole part runs the path backwards. For
    /// example, 1.25 becomes 0.75, and -0.25 first wraps to 0.75, then floors to -1, which is odd,
    /// so it becomes 0.25.
    /// </summary>
    public Vector3 GetPoint(float _NormalizedPosition, bool PingPong){
        float NormalizedPosition = _NormalizedPosition % 1;
        if(NormalizedPosition < 0)
            NormalizedPosition++;
        if(PingPong && Mathf.FloorToInt(_NormalizedPosition) % 2 != 0)
            NormalizedPosition = 1 - NormalizedPosition;
        return GetPoint(NormalizedPosition);
    }

    /// <summary>
    /// Uses the same forward scan as the start bound of GetPositions, then lerps from the previous
    /// point by the distance already covered, divided by that segment's length.
    /// </summary>
    public Vector3 GetPoint(float NormalizedPosition){
        float Position = NormalizedPosition * TotalLength;
        int Index = 0;
        for(int i = 0; i < Points.Length; i++){
            if(Position <= RealPositions[i]){
                Index = i;
                break;
            }
        }
        int PrevIndex = Mathf.Max(Index - 1, 0);
        if(Position == RealPositions[Index])
            PrevIndex = Index;
        if(Index != PrevIndex)
            return Vector3.Lerp(Points[PrevIndex], Points[Index], (Position - RealPositions[PrevIndex]) / PositionsFromLastPoint[Index]);
        return Points[Index];
    }

    public Vector3 GetPointLoop(float _NormalizedPosition, bool PingPong){
        float NormalizedPosition = _NormalizedPosition % 1;
        if(NormalizedPosition < 0)
            NormalizedPosition++;
        if(PingPong && Mathf.FloorToInt(_NormalizedPosition) % 2 != 0)
            NormalizedPosition = 1 - NormalizedPosition;
        return GetPointLoop(NormalizedPosition);
    }

    /// <summary>
    /// The loop's length adds the closing segment. Index starts at Points.Length, so any distance
    /// past the last point lands in the closing segment. With the example path the loop length is
    /// 12, and 0.75 gives 9. No stored distance reaches 9, so Index is 3 and PrevIndex is 2. Index
    /// then wraps to 0, giving lerp(p2, p0, (9-7)/5 = 0.4).
    /// </summary>
    public Vector3 GetPointLoop(float NormalizedPosition){
        float LoopLength = TotalLength + PositionsFromLastPoint[0];
        float Position = NormalizedPosition * LoopLength;
        int Index = Points.Length;
        for(int i = 1; i < Points.Length; i++){
            if(Position <= RealPositions[i]){
                Index = i;
                break;
            }
        }
        int PrevIndex = Mathf.Max(Index - 1, 0);
        Index %= Points.Length;
        // After wrapping, RealPositions[0] is 0, so this equality catches only position 0 itself.
        if(Position == RealPositions[Index])
            PrevIndex = Index;
        if(Index != PrevIndex)
            return Vector3.Lerp(Points[PrevIndex], Points[Index], (Position - RealPositions[PrevIndex]) / PositionsFromLastPoint[Index]);
        return Points[Index];
    }
}
