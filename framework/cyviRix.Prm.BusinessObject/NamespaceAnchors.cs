// Business-object namespaces the interface engine imports but takes no type from: one internal anchor type each, so the
// usings resolve.
namespace cyviRix.Prm.BusinessObject.CONSTANTS { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.DispatcherManager { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.DynamicValidation { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Enums { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.ExceptionManagement { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.FileAccess { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.InboundHL7 { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Infrastructure { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Inventory { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Lookup { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Messaging { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Outcomes { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.PatientAccounting { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.PatientMedication { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.PatientScheduling { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Reference { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Report { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Security { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Shared { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Support.GlobalObjectFactory { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Util.UtilBase { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.Utilities { internal static class NamespaceAnchor { } }
namespace cyviRix.Prm.BusinessObject.VQL { internal static class NamespaceAnchor { } }
