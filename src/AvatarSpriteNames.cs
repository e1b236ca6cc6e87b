/// <summary>
/// Maps avatar indices to sprite names and back through a fixed table. Indices past the end and
/// unknown names both fall back to index 0. Entries 0 and 12 hold the same name, so looking up that
/// name returns 0 and never 12.
/// </summary>
public class AvatarSpriteNames
{
    public static readonly string[] names =
    {
        "Avatar_12",
        "Avatar_01",
        "Avatar_02",
        "Avatar_03",       
        "Avatar_04",
        "Avatar_05",
        "Avatar_06",
        "Avatar_07",
        "Avatar_08",
        "Avatar_09",
        "Avatar_10",
        "Avatar_11",        
        "Avatar_12"
    };

    public static string IndexToString(ushort avatarIndex)
    {
        if(avatarIndex >= names.Length)
            return names[0];
        return names[avatarIndex];
    }

    /// <summary>
    /// Matching ignores case and the first match wins.
    /// </summary>
    public static ushort StringToIndex(string name)
    {
        for(ushort i = 0; i < names.Length; ++i)
        {
            if(names[i].Equals(name, System.StringComparison.InvariantCultureIgnoreCase))
                return i;
        }
        return 0;
    }

    public static int Size()
    {
        return names.Length;
    }
}
