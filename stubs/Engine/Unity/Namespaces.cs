// Stand-in anchors for Unity namespaces the app imports but uses nothing from (Unity engine).
namespace UnityEngine.SceneManagement { internal class NamespaceAnchor { } }
namespace UnityEngine.Rendering { internal class NamespaceAnchor { } }
namespace UnityEngine.Scripting { internal class NamespaceAnchor { } }
