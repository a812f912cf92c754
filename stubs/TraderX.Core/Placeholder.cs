namespace TraderX.Core; internal static class Placeholder { }
