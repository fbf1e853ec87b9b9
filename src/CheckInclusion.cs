using UnityEngine;
using System.Collections.Generic;

public class CheckInclusion : AchievementBase {

    public enum BufferTypes
    {
        Attention,
        Meditation
    }

    public BufferTypes bufferType;

    protected override void CheckConditions()
    {
        // pick the buffer given by bufferType
        List<int> buffer = (bufferType == BufferTypes.Attention) ? attentionData : meditationData;

        // check condition for each element
        // stop on first failure
        for (int i = 0; i < buffer.Capacity; ++i)
        {
            // Bounds are inclusive. The loop runs to Capacity, so the list must hold that many
            // items. With capacity zero the achievement triggers at once.
            if (buffer[i] < lowerBound || buffer[i] > upperBound)
                return;
        }

        // if passed TriggerAchievement
        TriggerAchievement();
    }
}
