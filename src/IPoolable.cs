/// <summary>
/// Object kept by a Pooling; Reset is called when it goes back to its pool.
/// </summary>
public interface IPoolable
{
    void Reset();
}
