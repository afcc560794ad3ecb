/// <summary>
/// Marker for the scripts of pooled objects.
/// </summary>
public interface IPoolObject {}
