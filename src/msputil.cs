/*
 * Runs the console game from Main, which builds one Character and asks whether to restore a saved
 * one or make a new one. A new character has its weapon and armor fields reset before buying, and
 * a restored one may buy more. Spellcasting classes then pick spells, the character is shown, and
 * the dungeon runs; surviving leads to resell, dying to DeathMsg. YesNo is the shared single-key
 * prompt.
 */
using System;

namespace HUtMSiTAPottNR
{
    internal class Program
    {
        /* returns true for Y and false for N */
        static public bool YesNo()
        {
            char c;
            // Repeats the prompt until Y or N is pressed in either case; any other key asks again.
            do
            {
                Console.Write(" [y/n]? ");
                ConsoleKeyInfo response = Console.ReadKey();
                Console.WriteLine();
                if (response.KeyChar >= 'a' && response.KeyChar <= 'z')
                {
                    // Shifts lowercase to uppercase by subtracting 32, the code of a space, so 'y'
                    // (121) becomes 'Y' (89).
                    c = (char)(response.KeyChar - ' ');
                }
                else
                {
                    c = response.KeyChar;
                }
            } while (c != 'Y' && c != 'N');
            return (c == 'Y');
        }

        static public void DeathMsg()
        {
            Console.Write("--More--");
            Console.ReadKey();
            Console.WriteLine();
            Console.WriteLine("Y O U ' R E   D E A D ! ! !");
            Console.WriteLine();
            Beep(350, 200);
            Beep(330, 900);
        }

        /* plays the tone where the console can, else rings the bell */
        static public void Beep(int frequency, int duration)
        {
            // The frequency and duration overload of Console.Beep works only on Windows; elsewhere
            // the plain bell rings and both arguments go unused.
            if (OperatingSystem.IsWindows())
                Console.Beep(frequency, duration);
            else
                Console.Beep();
        }

        static void Main(string[] args)
        {
            Character c = new Character();

            Console.WriteLine("H U T M S I T A P O T T N R !");
            Console.WriteLine();
            Console.WriteLine("Yes, it's Hack Up the Monster, Steal Its Treasure, and Proceed On to the Next Room!");
            Console.WriteLine("The game where you control the actions of a daring adventurer finding his way through the castle of a daaaark wizard " + 
                "who has enchanted it with treacherous monsters and obstacles!");
            Console.WriteLine();

            Console.Write("Want to restore an old character");
            if (YesNo() == true)
            {
                // A failed load ends the program before any play.
                if (!c.LoadFile())
                    return;
                Console.Write("Wish to do more buying");
                if (YesNo() == true)
                {
                    c.buy();
                }
            }
            else
            {
                Console.Write("Enter thy name, rogue! : ");
                c.name = Console.ReadLine();
                c.generate();
                // Steps DieType values 0 to 3, d4 through d10, clearing each weapon die's three
                // counters.
                for (DieType d = DieType.d4; d <= DieType.d10; d++)
                {
                    c.weapons[(int)d] = 0;
                    c.plus1[(int)d] = 0;
                    c.vorpal[(int)d] = 0;
                }
                c.armor = 0;
                c.shield = -1;
                c.diseases = 0;
                c.brace = 10;
                c.buy();
            }

            // Only these four classes pick spells.
            if (((c.char_class == CharClass.MagicUser) ||
                 (c.char_class == CharClass.Illusionist) ||
                 (c.char_class == CharClass.Cleric) ||
                 (c.char_class == CharClass.Druid)))
                c.PickSpells();
            c.DisplayChar();
            // The class name and weapon name are both looked up by class code.
            if (c.dungeon(c.classes[(int)c.char_class].name, c.WeaponName[(int)c.char_class]) == true)
            {
                c.resell();
                return;
            }
            DeathMsg();
        }

    }
}
