using System;

/// <summary>
/// Base of the named entries that the enum generator lists.
/// </summary>
[Serializable]
public class EnumGenParent
{
    public string name;
}
