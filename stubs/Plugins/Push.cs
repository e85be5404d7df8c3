// Stands in for the Java push plugin whose class GCM_Manager.cs names through AndroidJavaClass:
// the engine stand-in's AndroidJavaClass calls the static members of this C# class, whose full
// name is that Java class name. register() hands out a new device id, as the service would.
namespace net.solnozo.tools
{
	public static class Main
	{
		/// <summary>The id given by the last register(); null before any.</summary>
		public static string device_id;

		public static void register()
		{
			device_id = System.Guid.NewGuid().ToString("N");
		}
	}
}
