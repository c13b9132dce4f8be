// Stand-in for Unity Standard Assets' cross-platform input: the host sets the axes as keys would.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static Dictionary<string, float> axes = new Dictionary<string, float> ();

		public static float GetAxis (string name)
		{
			return axes.GetValueOrDefault (name);
		}

		public static void SetAxis (string name, float value)
		{
			axes [name] = value;
		}
	}
}
