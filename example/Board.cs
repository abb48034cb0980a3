using System;

namespace Example
{
    /// <summary>The board's commands: they need a level on the board.</summary>
    public static class Board
    {
        public static void Tap(int col, int row) => throw new InvalidOperationException("No board is loaded");

        public static void Swipe(int col, int row, string direction) => throw new InvalidOperationException("No board is loaded");

        public static void Show()
        {
        }
    }
}
