/*
 * On spawns after the initial fill, returns a fixed special piece id with a chance that shrinks as
 * countLights nears maxCountLights, and returns null otherwise.
 */
using UnityEngine;
using System;


public class BlockersLogic : MonoBehaviour
{
    private int countLights;
    private int maxCountLights;

    public void ModifySpawn(GridElementSpawner spawner)
    {
        
    }

    public int? MaybeGetSpecialPieceIdEvent(bool initalSpawn)
    {
        if(initalSpawn)
        {
            return null;
        }

        if(countLights < maxCountLights)
        {
            // With maxCountLights 5 and countLights 2 the chance is 3/5, giving 6000 on the
            // 0–10000 scale.
            float treshold = (float)(maxCountLights - countLights) / maxCountLights;
            treshold *= 10000;

            if(UnityEngine.Random.Range(0, 10000) <= treshold)
            {
                countLights++;
                return 50;
            }

            return null;
        }

        return null;
    }
}
