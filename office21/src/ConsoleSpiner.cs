/*
 * Draws a one-character spinner: each Turn call advances a counter, writes the next of four
 * glyphs, then moves the cursor back one column so the next glyph overwrites it.
 */
using System;
namespace office21
{
    public class ConsoleSpiner
    {
        int counter;
        
        public ConsoleSpiner()
        {
            counter = 0;
        }
        
        public void Turn()
        {
            counter++;        
            switch( counter % 4 )
            {
                case 0: Console.Write("/"); break;
                case 1: Console.Write("-"); break;
                case 2: Console.Write("\\"); break;
                case 3: Console.Write("-"); break;

            }
            Console.SetCursorPosition(Console.CursorLeft - 1, Console.CursorTop);
        }
    }
}
