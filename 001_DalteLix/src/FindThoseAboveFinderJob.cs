/*
 * A Burst job that clears each output flag whose candidate is not strictly above the brain, and
 * leaves the other flags as they were.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;

[BurstCompile]
public struct FindThoseAboveFinderJob : IJob
{
    public Brain brain;
    public NativeArray<Reachable> input;
    public NativeArray<bool> output;

    public void Execute()
    {
        for (var i = 0; i < input.Length; i++)
        {
            output[i] = output[i] && brain.IsUnder(input[i].position);
        }
    }
}
