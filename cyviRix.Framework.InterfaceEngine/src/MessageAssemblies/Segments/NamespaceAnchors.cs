// Namespaces of the segment writers the processors import but take no type from: one internal anchor each, so the usings resolve.
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.AL1 { internal static class NamespaceAnchor { } }
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PIDIN { internal static class NamespaceAnchor { } }
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PR1 { internal static class NamespaceAnchor { } }
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.PV1 { internal static class NamespaceAnchor { } }
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.QPD { internal static class NamespaceAnchor { } }
