// Named by CMapControl's using; nothing from it is used.
namespace LibUI { internal class NamespaceMarker { } }
