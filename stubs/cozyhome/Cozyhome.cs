// Stand-in for the cozyhome libraries: CameraManager names these namespaces and uses nothing from them.
namespace com.cozyhome.Containers { internal static class Namespace { } }
namespace com.cozyhome.Timers { internal static class Namespace { } }
