using System;

/// <summary>
/// The Resources path of the prefab a Singleton screen is made from.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PrefabAttribute : Attribute
{
    public readonly string Path;

    public PrefabAttribute(string path)
    {
        Path = path;
    }
}
