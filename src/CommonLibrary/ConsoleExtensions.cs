/*
 * Six public helpers each hand their fixed ConsoleColor to one private writer, which sets
 * Console.ForegroundColor, writes the text as a line and then sets the colour back.
 */
using System;

namespace CommonLibrary
{
    /// <summary>
    /// Writes a line in one colour, then restores the colour it found.
    /// </summary>
    public static class ConsoleExtensions
    {
        public static void ConsoleWhite(string text) { WriteLine(text, ConsoleColor.White); }
        public static void ConsoleGray(string text) { WriteLine(text, ConsoleColor.Gray); }
        public static void ConsoleCyan(string text) { WriteLine(text, ConsoleColor.Cyan); }
        public static void ConsoleGreen(string text) { WriteLine(text, ConsoleColor.Green); }
        public static void ConsoleRed(string text) { WriteLine(text, ConsoleColor.Red); }
        public static void ConsoleYellow(string text) { WriteLine(text, ConsoleColor.Yellow); }

        private static void WriteLine(string text, ConsoleColor color)
        {
            // The colour is read before the change, so the colour in force when the call began
            // comes back afterwards, whatever it was, and repeated calls leave the console as they
            // found it.
            var previousColor = Console.ForegroundColor;
            Console.ForegroundColor = color;
            Console.WriteLine(text);
            Console.ForegroundColor = previousColor;
        }
    }
}
