// The namespace the PC pages import (Stock, StockDisplay) without naming any of its types.
namespace WebApplication.Services { internal static class NamespaceMarker { } }
