/*
 * A Burst job that keeps a flag only if it was already set, the brain faces the candidate or is
 * within 2 units in x, and the candidate is within its squared reach.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;

[BurstCompile]
public struct FindThoseWithinReachFinderJob : IJob
{
    public Brain brain;
    
    [DeallocateOnJobCompletion]
    public NativeArray<Reachable> input;
    
    public NativeArray<bool> output;

    public void Execute()
    {
        for (var i = 0; i < input.Length; i++)
        {
            output[i] = output[i] && brain.IsFacingOrIsHorizontallyNear(input[i].position) && brain.CanReach(input[i]);
        }
    }
}
