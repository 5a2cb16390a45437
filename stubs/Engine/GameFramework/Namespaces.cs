// Stand-in anchors for Game Framework / UGF namespaces the app imports without using a type from them.
namespace GameFramework.ObjectPool { internal sealed class NamespaceAnchor { } }
namespace GameFramework.WebRequest { internal sealed class NamespaceAnchor { } }
namespace GameFramework.UI { internal sealed class NamespaceAnchor { } }
namespace GameFramework.Sound { internal sealed class NamespaceAnchor { } }
namespace GameFramework.Procedure { internal sealed class NamespaceAnchor { } }
namespace GameFramework.Fsm { internal sealed class NamespaceAnchor { } }
namespace GameFramework.Entity { internal sealed class NamespaceAnchor { } }
namespace GameFramework.DataTable { internal sealed class NamespaceAnchor { } }
namespace GameFramework.Network { internal sealed class NamespaceAnchor { } }
