/// <summary>
/// Hashes text with djb2 (start at 5381, multiply by 33, add each character). The result is 16
/// uppercase hex digits, and overflow wraps.
/// </summary>
public class ObfuscateIAPName
	{
		public static string CreateHashString(string text)
		{
			ulong hash = 5381uL;
			int index = 0;
			while (index < text.Length)
			{
				ulong c = (ulong)text[index++];
				hash = ((hash << 5) + hash) + c; // hash * 33 + c
			}
						
			return hash.ToString("X16");
	    }
	}
