// Stand-in for DevExpress (not served): namespaces that the project's files import without using a
// type from them. A namespace only exists in an assembly through a type, so each holds one empty
// internal marker.
namespace DevExpress.XtraBars.Helpers { internal static class NamespaceMarker { } }
namespace DevExpress.XtraBars.Controls { internal static class NamespaceMarker { } }
namespace DevExpress.Printing { internal static class NamespaceMarker { } }
namespace DevExpress.XtraSplashScreen { internal static class NamespaceMarker { } }
