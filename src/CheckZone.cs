/*
 * Triggers the achievement only if, at each checked index, both the attention and meditation
 * samples lie within the inclusive bounds; the first failure returns immediately.
 */
using UnityEngine;

public class CheckZone : AchievementBase {

    protected override void CheckConditions()
    {
        for (int i = 0; i < attentionData.Capacity; ++i)
        {
            if (!InBounds(attentionData[i], lowerBound, upperBound) ||
                !InBounds(meditationData[i], lowerBound, upperBound))
            {
                return;
            }
        }

        TriggerAchievement();
    }

    private bool InBounds(int value, int lowerBound, int upperBound)
    {
        return value >= lowerBound && value <= upperBound;
    }
}
