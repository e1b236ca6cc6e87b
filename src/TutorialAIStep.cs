// One scripted choice of a tutorial game (TwilightLib.StartTutorial): the option, by hint, id and data,
// that the set-up or the AI opponent takes. Mirrored by stubs/TwilightLib/TwilightTypes.h.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct TutorialAIStep
{
	public ushort selection_hint;
	public ushort selection_id;
	public uint selection_data;
}
