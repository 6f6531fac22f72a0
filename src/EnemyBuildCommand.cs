/*
 * Keeps enemy buildings packed at the front of a fixed-size array, with BuildCount as the number
 * in use. Add fills slot BuildCount. Remove destroys one entry and shifts later ones down,
 * updating each BuildIndex to its new slot. Reset destroys the parent and drops the array, so Init
 * must run again before Add.
 */
using UnityEngine;

[System.Serializable]
public class EnemyBuildCommand : MonoBehaviour
{
    public FKEnemyBuild[] Buildings;

    public GameObject BuildingParent;

    public int BuildCount;
    public int MaxBuildings;

    public EnemyBuildCommand()
    {
        MaxBuildings = 500;
    }
    
    virtual public void Init()
    {
        BuildCount = 0;
        BuildingParent = new GameObject("EnemyBuildingParent");
        Buildings = new FKEnemyBuild[MaxBuildings];
    }

    virtual public void Reset()
    {
        // Does nothing when no parent exists.
        if (BuildingParent)
        {
            Destroy(BuildingParent);
            Buildings = null;
            BuildCount = 0;
        }
    }

    virtual public void Add(Vector2 SentPos, string SentType, string SentCategory)
    {
        BuildCount++;
        Buildings[BuildCount - 1] = new FKEnemyBuild(SentType, SentCategory, BuildCount - 1);
        //Assign new build to next null space with count to track
        Buildings[BuildCount - 1].Init(SentPos);
    }

    virtual public void Remove(int SentCount)
    {
        if (Buildings[SentCount].Placed)
        {
            Buildings[SentCount].Remove();
        }
        
        Destroy(Buildings[SentCount].GameObj);
        Buildings[SentCount] = null;
        
        // With count 4, removing slot 1 moves slots 2 and 3 down to 1 and 2. Slot 3 is then
        // cleared and the count drops to 3.
        for (int i = SentCount; i < BuildCount - 1; i++ )
        {
            Buildings[i] = Buildings[i + 1];
            Buildings[i].BuildIndex = i;
        }
        Buildings[BuildCount - 1] = null;
        BuildCount--;
    }
}
