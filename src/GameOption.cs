// One choice the rules engine offers the local player. The options listener receives an array of
// these (GameOptions.OnGameOptionsEndList). Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct GameOption
{
	public ushort selectionHint;			// SelectionHint / GameData.EOptionSelectionHint value
	public ushort selectionID;				// card instance id, country id, ... the option acts on
	public byte isHidden;					// 0 = visible
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 123)]
	public string optionText;				// 123 bytes fill the record to 128
}
