// Named by CLoadingUI's using; nothing from it is used.
namespace ResourceLib { internal class NamespaceMarker { } }
