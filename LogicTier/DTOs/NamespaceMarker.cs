// The namespace the pages import (StockControl) without naming any of its types.
namespace LogicTier.DTOs { internal static class NamespaceMarker { } }
