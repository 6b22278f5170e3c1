/*
 * Keeps points in three lists, one per type ID from 0 to 2, with z set to zero. It hands them out
 * by one running index that counts across the lists in order.
 */
using System.Collections.Generic;
using UnityEngine;

class PointGroupType
{
    int AllPoint = 0;
    public PointGroupType()
    {
        for (int i = 0; i < 3; i++)
        {
            Block_Points[i] = new List<PointType>();
        }
    }
    List<PointType>[] Block_Points = new List<PointType>[3];

    public void InitPoints(int TypeID, Vector3 Point)
    {
        AllPoint++;
        Point.z = 0;
        PointType pointstruct = new PointType();
        pointstruct.TypeID = TypeID;
        pointstruct.Point = Point;
        Block_Points[TypeID].Add(pointstruct);
    }

    public PointType ReturnPoint(int ID)
    {
        PointType pointstruct = new PointType();
        pointstruct.TypeID = -1;
        if (ID >= AllPoint)
        {
            return pointstruct;
        }
        // The loop subtracts each list's count until the ID fits. Example: with counts 2, 3, 1, ID
        // 4 becomes 2 after list 0 and lands at list 1 index 2, while an ID of 6 or more returns
        // the TypeID -1 entry.
        int thisGroup = 0;
        for (int i = 0; i < Block_Points.Length; i++)
        {
            thisGroup = i;
            if (ID < Block_Points[i].Count)
                break;
            ID -= Block_Points[i].Count;
        }
        return Block_Points[thisGroup][ID];
    }
}
public class PointType
{
    public int TypeID;
    public Vector3 Point = new Vector3();
}
