/*
 * Stand-ins for Unity namespaces the scripts import but use nothing from (UnityEngine.Audio,
 * UnityEngine.Assertions, UnityEngine.Serialization): each holds one of its real types, without
 * members, so that the namespace exists.
 */
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}

namespace UnityEngine.Serialization
{
	public class FormerlySerializedAsAttribute : System.Attribute
	{
	}
}
