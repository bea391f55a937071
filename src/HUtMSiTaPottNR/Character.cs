/*
 * Holds one adventurer's whole state and runs a console role-playing game around it: rolling
 * abilities and choosing a class in generate, shopping in buy, choosing spells in PickSpells, a
 * room-by-room dungeon in dungeon, and a closing sale of loot in resell. LoadFile and SaveFile
 * read and write the same one-value-per-line layout, so a saved character can take the place of
 * generate and buy. Methods pass few arguments and mostly share instance fields: FigureStuff fills
 * the ability-derived adjustments that combat, the displays and ArmorClass read, and room,
 * monster, number and MonstHP carry one encounter through dungeon, combat, MonstsAtk, AtkMonst and
 * MonstTakeDmg. The tables at the end of the class are indexed by CharClass, MonstType and Weapon
 * values and by armor and shield numbers. Nearly every step prompts on and prints to the console,
 * and all chance comes from one shared Random.
 */
using System;

namespace HUtMSiTAPottNR
{
    /// <summary>
    /// Few methods take arguments; most read and write the fields below directly, so which method
    /// ran last decides what values such as ToHitAdj, AC_adj, AC, monster or number hold at any
    /// moment. The tables at the bottom are looked up by casting the CharClass, MonstType and
    /// Weapon enums to int, so the enum order and the table row order must stay in step.
    /// </summary>
    class Character
    {
        // A structure to encapsulate Magic-User Spells
        public struct SpellType
        {
            /// <summary>
            /// Display name copied from the class spell list in PickSpells and printed by the cast
            /// menu in combat.
            /// </summary>
            public string name;
            /// <summary>
            /// Position of the spell in its class list, counted from 1; 0 marks a slot that is
            /// empty or already cast, and the cast menu lists only slots with a non-zero ID. The
            /// CastXSpell methods match this number against their case labels, and dungeon's
            /// feather-fall check compares it with 11.
            /// </summary>
            public int ID;

            public SpellType(string theName, int theID)
            {
                name = theName;
                ID = theID;
            }
        }

        // A structure to encapsulate Character Armor
        public struct ArmorType
        {
            /// <summary>
            /// Printed before the word "armor"; the first two rows of the armors table have empty
            /// names because they are never offered.
            /// </summary>
            public string name;
            /// <summary>
            /// Purchase price in gold; it is also the full amount returned when BuyArmor sells the
            /// suit or GetTreasure swaps it for a better find.
            /// </summary>
            public int price;

            public ArmorType(string theName, int thePrice)
            {
                name = theName;
                price = thePrice;
            }
        }

        // A structure to encapsulate Character Shields
        public struct ShieldType
        {
            public string name;
            /// <summary>
            /// Purchase price, also refunded in full when BuyShield sells the shield.
            /// </summary>
            public int price;
            /// <summary>
            /// Amount ArmorClass subtracts from the armor class while this shield is carried, so a
            /// larger bonus means better protection.
            /// </summary>
            public int AC_bonus;

            public ShieldType(string theName, int thePrice, int theAC_bonus)
            {
                name = theName;
                price = thePrice;
                AC_bonus = theAC_bonus;
            }
        }

        // A structure to encapsulate Character Classes
        public struct ClassType
        {
            /// <summary>
            /// Class name shown in the class menu, on the character sheet, in the welcome line and
            /// as the guild name in resell.
            /// </summary>
            public string name;
            /// <summary>
            /// Minimum score for each ability ordered before Com, indexed by Abilities; generate
            /// offers the class only when every score meets its entry, so an entry of 0 never
            /// blocks.
            /// </summary>
            public int[] req;
            /// <summary>
            /// Die type rolled once by generate for the starting maximum hit points; the two-dice
            /// types also make generate add the Constitution bonus twice.
            /// </summary>
            public DieType dtype;

            public ClassType(string theName, int[] theAbilities, DieType theDieType)
            {
                name = theName;
                req = new int[6];
                // Fills every ability ordered before Com, six in all, so Comeliness never takes
                // part in class requirements and theAbilities must hold at least six values or the
                // copy throws.
                for (Abilities stat = Abilities.Str; stat < Abilities.Com; stat++)
                    req[(int)stat] = theAbilities[(int)stat];
                dtype = theDieType;
            }
        }

        // A structure to encapsulate a monster
        public struct Monst
        {
            public string name;
            /// <summary>
            /// Monster's armor class; AtkMonst and two attack spells subtract it from the to-hit
            /// target, so a lower number is harder to hit.
            /// </summary>
            public int AC;
            /// <summary>
            /// Hit dice drive several rules at once: HDtoHP turns them into each monster's hit
            /// points, MonstsAtk shifts the attack roll by them, dungeon uses their square to make
            /// strong monsters rarer and limits group size by them, and some spell saves add 2 when
            /// they exceed 1.
            /// </summary>
            public int hitdice;
            /// <summary>
            /// Upper bound of one hit's damage, rolled as 1 to this value in MonstsAtk; a 0 means a
            /// hit deals no direct damage and only triggers the monster's special effect, as with
            /// the pants and the centipede.
            /// </summary>
            public int damage;
            /// <summary>
            /// Payout rolled by MonstTakeDmg each time one of these monsters dies; Nothing skips
            /// the treasure message.
            /// </summary>
            public TreasureType treasure;

            /// <summary>
            /// Arguments arrive as name, hit dice, armor class, damage, treasure, an order
            /// different from the field order; the monsters table is written in this argument
            /// order, so read its numbers that way.
            /// </summary>
            public Monst(string theName, int theHitdice, int theAC, int theDamage, TreasureType theTreasure)
            {
                name = theName;
                AC = theAC;
                hitdice = theHitdice;
                damage = theDamage;
                treasure = theTreasure;
            }
        }

        public string[] WpnName = new string[4];

        /// <summary>
        /// Weapon names per class: the row is the CharClass value and the column the Weapon value,
        /// column 0 being the 1d4 weapon and column 3 the 1d10 one. An empty string means the class
        /// cannot use that weapon, which BuyWeapon hides and GetTreasure turns into gold. Row 0
        /// sits under the class value that has no real class and is all empty.
        /// </summary>
        public string[][] WeaponName = new string[][]
        {
            new string[] { "", "", "", "" },
            new string[] { "dagger", "short sword", "long sword", "heavy lance" },
            new string[] { "dagger", "short sword", "long sword", "heavy lance" },
            new string[] { "small club", "mace", "footman's flail", "" },
            new string[] { "dagger", "quarterstaff", "scimitar", "" },
            new string[] { "dagger", "short sword", "long sword", "two handed sword" },
            new string[] { "small club", "medium sized club", "big club", "really big club" },
            new string[] { "dagger", "short sword", "long sword", "two handed sword" },
            new string[] { "dagger", "quarterstaff", "", "" },
            new string[] { "dagger", "quarterstaff", "", "" },
            new string[] { "dagger", "short sword", "long sword", "" },
            new string[] { "dagger", "short sword", "long sword", "two handed sword" },
            new string[] { "dagger", "short sword", "long sword", "" },
            new string[] { "dagger", "short sword", "long sword", "" }
        };

        /// <summary>
        /// Price for each Weapon value, the same for every class; GetTreasure also pays this amount
        /// for a found weapon the class cannot use.
        /// </summary>
        public int[] WeaponCost = { 2, 8, 15, 30 };

        /// <summary>
        /// Ability scores indexed by Abilities; the Comeliness entry holds the value after
        /// FigureStuff's Charisma adjustment, and that adjusted value is what SaveFile writes.
        /// </summary>
        public int[] stats = new int[7];
        /// <summary>
        /// Printed names in the same order as stats; generate's column alignment counts their
        /// lengths.
        /// </summary>
        public string[] StatName = { "Strength", "Intelligence", "Wisdom", "Dexterity",
          "Constitution", "Charisma", "Comeliness" };

        /// <summary>
        /// Count of ordinary weapons per Weapon value; combat keys k to n attack with indices 0 to
        /// 3, and BuyWeapon and GetTreasure add to it.
        /// </summary>
        public int[] weapons = new int[4];
        /// <summary>
        /// Count of +1 weapons per Weapon value; combat keys s to v use them, and AtkMonst adds 1
        /// to damage and lowers the to-hit target by 1.
        /// </summary>
        public int[] plus1 = new int[4];
        /// <summary>
        /// Count of vorpal weapons per Weapon value; combat keys w to z use them, adding 3 to
        /// damage and to the chance to hit, and a hit roll above 17 takes the head off in
        /// MonstTakeDmg.
        /// </summary>
        public int[] vorpal = new int[4];
        /// <summary>
        /// Value of shield when none is carried; any real shield is an index into shields starting
        /// at 0, so tests use either == NoShield or &gt; NoShield.
        /// </summary>
        public const int NoShield = -1;
        public int AC; // Character's armor class
        public string name; // character's name
        /// <summary>
        /// Only non-zero with a Strength of 18, rolled or granted by a girdle; 100 is printed as
        /// 18/00 and gives the best Strength adjustments in FigureStuff.
        /// </summary>
        public int ExcStr; // character's exceptional strength %
        public int girdles; // girdles of ogre power
        public int holyswords; // holy avengers
        public int diseases; // number of diseases character has
        /// <summary>
        /// When below 10 it replaces the armor's base class in ArmorClass, BuyArmor refuses to sell
        /// armor, and resell or GetTreasure value it at 3000 gold per point under 10.
        /// </summary>
        public int brace; // bracers of defense (10 if not worn)
        /// <summary>
        /// Index into armors: 0 is none and 2 through 13 are real suits; ArmorClass turns index i
        /// into a base armor class of 10 minus i, and rows above 7 also absorb damage in
        /// TakeDamage.
        /// </summary>
        public int armor; // type of armor worn
        /// <summary>
        /// Index into shields, or NoShield.
        /// </summary>
        public int shield; // type of shield carried
        // Only used during combat:
        public MonstType monster;
        /// <summary>
        /// Kept as a double because copper, silver and electrum treasure add fractions of a gold
        /// piece, e.g. 7 copper adds 0.035.
        /// </summary>
        public double gold; // character's remaining assets
        /// <summary>
        /// Reset to maxHP at the start of each dungeon run; TakeDamage reports death once it
        /// reaches 0 or below.
        /// </summary>
        public int HP; // character's current hit points
        public int maxHP; // character's maximum hit points
        /// <summary>
        /// Monsters still alive in the current encounter; damage always lands on MonstHP[number -
        /// 1], and 0 ends the fight.
        /// </summary>
        public int number; // how many monsters in the room
        /// <summary>
        /// Dungeon room number; dungeon's main loop ends when it drops to 0.
        /// </summary>
        public int room; //  room the character's at
        public CharClass char_class; // character's character class
        // used to guide logic
        public bool GetAttacked;
        /// <summary>
        /// While true, MonstsAtk skips every attack; spells and the paladin's opening against
        /// undead set it, and any weapon or bare-handed attack in AtkMonst clears it.
        /// </summary>
        public bool unhit;
        // temporary adjustments in combat
        public int bless;
        /// <summary>
        /// Added to the roll each monster needs in MonstsAtk, so 2 makes every monster attack 10
        /// percent less likely to hit; combat resets it at the start of each fight.
        /// </summary>
        public int protection;
        /// <summary>
        /// To-hit bonus from Strength, set by FigureStuff and subtracted from the target in
        /// AtkMonst and the shillelagh attack.
        /// </summary>
        public int ToHitAdj;
        /// <summary>
        /// Damage bonus from Strength; DmgBonus starts from it and bare-handed damage adds it
        /// directly.
        /// </summary>
        public int DamAdj;
        /// <summary>
        /// Armor class change from Dexterity, set by FigureStuff and added by ArmorClass, so a
        /// negative value is an improvement.
        /// </summary>
        public int AC_adj;
        /// <summary>
        /// Surprise adjustment from Dexterity; the chromatic orb spell subtracts it from its to-hit
        /// target, and DisplayStuff prints it.
        /// </summary>
        public int ReactionAdj;
        // used in spells
        public int SpellChance;
        /// <summary>
        /// Clerical spell failure percent from Wisdom; shown by DisplayStuff and zeroed by
        /// FigureClassStuff for classes other than cleric and druid.
        /// </summary>
        public int SpellFailChance;
        /// <summary>
        /// Extra spells from Wisdom; PickSpells lets the character choose this many plus one, and
        /// one more for druids.
        /// </summary>
        public int SpellBonus;
        // Paladins only!
        private bool HOH;
        // combat states
        private bool pantsed;
        /// <summary>
        /// Set once the belladona has been tried against lycanthropy, so MonstsAtk gives it at most
        /// one try per fight; combat clears it.
        /// </summary>
        private bool beladona;
        /// <summary>
        /// Rounds of blindness left after a xeroc's flash; while positive AtkMonst raises the
        /// to-hit target by 4, and MonstsAtk counts it down.
        /// </summary>
        private int flashed;
        // retain old stats for selling ogre power girdles
        public int OldStr;
        /// <summary>
        /// Together with OldStr above, recorded by FigureClassStuff and restored by resell once
        /// every girdle of ogre power has been sold.
        /// </summary>
        public int OldExcStr;

        /// <summary>
        /// Arrays and tables come from field initializers; generate or LoadFile fills in the
        /// character's own values before the other methods have anything to work with.
        /// </summary>
        public Character()
        {
        }

        /// <summary>
        /// Reads the layout SaveFile writes, one value per line in the same order, and returns
        /// false after printing a message when the file cannot be opened or any line is missing or
        /// not a number. On success it rebuilds the derived adjustments just as generate would.
        /// </summary>
        public bool LoadFile()
        {
            // Prompt the user for the character filename

            Console.Write("What was your save file called? ");

            // An empty or mistyped name reaches the StreamReader constructor, fails there and is
            // reported below.
            string FileName = Console.ReadLine();

            // Open the file for reading

            System.IO.StreamReader File;

            try
            {
                // The constructor throws for a missing file or a bad path; the bare catch turns
                // any of those into a false return with nothing read.
                File = new System.IO.StreamReader(FileName);
            }
            catch
            {
                Console.WriteLine("Could not open \"" + FileName + "\"");
                return false;
            }

            // Perform the file input

            string line;

            try
            {
                // Lines are read in exactly the order SaveFile writes them; adding or moving a
                // saved field means changing both methods together.
                name = File.ReadLine();

                line = File.ReadLine();
                // The class is stored as its integer value and cast back without a range check;
                // the class tables are indexed with it afterwards.
                char_class = (CharClass)int.Parse(line);

                // Seven lines, one per ability from Str through Com, in Abilities order.
                for (Abilities stat = Abilities.Str; stat <= Abilities.Com; stat++)
                {
                    line = File.ReadLine();
                    stats[(int)stat] = int.Parse(line);
                }

                line = File.ReadLine();
                ExcStr = int.Parse(line);

                line = File.ReadLine();
                brace = int.Parse(line);

                line = File.ReadLine();
                girdles = int.Parse(line);

                line = File.ReadLine();
                holyswords = int.Parse(line);

                line = File.ReadLine();
                diseases = int.Parse(line);

                line = File.ReadLine();
                armor = int.Parse(line);

                line = File.ReadLine();
                shield = int.Parse(line);

                line = File.ReadLine();
                // SaveFile writes gold with the default double formatting, and double.Parse reads
                // it back, keeping fractions left by copper or electrum.
                gold = double.Parse(line);

                line = File.ReadLine();
                maxHP = int.Parse(line);

                // Three lines per weapon, count then +1 count then vorpal count, matching
                // SaveFile's loop.
                for (Weapon w = Weapon.d4; w <= Weapon.d10; w++)
                {
                    line = File.ReadLine();
                    weapons[(int)w] = int.Parse(line);
                    line = File.ReadLine();
                    plus1[(int)w] = int.Parse(line);
                    line = File.ReadLine();
                    vorpal[(int)w] = int.Parse(line);
                }

                // Closed here on success and in the catch on failure, so the file is released
                // either way.
                File.Close();
            }
            catch
            {
                // Reached when a line is missing (ReadLine returns null at the end of the file and
                // int.Parse throws) or holds text that does not parse; fields read before the bad
                // line keep their new values.
                Console.WriteLine("Save file \"" + FileName + "\" had errors.");
                File.Close();
                return false;
            }

            // now fiddle with the abilities, as generate() does
            for (Abilities stat = Abilities.Str; stat <= Abilities.Wis; stat++)
                FigureStuff(stat, stats[(int)stat]);

            // Together with the FigureStuff pass just above, whose return values are ignored so
            // the scores stay as saved, this rebuilds what generate would have set: to-hit, damage
            // and spell figures from the scores, then the class-based zeroing and the OldStr
            // snapshot. It must follow the reads because it depends on char_class and ExcStr.
            FigureClassStuff();

            return true;
        }

        /// <summary>
        /// Prints the weapons the class can use with die and price, then takes numbered purchases
        /// until the player enters 0 or declines another; each purchase adds one to weapons and
        /// takes WeaponCost from gold, and the same weapon may be bought any number of times. The
        /// closing list shows ranges that include DamAdj, so FigureStuff must have run first.
        /// </summary>
        private void BuyWeapon()
        {
            // Buys weapons for the player based upon his/her character class

            Console.WriteLine("Here are the weapons you may choose from:");
            Console.WriteLine("No.\tname\t\t\tdamage\tprice");
            Console.WriteLine("---\t----\t\t\t------\t-----");

            Weapon weapon = Weapon.d4;

            // Walks the four Weapon values in order, the same walk every weapon listing in this
            // class uses.
            for (; weapon <= Weapon.d10; ++weapon)
            {
                // Columns with an empty name are unusable for the class and are left out, so menu
                // numbers can skip, e.g. a magic-user sees only [1] and [2].
                if (!string.IsNullOrEmpty(WeaponName[(int)char_class][(int)weapon]))
                {
                    // The menu number is the Weapon value plus one, which is why the choice is
                    // used as choice - 1 below.
                    Console.Write("[" + ((int)weapon + 1) + "]\t" + WeaponName[(int)char_class][(int)weapon] + "\t");

                    // Tabs pad the name column: names under 16 characters get one extra tab and
                    // names under 8 a second one.
                    if (WeaponName[(int)char_class][(int)weapon].Length < 16)
                        Console.Write("\t");

                    if (WeaponName[(int)char_class][(int)weapon].Length < 8)
                        Console.Write("\t");

                    // The die is 2 * (index + 2), giving 1d4, 1d6, 1d8 and 1d10 for indices 0 to
                    // 3; every weapon listing uses this formula.
                    Console.WriteLine("1d" + 2 * ((int)weapon + 2) + "\t" + WeaponCost[(int)weapon]);
                }
            }

            bool Done = false;

            while (!Done)
            {
                Console.Write("Number of your choice (0 for none): ");

                string line = Console.ReadLine();

                int choice;

                // Checks run in order: not a number, 0 to stop, a number outside 1 to 4 or a
                // column with no name for this class, then price against gold; only a choice that
                // passes all four is bought, and every rejection loops back to the prompt.
                if (!int.TryParse(line, out choice))
                {
                    // The user did not enter a number
                    Console.WriteLine("That's not right!  That's not even wrong!");
                }
                else if (choice == 0)
                {
                    // the user does not want a weapon
                    Console.WriteLine("So much for that.");
                    Done = true;
                }
                else if (choice < 1 || choice > 4 || string.IsNullOrEmpty(WeaponName[(int)char_class][choice - 1]))
                {
                    // invalid weapon selection
                    Console.WriteLine("There IS no such weapon listed!");
                }
                else if (WeaponCost[choice - 1] > gold)
                {
                    // the user can't afford the selection
                    Console.WriteLine("Sorry, you don't have the moola.");
                }
                else
                {
                    // valid selection

                    Console.WriteLine("Done!  You now have a " + WeaponName[(int)char_class][choice - 1] + ".");
                    // Weapons are counted, not replaced; buying a second long sword makes
                    // weapons[2] equal 2.
                    ++weapons[choice - 1];
                    // Cannot go negative, because the price was checked against gold just before.
                    gold -= WeaponCost[choice - 1];
                    Console.Write("You have ");
                    WriteGold();
                    Console.WriteLine(" gold quidd remaining.");
                    Console.Write("Do you want to buy ANOTHER weapon (yeah yeah yeah)");

                    // A yes keeps the loop running and asks for another number without reprinting
                    // the list.
                    if (Program.YesNo())
                        Console.WriteLine("Sucker!");
                    else
                    {
                        Console.WriteLine("Darn!");
                        Done = true;
                    }
                }
            }

            // Display what the user has purchased

            Console.WriteLine("Here are what weapons you have:");
            // Bare hands deal 1 to 3 plus DamAdj, the same range AtkMonst rolls for WType 0.
            Console.WriteLine(" Your bare hands (for " +
                (1 + DamAdj) + "-" + (3 + DamAdj) + ")");

            weapon = Weapon.d4;

            for (; weapon <= Weapon.d10; ++weapon)
                if (weapons[(int)weapon] != 0)
                {
                    Console.Write(" " + weapons[(int)weapon] + " " + WeaponName[(int)char_class][(int)weapon]);

                    // A count above 1 gets a plural s.
                    if (weapons[(int)weapon] > 1)
                        Console.Write("s");

                    // Each range is 1 to the die size, both ends plus DmgBonus; e.g. a long sword
                    // with DamAdj 1 shows 2-9.
                    Console.WriteLine(" (for " + (1 + DmgBonus(weapon)) + "-" + (2 * ((int)weapon + 2) + DmgBonus(weapon)) + ")");
                }
        }

        /// <summary>
        /// Offers a trade-in of the current suit at full price, then, when no suit is worn, applies
        /// the class rules: monks, magic-users and illusionists cannot wear armor, anyone with less
        /// than the 5 gold leather costs is turned away, druids, thieves and assassins can only
        /// take leather, and the rest choose from rows 2 to 13 with limits for cavaliers, paladins
        /// and bards. Nothing is sold while bracers are worn. The chosen row goes into armor and
        /// its price leaves gold.
        /// </summary>
        private void BuyArmor()
        {
            // Buys armor for the character based on character class

            int choice = 0;

            // Check to see if the character already has armor, ask the user if he/she wants to buy new armor and sell old armor

            if (armor != 0)
            {
                // Only offered when armor is non-zero; declining keeps the suit, and the buying
                // block below is skipped because armor stays non-zero.
                Console.Write("You already have " + armors[armor].name + " armor.  Want to sell yours and buy more");

                if (Program.YesNo())
                {
                    // sell the existing armor
                    gold += armors[armor].price;
                    // character is now sans armor
                    armor = 0;
                }
            }

            // proceed with purchasing new armor

            if (armor == 0)
            {
                // No Armor
                if (char_class == CharClass.Monk || char_class == CharClass.MagicUser || char_class == CharClass.Illusionist)
                    Console.WriteLine("You can't wear armor.");
                else
                {
                    // Can get armor
                    if (gold < armors[2].price)
                        // can't afford even the cheapest
                        Console.WriteLine("You don't even have enough left to buy armor!");
                    else
                    {
                        // a character wearing bracers of defense cannot buy armor
                        if (brace == 10)
                        {
                            // Only reached when brace is 10, meaning no bracers are worn; Done
                            // first ends the menu loop and is then reused to mean that a suit was
                            // chosen.
                            bool Done = false;

                            // These three classes skip the menu: a yes sets choice to 2, the
                            // leather row, and a no leaves it 0.
                            if (char_class == CharClass.Druid || char_class == CharClass.Thief || char_class == CharClass.Assassin)
                            {
                                // Druid can only wear leather
                                Console.WriteLine("You can only wear leather armor.");
                                Console.Write("Want to buy leather armor (for 5 gp)");

                                if (Program.YesNo())
                                // character buys armor
                                {
                                    // 5 gp for leather armor...
                                    choice = 2;
                                }
                                else
                                    Console.WriteLine("Okaaaayyy......");

                            }
                            else
                            {
                                // Other characters have larger range of armors
                                while (!Done)
                                {
                                    // The list is reprinted on every pass until a suit is accepted
                                    // or 0 is entered.
                                    Console.WriteLine("You may choose your armor from the following:");
                                    Console.WriteLine("No.\tarmor\t\tA.C.\tcost");
                                    Console.WriteLine("---\t-----\t\t----\t----");

                                    // Rows 2 to 13 are shown; the armor class column is 10 minus
                                    // the row, so leather (2) shows 8 and full plate +4 (13) shows
                                    // -3.
                                    for (choice = 2; choice <= 13; choice++)
                                    {
                                        Console.Write("[" + choice + "]\t" + armors[choice].name + "\t");

                                        // Short names get an extra tab so the columns line up.
                                        if (armors[choice].name.Length < 8)
                                            Console.Write("\t");

                                        Console.WriteLine("" + (10 - choice) + "\t" + armors[choice].price);
                                    }

                                    Console.Write("Your choice (0 for none): ");

                                    string choice_str = Console.ReadLine();

                                    // On a parse failure TryParse leaves choice 0, but Done stays
                                    // false, so the loop asks again instead of treating it as
                                    // "none".
                                    if (!int.TryParse(choice_str, out choice))
                                        Console.WriteLine("That's not right!  That's not even wrong!");
                                    else if (choice == 0)
                                    {
                                        //character does not want to buy armor
                                        Console.WriteLine("Okay, hope you know what you're getting into....");
                                        Done = true;
                                    }
                                    else if (choice < 2 || choice > 13)
                                        // invalid armor selection
                                        Console.WriteLine("No such suit of armor, " + name + " the dumdum!");
                                    else
                                    {
                                        // valid armor selection

                                        if (choice < 4 && (char_class == CharClass.Paladin || char_class == CharClass.Cavalier))
                                        {
                                            // Rows 2 and 3, leather and studded leather, are
                                            // refused for paladins and cavaliers.
                                            Console.WriteLine("No self-respecting cavalier would EVER wear " + armors[choice].name + " armor!");
                                            Console.WriteLine("It is beneath his station.");
                                        }
                                        else if (choice > 5 && char_class == CharClass.Bard)
                                            // bards can't wear heavy armor
                                            Console.WriteLine("Bards can't wear armor heavier than chain.");
                                        else if (armors[choice].price > gold)
                                        {
                                            // character can't afford the selected armor
                                            Console.Write("Sorry, that's out of your price range of ");
                                            // Only reached after the cavalier check and the bard
                                            // limit (rows above 5, so chainmail is the heaviest a
                                            // bard may take) have passed; every refusal keeps the
                                            // loop running.
                                            WriteGold();
                                            Console.WriteLine(" gp.");
                                        }
                                        else
                                            // character can buy armor
                                            Done = true; // to quit while loop
                                    }
                                }
                            }

                            // After either path choice is 0 when nothing was taken and a valid row
                            // otherwise, so Done now means "buy it".
                            Done = choice != 0; // for the "if" below

                            if (Done)
                            {
                                Console.WriteLine("Done!");
                                // Prints the base class, 10 minus the row; the worn armor class
                                // adds Dexterity and shield only when ArmorClass next runs.
                                Console.WriteLine("You now have " + armors[choice].name + " armor [armor class " +
                                    (10 - choice) + "] (being worn)");

                                // The old suit was already sold above, so armor was 0 until this
                                // assignment.
                                armor = choice;
                                // The menu path checked the price against gold, and the leather
                                // path was covered by the earlier test against the cheapest suit,
                                // which is the leather row itself.
                                gold -= armors[choice].price;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refuses when gold is under 1 and for classes ordered at or after MagicUser other than
        /// Assassin, which in the order of the classes table bars magic-users, illusionists,
        /// thieves, bards and monks. Otherwise it offers to sell the carried shield at full price,
        /// then lets a druid take only the wooden shield and everyone else pick from the whole
        /// table; entering 0 or declining returns without buying.
        /// </summary>
        private void BuyShield()
        {
            // Is the character flat broke?
            if (gold < 1d)
            {
                Console.WriteLine("My gods, you're already flat broke!");
            }
            else if (char_class >= CharClass.MagicUser && char_class != CharClass.Assassin)
                // character cannot use a shield
                Console.WriteLine("You cannot carry a shield.");
            else
            {
                // Check for existing shield ownership

                if (shield > NoShield)
                {
                    // Any shield index above NoShield counts as carried.
                    Console.Write("You have a " + shields[shield].name + " shield.  Want to sell it and buy another");

                    if (Program.YesNo())
                    {
                        gold += shields[shield].price;
                        shield = NoShield;
                    }
                }

                // Do not combine the reinstatment of shield = NoShield in case the player wants to sell a shield and then not buy one

                if (shield == NoShield)
                {
                    // character has no shield (anymore)

                    int choice = 0;

                    // Druids get no menu; they can only take the first shields row.
                    if (char_class == CharClass.Druid)
                    {
                        // Druids can only use wooden shields
                        Console.WriteLine("You can only use a wooden shield.");
                        Console.Write("Want to buy one (for the low price of just one gp)");

                        // A yes leaves choice at 0, the index of the wooden shield priced at 1;
                        // the broke check at the top already guaranteed that much gold.
                        if (Program.YesNo())
                            // character wants to buy
                            choice = 0;
                        else
                        {
                            Console.WriteLine("Ok");
                            // Returning here skips the shared purchase code below, so nothing is
                            // charged.
                            return;
                        }
                    }
                    else
                    {
                        bool Done = false;

                        while (!Done)
                        {
                            Console.WriteLine("You can use any of the following shields (oh wow!):");
                            Console.WriteLine("No.\tshield\t\tAC add\tcost");

                            // Menu numbers run from 1 to shields.Length, one above each index.
                            for (choice = 0; choice < shields.Length; choice++)
                            {
                                Console.Write("[" + (choice + 1) + "]\t" + shields[choice].name + "\t");

                                if (shields[choice].name.Length < 8)
                                    Console.Write("\t");

                                // The middle column is the amount the shield takes off the armor
                                // class.
                                Console.WriteLine("" + shields[choice].AC_bonus + "\t" + shields[choice].price);
                            }

                            Console.WriteLine();
                            Console.Write("What did YOU decide (0 for none)? ");

                            // Get the user's shield selection

                            string txt_choice = Console.ReadLine();

                            if (!int.TryParse(txt_choice, out choice))
                                // not a number
                                Console.WriteLine("That's not right!  That's not even wrong!");
                            else if (choice == 0)
                            {
                                // the user doesn't want a shield
                                Console.WriteLine("Fine then!  See if I care!");
                                // Returning here, instead of leaving the loop, keeps the purchase
                                // code below from charging for index 0.
                                return;
                            }
                            else if (choice < 1 || choice > shields.Length)
                                // not a valid selection
                                Console.WriteLine("NoSuchShield.");
                            else
                            {
                                // is the shield affordable?
                                --choice;
                                // The decrement turns the menu number into an index before the
                                // price check, so choice leaves the loop as a valid index.
                                if (shields[choice].price > gold)
                                    Console.WriteLine("Your store of medieval coinage runneth too low.");
                                else
                                    // character buys shield
                                    Done = true;
                            }
                        }
                    }

                    // Every path that reaches here holds a valid index in choice: 0 from the druid
                    // path or the checked selection from the menu.
                    shield = choice;

                    Console.WriteLine("Done!  Your armor class has now been reduced,");
                    Console.WriteLine("thanks to the efforts of your new and improved " +
                        shields[shield].name + " shield!");

                    // The price comes straight off gold; ArmorClass picks up the shield's bonus
                    // the next time it runs.
                    gold -= shields[shield].price;
                }
            }
        }

        /// <summary>
        /// Runs the three shops in a fixed order, weapons, armor, shield, printing the remaining
        /// gold between them, so each shop sees what the one before left.
        /// </summary>
        public void buy()
        {
            // Interface to all the component parts of buying stuff: weapons,
            //   armor and shield.

            BuyWeapon();

            Console.WriteLine();
            Console.Write("Your assets have now dwindled to ");
            WriteGold();
            Console.WriteLine(" gold zorkmids.");

            BuyArmor();

            Console.WriteLine();
            Console.Write("You have now reduced your credit rating to ");
            WriteGold();
            Console.WriteLine(" gold damadas.");

            BuyShield();

            Console.WriteLine();
            Console.Write("Press RETURN to continue");
            // Waits for Enter; the line read is discarded.
            Console.ReadLine();
        }

        /// <summary>
        /// Sets the derived fields for one ability and returns the score, changed only for
        /// Comeliness: Strength fills ToHitAdj and DamAdj, Intelligence SpellChance, Wisdom
        /// SpellFailChance and SpellBonus, Dexterity ReactionAdj and AC_adj, and Comeliness is
        /// shifted by Charisma. Constitution and Charisma change nothing here. The Strength case
        /// reads ExcStr and the Dexterity case reads char_class and armor, so those must be current
        /// before the call.
        /// </summary>
        private int FigureStuff(Abilities stat, int val)
        {
            // Adjust the attribute value (val) and return new value.  Adjustments
            // include Exceptional Strength, ToHit and ToDamage adjustments by
            // strength, spell-learning percentages by intelligence, spell-failure
            // chance and bonus spell numbers by wisdom, codicil:  all shadowable by
            // com-li-ness.  Armor class adjustment due to bracers?

            switch (stat)
            {
                // Scores 3 to 17 use the fixed steps below; any other score, 18 included, falls
                // through to the exceptional-strength brackets.
                case Abilities.Str:
                    if (val == 3)
                    {
                        ToHitAdj = -3;
                        DamAdj = -1;
                    }
                    else if (val == 4 || val == 5)
                    {
                        ToHitAdj = -2;
                        DamAdj = -1;
                    }
                    else if (val == 6 || val == 7)
                    {
                        ToHitAdj = -1;
                        DamAdj = 0;
                    }
                    else if (val >= 8 && val <= 15)
                    {
                        ToHitAdj = 0;
                        DamAdj = 0;
                    }
                    else if (val == 16)
                    {
                        ToHitAdj = 0;
                        DamAdj = 1;
                    }
                    else if (val == 17)
                    {
                        ToHitAdj = 1;
                        DamAdj = 1;
                    }
                    else if (ExcStr == 0)
                    {
                        // A Strength of 18 with no percentile: +1 to hit, +2 damage.
                        ToHitAdj = 1;
                        DamAdj = 2;
                    }
                    else if (ExcStr <= 50)
                    {
                        // Percentile 1 to 50.
                        ToHitAdj = 1;
                        DamAdj = 3;
                    }
                    else if (ExcStr <= 75)
                    {
                        // Percentile 51 to 75.
                        ToHitAdj = 2;
                        DamAdj = 3;
                    }
                    else if (ExcStr <= 90)
                    {
                        // Percentile 76 to 90.
                        ToHitAdj = 2;
                        DamAdj = 4;
                    }
                    else if (ExcStr <= 99)
                    {
                        // Percentile 91 to 99.
                        ToHitAdj = 2;
                        DamAdj = 5;
                    }
                    else
                    {
                        // Only a percentile of 100, printed as 18/00, reaches here: +3 to hit and
                        // +6 damage, the figures a girdle of ogre power grants.
                        ToHitAdj = 3;
                        DamAdj = 6;
                    }

                    break;
                case Abilities.Int:
                    // Below 9 the character knows no spells, which PickSpells reads as "every
                    // spell known" for classes whose SpellChance is zeroed anyway.
                    if (val < 9)
                        SpellChance = 0;
                    else
                    {
                        // Five percent per point above 2: 9 gives 35 and 17 gives 75.
                        SpellChance = 5 * (val - 2);
                        // 18 or more earns another 5, so 18 gives 85.
                        if (val >= 18)
                            SpellChance += 5;
                    }
                    break;
                case Abilities.Wis:
                    if (val < 13)
                    {
                        SpellBonus = 0;
                        // Each point below 13 adds 5 percent failure, so Wisdom 10 fails 15
                        // percent of the time and earns no bonus spell.
                        SpellFailChance = 5 * (13 - val);
                    }
                    else
                    {
                        SpellFailChance = 0;
                        // 13 gives one bonus spell and anything higher two.
                        if (val == 13)
                            SpellBonus = 1;
                        else
                            SpellBonus = 2;
                    }
                    break;
                case Abilities.Dex:
                    // Surprise adjustment is the distance outside 6 to 15: Dexterity 4 gives -2
                    // and 17 gives +2.
                    if (val < 6)
                        ReactionAdj = val - 6;
                    else if (val > 15)
                        ReactionAdj = val - 15;
                    else
                        ReactionAdj = 0;

                    // Barbarians wearing armor below row 3 (none or leather) get twice 14 minus
                    // Dexterity, e.g. 16 gives -4; others get 7 minus the score below 7 and 14
                    // minus the score above 14, e.g. 5 gives +2 and 17 gives -3. A negative value
                    // improves the armor class.
                    if (char_class == CharClass.Barbarian && armor < 3)
                        AC_adj = 2 * (14 - val);
                    else if (val < 7)
                        AC_adj = 7 - val;
                    else if (val > 14)
                        AC_adj = 14 - val;
                    else
                        AC_adj = 0;
                    break;
                case Abilities.Com:
                    // Comeliness moves with Charisma: 3 costs 5, 4 to 5 cost 3, 6 to 8 cost 1, 9
                    // to 12 leave it, 13 to 15 add 1, 16 to 17 add 2, 18 adds 3 and higher adds 5.
                    // Charisma must already be in stats, which generate ensures by rolling
                    // abilities in order with Com last.
                    if (stats[(int)Abilities.Cha] == 3)
                        val -= 5;
                    else if (stats[(int)Abilities.Cha] == 4 || stats[(int)Abilities.Cha] == 5)
                        val -= 3;
                    else if (stats[(int)Abilities.Cha] >= 6 && stats[(int)Abilities.Cha] <= 8)
                        val -= 1;
                    else if (stats[(int)Abilities.Cha] >= 13 && stats[(int)Abilities.Cha] <= 15)
                        val += 1;
                    else if (stats[(int)Abilities.Cha] == 16 || stats[(int)Abilities.Cha] == 17)
                        val += 2;
                    else if (stats[(int)Abilities.Cha] == 18)
                        val += 3;
                    else if (stats[(int)Abilities.Cha] > 18)
                        val += 5;
                    break;
            }

            // Only the Comeliness case changes val, so every other ability comes back unchanged
            // and callers may ignore the result.
            return val;
        }

        /// <summary>
        /// Hit-point adjustment for a Constitution score, added once per hit die. Barbarians get
        /// twice the distance from 14, so 16 gives +4 and 10 gives -8.
        /// </summary>
        private int ConBonus(int val)
        {
            // Determine the number of hit points bonus/penalty.  Barbarians
            // are a special case.

            if (char_class == CharClass.Barbarian)
                return (val - 14) * 2;

            // For every other class: below 7 costs 1, 7 to 14 gives nothing, 15 gives +1.
            if (val < 7)
                return -1;

            if (val < 15)
                return 0;

            if (val == 15)
                return 1;

            // && binds tighter than ||, so any class other than fighter, paladin and ranger stops
            // at +2 for every score from 16 up, and those three get +2 only at exactly 16.
            if (char_class != CharClass.Fighter && char_class != CharClass.Paladin &&
                char_class != CharClass.Ranger || val == 16)
                return 2;

            // Fighters, paladins and rangers: 17 gives +3 and 18 or more +4.
            if (val == 17)
                return 3;

            return 4;
        }

        /// <summary>
        /// Rolls the die type and returns the total; Random.Next excludes its upper bound, so
        /// Next(1, 5) yields 1 to 4 and each case passes the die size plus one. AtkMonst also calls
        /// it with a Weapon cast to DieType.
        /// </summary>
        private int DieRoll(DieType d)
        {
            // Return a random number ranging from 1 to the max value of the DieType

            switch (d)
            {
                case DieType.d4: return rnd.Next(1, 5);

                case DieType.d6: return rnd.Next(1, 7);

                case DieType.d8: return rnd.Next(1, 9);

                case DieType.d10: return rnd.Next(1, 11);

                // Two dice summed, 2 to 8, with middle totals likelier than the ends.
                case DieType.d4x2: return rnd.Next(1, 5) + rnd.Next(1, 5);

                // Two dice summed, 2 to 16.
                case DieType.d8x2: return rnd.Next(1, 9) + rnd.Next(1, 9);

                // One ten-sided roll plus 3, so 4 to 13.
                case DieType.d10_3: return rnd.Next(1, 11) + 3;

                case DieType.d12: return rnd.Next(1, 13);

                // Any DieType without a case rolls 0.
                default: return 0;
            }
        }

        /// <summary>
        /// Prints a tab, then a parenthesised note of what FigureStuff stored for the ability, then
        /// ends the line. It reads the stored fields rather than computing them, so FigureStuff
        /// must have run for the same ability first; Charisma prints no note and only the
        /// Constitution note is worked out from val.
        /// </summary>
        private void DisplayStuff(Abilities stat, int val)
        {
            // Display appropriate stuff for current stat, val

            Console.Write("\t");

            switch (stat)
            {
                case Abilities.Str:
                    // Shown during rolling, before any class is picked; generate later clears
                    // ExcStr for classes that are not warriors.
                    if (ExcStr > 0)
                        Console.Write("(or 18/" + ExcStr + " for a warrior:)");
                    // Nothing is printed when both adjustments are 0, as for Strength 8 to 15.
                    if (ToHitAdj != 0 || DamAdj != 0)
                    {
                        Console.Write("(");
                        if (ToHitAdj != 0)
                        {
                            // Positive values get an explicit +; negative ones already carry their
                            // sign.
                            if (ToHitAdj > 0)
                                Console.Write("+");
                            Console.Write(ToHitAdj + " to hit");
                            // A comma separates the two parts only when both are present.
                            if (DamAdj != 0)
                                Console.Write(",");
                        }
                        if (DamAdj != 0)
                        {
                            if (DamAdj > 0)
                                Console.Write("+");
                            Console.Write(DamAdj + " to damage");
                        }
                        Console.Write(")");
                    }
                    break;
                case Abilities.Int:
                    // A SpellChance of 0 means Intelligence below 9 at this point, because
                    // generate zeroes it for non-casters only after the class is chosen.
                    if (SpellChance == 0)
                        Console.Write("(can't cast magic spells)");
                    else
                        Console.Write("(" + SpellChance + "% chance to know any given spell)");
                    break;
                case Abilities.Wis:
                    // FigureStuff always zeroes one of failure chance and bonus spells, so exactly
                    // one of the two messages fits.
                    if (SpellFailChance != 0)
                        Console.Write("(" + SpellFailChance + "% chance of clerical spell failure)");
                    else
                    {
                        Console.Write("(" + SpellBonus + " bonus clerical spell");
                        // Plural for two bonus spells.
                        if (SpellBonus > 1)
                            Console.Write("s");
                        Console.Write(")");
                    }
                    break;
                case Abilities.Dex:
                    // The note appears only when AC_adj is non-zero, so a surprise change alone is
                    // not shown; Dexterity 15 prints (-1 to armor class) and 16 prints (+1 to
                    // surprise, -2 to armor class).
                    if (AC_adj != 0)
                    {
                        Console.Write("(");
                        if (ReactionAdj != 0)
                        {
                            if (ReactionAdj > 0)
                                Console.Write("+");
                            Console.Write(ReactionAdj + " to surprise, ");
                        }
                        if (AC_adj > 0)
                            Console.Write("+");
                        Console.Write(AC_adj + " to armor class)");
                    }
                    break;
                case Abilities.Con:
                    // Scores 7 to 14 give no hit-point change and print nothing.
                    if (val < 7 || val > 14)
                    {
                        Console.Write("(");

                        // Below 7 the note is -1.
                        if (val < 7)
                            Console.Write(-1);
                        else
                        {
                            // From 15 up it prints the normal bonus, then in brackets the larger
                            // figure fighters, paladins and rangers get at 17 and 18, then after a
                            // slash the barbarian figure 2 * (val - 14); e.g. 17 prints +2(+3)/+6.
                            Console.Write("+");
                            if (val == 15)
                                Console.Write(1);
                            else
                            {
                                Console.Write(2);
                                if (val == 17)
                                    Console.Write("(+3)");
                                else if (val == 18)
                                    Console.Write("(+4)");
                            }
                            Console.Write("/+" + (2 * (val - 14)));
                        }

                        Console.Write(" to each hit die).");
                    }
                    break;
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Rerolls all seven abilities until at least one class is open, lets the player pick a
        /// qualifying class, then rolls class-based gold and hit points, drops exceptional strength
        /// for non-warriors and takes 10 gold for gear. Each ability is the best of six 3d6 rolls,
        /// so scores run 3 to 18 and lean high.
        /// </summary>
        public void generate()
        {
            // This routine determines the individual character's name, attributes
            // and character class for future use.

            CharClass charclass;
            Abilities stat;

            int i, j, k;
            bool quali = false;
            bool done = false;
            string line;

            // Loop until qualifying...

            while (!done)
            {
                // Let's see what is rolled.

                Console.WriteLine("Here are your rolls, " + name + ":");
                // Cleared on every reroll so an earlier 18's percentile cannot carry over to a new
                // Strength.
                ExcStr = 0;

                for (stat = Abilities.Str; stat <= Abilities.Com; ++stat)
                {
                    // k holds the best roll so far; starting at 0 means the first roll always
                    // replaces it.
                    k = 0;

                    // we (or rather, _I_) roll 3d6 six times and take the highest
                    // roll.  I think this is better than having a minimum
                    // bound on acceptable character generation (like the
                    // "total = at least 50" school of thought)

                    for (i = 0; i < 6; ++i)
                    {
                        // Three six-sided rolls summed, 3 to 18; of six tries the highest is kept,
                        // e.g. 9, 14, 11, 7, 14, 10 gives 14.
                        j = rnd.Next(1, 7) + rnd.Next(1, 7) + rnd.Next(1, 7);
                        if (j > k)
                            k = j;
                    }

                    stats[(int)stat] = k;

                    // The printed score is the raw roll; for Comeliness the stored value is
                    // shifted by Charisma right after.
                    line = stats[(int)stat].ToString();

                    Console.Write(StatName[(int)stat] + ":" + line);

                    // Only a rolled Strength of exactly 18 gets a percentile from 1 to 100.
                    if (stat == Abilities.Str && stats[(int)stat] == 18)
                    {
                        // if the user has an 18 strength, generate exceptional
                        // strength percentile.
                        ExcStr = rnd.Next(1, 101);
                    }

                    // now fiddle with the abilities

                    stats[(int)stat] = FigureStuff(stat, stats[(int)stat]);

                    // By this point FigureStuff has stored the adjustments and the returned score.
                    // The extra tab pads the column when the name and the score together take 14
                    // characters or fewer, e.g. Strength with 18 makes 10.
                    if (StatName[(int)stat].Length + line.Length <= 14)
                        Console.Write("\t");

                    // Called with the stored value after FigureStuff, so its note matches this
                    // roll.
                    DisplayStuff(stat, stats[(int)stat]);
                }

                Console.WriteLine();
                Console.WriteLine("You may become:");

                // Classes are tried in CharClass order from Cavalier up to NumCharClasses; each
                // qualifying one is printed with its number, which is what the player types below.
                for (charclass = CharClass.Cavalier; charclass < CharClass.NumCharClasses; ++charclass)
                {
                    quali = true;
                    // Only the six abilities before Com are compared, matching the six entries of
                    // req.
                    for (stat = Abilities.Str; stat < Abilities.Com; ++stat)
                        if (stats[(int)stat] < classes[(int)charclass].req[(int)stat])
                        {
                            quali = false;
                            break;
                        }
                    if (quali)
                    {
                        Console.Write("[" + (int)charclass + "]" +
                            classes[(int)charclass].name + "\t");

                        // A single qualifying class is enough to end the reroll loop.
                        done = true; // for the "if" below
                    }
                }

                Console.WriteLine();

                // With no class open the outer loop rolls every ability again.
                if (!done)
                    Console.WriteLine("Forget it!  This character is pathetic!");
            }

            // for the logic of the while loop
            charclass = CharClass.None;

            while (true)
            {
                // choose our class
                Console.Write("Your choice? ");

                line = Console.ReadLine();

                // Accepts only numbers from 1 to one below NumCharClasses; 0 and anything beyond
                // the table are rejected.
                if (!int.TryParse(line, out i) || i <= 0 || i >= (int)CharClass.NumCharClasses)
                {
                    Console.WriteLine("That's not right!  That's not even wrong!");
                    quali = false;
                }
                else
                {
                    charclass = (CharClass)i;
                    quali = true;

                    // Requirements are checked again, because the list above only printed the open
                    // classes and the player may type any number.
                    for (stat = Abilities.Str; stat < Abilities.Com; ++stat)
                        if (stats[(int)stat] < classes[(int)charclass].req[(int)stat])
                        {
                            quali = false;
                            break;
                        }

                    if (!quali)
                        Console.WriteLine("I just said you can't be that!");
                }

                // quali is true only after a valid, qualifying class was entered, so this is the
                // only way out of the loop.
                if (quali)
                    break;
            }

            // done selecting character class...

            char_class = charclass;

            // The class name is followed by "hood", e.g. "welcome to rangerhood!".
            Console.WriteLine("All right, then, welcome to " +
                classes[(int)charclass].name + "hood!");

            Console.WriteLine();

            // gold pieces are a function of character class
            switch (char_class)
            {
                // Warrior classes roll 5d4 times 10 (50 to 200), clerics and druids 3d6 times 10
                // (30 to 180), thieves, assassins and bards 2d6 times 10 (20 to 120), magic-users
                // and illusionists 1d4 plus 1 times 10 (20 to 50), and monks 5d4 with no
                // multiplier (5 to 20).
                case CharClass.Cavalier:
                case CharClass.Paladin:
                case CharClass.Fighter:
                case CharClass.Barbarian:
                case CharClass.Ranger:
                    // fighting males
                    gold = (rnd.Next(1, 5) + rnd.Next(1, 5) + rnd.Next(1, 5) +
                 rnd.Next(1, 5) + rnd.Next(1, 5)) * 10;
                    break;
                case CharClass.Cleric:
                case CharClass.Druid:
                    // followers
                    gold = (rnd.Next(1, 7) + rnd.Next(1, 7) + rnd.Next(1, 7)) * 10;
                    break;
                case CharClass.Thief:
                case CharClass.Assassin:
                case CharClass.Bard:
                    // sneaky types
                    gold = (rnd.Next(1, 7) + rnd.Next(1, 7)) * 10;
                    break;
                case CharClass.MagicUser:
                case CharClass.Illusionist:
                    // accumulators of magic knowledge
                    gold = (rnd.Next(1, 5) + 1) * 10;
                    break;
                case CharClass.Monk:
                    // Monk
                    gold = rnd.Next(1, 5) + rnd.Next(1, 5) + rnd.Next(1, 5) +
                         rnd.Next(1, 5) + rnd.Next(1, 5);
                    break;
                default:
                    break;
            }

            // Calculate hit points based on character class die type and con bonus
            maxHP = DieRoll(classes[(int)charclass].dtype);
            // Added once for every class, e.g. a fighter rolling 7 with Constitution 17 gets 7 + 3
            // = 10.
            maxHP += ConBonus(stats[(int)Abilities.Con]);

            // double the con bonus if class has 2 d8 or 2d4
            if (classes[(int)charclass].dtype == DieType.d4x2 || classes[(int)charclass].dtype == DieType.d8x2)
            {
                // Classes whose hit die is two dice count as two hit dice, so the bonus is added
                // again; a ranger rolling 11 with Constitution 16 gets 11 + 2 + 2 = 15.
                maxHP += ConBonus(stats[(int)Abilities.Con]);
            }

            // Only the five warrior classes keep exceptional strength; for the rest it is zeroed
            // and Strength is refigured right after, so an 18 then gives the plain +1 to hit and
            // +2 damage.
            if (char_class != CharClass.Cavalier && char_class != CharClass.Paladin
                      && char_class != CharClass.Fighter && char_class != CharClass.Barbarian
                      && char_class != CharClass.Ranger)
                ExcStr = 0;

            // and figure strength again without it
            FigureStuff(Abilities.Str, stats[(int)Abilities.Str]);

            // Runs after char_class is final: it zeroes spell figures the class cannot use and
            // records OldStr and OldExcStr, which therefore reflect the warrior-only ExcStr
            // decision above.
            FigureClassStuff();

            // and blabber a bit at the player

            Console.Write("You begin with " + maxHP + " hit points and ");
            WriteGold();
            Console.WriteLine(" gold pieces to spend,");

            Console.WriteLine("out of which comes 1 gp for a tinder box, 1 gp for a five months' supply of");
            Console.WriteLine("torches, 5 gp for iron rations, 2 gp for a backpack, and 1 gp for the garlic,");
            Console.WriteLine("wolvesbane, belladona, iron spikes, and fifty feet of rope that you will never");
            Console.Write("use anyway.  That leaves you with ");

            // Ten gold for the gear listed (1 + 1 + 5 + 2 + 1), taken after the total has been
            // printed.
            gold -= 10;
            WriteGold();
            Console.WriteLine(" gold marks.");
        }

        /// <summary>
        /// Shared by generate and LoadFile; must run after char_class, the Strength score and
        /// ExcStr are final, and after FigureStuff has filled the spell figures it may zero.
        /// </summary>
        private void FigureClassStuff()
        {
            // What the character class keeps of the abilities, for a new
            // character and a restored one alike.

            OldStr = stats[(int)Abilities.Str];
            OldExcStr = ExcStr;

            // Only magic-users and illusionists keep SpellChance; for every other class it becomes
            // 0, which PickSpells treats as every spell known, so clerics and druids see their
            // whole list.
            if (char_class != CharClass.MagicUser && char_class != CharClass.Illusionist)
            {
                // cannot cast any goddam spells, bub
                SpellChance = 0;
            }

            // Only clerics and druids keep the Wisdom-based failure chance and bonus spells.
            if (char_class != CharClass.Cleric && char_class != CharClass.Druid)
            {
                // this is not a spell-casting cleric: no bonus spells, no spell failures!
                SpellFailChance = 0;
                SpellBonus = 0;
            }
        }

        /// <summary>
        /// Builds the class spell list, marks which spells the character knows, and asks for
        /// SpellBonus + 1 choices, one more for druids, repeating the whole selection until the
        /// player confirms it. Choices are stored in spells in order, replacing the ID and name in
        /// each slot.
        /// </summary>
        public void PickSpells()
        {
            int totmag;

            // 41 entries so index i holds spell i from 1 to 40; entry 0 stays empty because spell
            // numbers start at 1.
            string[] MGspell = new string[41];

            MGspell[0] = string.Empty;
            int MGsplev = 0;

            int i;
            // Parallel to MGspell: true for each spell that passed the knowledge test and may be
            // chosen.
            bool[] available = new bool[41];
            available[0] = false;

            // All four slots are cleared first so an earlier pick cannot be cast; names are left
            // behind, but the cast menu looks only at the ID.
            for (i = 0; i < 4; ++i)
                spells[i].ID = 0;

            // Each case fills MGspell from 1 and sets MGsplev to the last index used; these
            // indices are the IDs CastSpell later receives, so reordering a list means renumbering
            // the matching CastXSpell cases.
            switch (char_class)
            {
                case CharClass.Druid:

                    MGspell[1] = "animal friendship";
                    MGspell[2] = "ceremony";
                    MGspell[3] = "detect balance";
                    MGspell[4] = "detect magic";
                    MGspell[5] = "detect poison";
                    MGspell[6] = "detect snares and pits";
                    MGspell[7] = "entangle";
                    MGspell[8] = "faerie fire";
                    MGspell[9] = "invisibility to animals";
                    MGspell[10] = "locate animals";
                    MGspell[11] = "pass without trace";
                    MGspell[12] = "precipitation";
                    MGspell[13] = "predict weather";
                    MGspell[14] = "purify water";
                    MGspell[15] = "shillelag";
                    MGspell[16] = "speak with animals";
                    MGsplev = 16;
                    break;
                case CharClass.Cleric:

                    MGspell[1] = "bless";
                    MGspell[2] = "ceremony";
                    MGspell[3] = "combine";
                    MGspell[4] = "command";
                    MGspell[5] = "create water";
                    MGspell[6] = "cure light wounds";
                    MGspell[7] = "detect evil";
                    MGspell[8] = "detect magic";
                    MGspell[9] = "endure cold/heat";
                    MGspell[10] = "invisibility to undead";
                    MGspell[11] = "light";
                    MGspell[12] = "magic stone";
                    MGspell[13] = "penetrate disguise";
                    MGspell[14] = "portent";
                    MGspell[15] = "precipitation";
                    MGspell[16] = "protection from evil";
                    MGspell[17] = "purify food and drink";
                    MGspell[18] = "remove fear";
                    MGspell[19] = "resist cold";
                    MGspell[20] = "sanctuary";
                    MGsplev = 20;
                    break;
                case CharClass.Illusionist:

                    MGspell[1] = "audible glamer";
                    MGspell[2] = "change self";
                    MGspell[3] = "chromatic orb";
                    MGspell[4] = "color spray";
                    MGspell[5] = "dancing lights";
                    MGspell[6] = "darkness";
                    MGspell[7] = "detect illusion";
                    MGspell[8] = "detect invisibility";
                    MGspell[9] = "gaze reflection";
                    MGspell[10] = "hypnotism";
                    MGspell[11] = "light";
                    MGspell[12] = "phantasmal force";
                    MGspell[13] = "phantom armor";
                    MGspell[14] = "read illusionist magic";
                    MGspell[15] = "spook";
                    MGspell[16] = "wall of fog";
                    MGsplev = 16;
                    break;
                case CharClass.MagicUser:

                    MGspell[1] = "affect normal fires";
                    MGspell[2] = "alarm";
                    MGspell[3] = "armor";
                    MGspell[4] = "burning hands";
                    MGspell[5] = "charm person";
                    MGspell[6] = "comprehend languages";
                    MGspell[7] = "dancing lights";
                    MGspell[8] = "detect magic";
                    MGspell[9] = "enlarge";
                    MGspell[10] = "erase";
                    MGspell[11] = "feather fall";
                    MGspell[12] = "find familiar";
                    MGspell[13] = "firewater";
                    MGspell[14] = "friends";
                    MGspell[15] = "grease";
                    MGspell[16] = "hold portal";
                    MGspell[17] = "identify";
                    MGspell[18] = "jump";
                    MGspell[19] = "light";
                    MGspell[20] = "magic missile";
                    MGspell[21] = "melt";
                    MGspell[22] = "mending";
                    MGspell[23] = "message";
                    MGspell[24] = "mount";
                    MGspell[25] = "Nystul's magic aura";
                    MGspell[26] = "precipitation";
                    MGspell[27] = "protection from evil";
                    MGspell[28] = "push";
                    MGspell[29] = "read magic";
                    MGspell[30] = "run";
                    MGspell[31] = "shield";
                    MGspell[32] = "shocking grasp";
                    MGspell[33] = "sleep";
                    MGspell[34] = "spider climb";
                    MGspell[35] = "taunt";
                    MGspell[36] = "Tenser's floating disc";
                    MGspell[37] = "unseen servant";
                    MGspell[38] = "ventriloquism";
                    MGspell[39] = "wizard mark";
                    MGspell[40] = "write";
                    MGsplev = 40;
                    break;
            }

            Console.WriteLine("Here are the spells available to you:");
            Console.WriteLine();

            // Each spell gets one knowledge test per call: with SpellChance 0 every spell is
            // known, otherwise a d100 roll must be below SpellChance, so 75 gives a 74 in 100
            // chance. Unknown spells are neither printed nor choosable.
            for (i = 1; i <= MGsplev; i++)
            {
                // Perform knowledge test
                if (SpellChance == 0 || rnd.Next(1, 101) < SpellChance)
                {
                    available[i] = true;
                    Console.WriteLine("[" + i + "]" + MGspell[i]);
                }
                else
                    available[i] = false;
            }

            int spellChoice;
            Console.WriteLine();
            // Slots to fill: SpellBonus + 1, plus one for druids below; with SpellBonus at most 2
            // that is 4 at most, the size of spells.
            totmag = SpellBonus + 1;

            if (char_class == CharClass.Druid)
                totmag += 1;

            Console.WriteLine("You may choose " + totmag + " of these spells.");

            // Numerous misc variables
            int num;
            string line;

            do
            {
                // Reset on each pass of the confirm loop, so rejecting the list refills from the
                // first slot.
                num = 0;

                while (num < totmag)
                {
                    Console.Write("Choice " + (num + 1) + ": ");
                    line = Console.ReadLine();
                    // A non-number leaves spellChoice 0, which the range test rejects, and the
                    // prompt repeats for the same slot.
                    int.TryParse(line, out spellChoice);
                    // Only known spells in range are accepted; the same spell may fill several
                    // slots.
                    if (spellChoice >= 1 && spellChoice <= MGsplev && available[spellChoice])
                    {
                        spells[num].ID = spellChoice;
                        spells[num].name = MGspell[spellChoice];
                        // Advances only on an accepted choice, so the inner loop ends with exactly
                        // totmag slots filled.
                        ++num;
                    }
                }

                Console.WriteLine("You now have the following spell(s):");

                num = 0;

                // Lists only the slots filled in this pass.
                for (; num < totmag; ++num)
                    Console.WriteLine(spells[num].name);
                Console.WriteLine();
                // A no sends the player back through the whole selection.
                Console.Write("Correct");
            } while (!Program.YesNo());

            Console.WriteLine();
            if (char_class == CharClass.Druid)
                Console.WriteLine("May your mistletoe always hang greenest.");
            Console.WriteLine("Press RETURN to prepare for the labyrinth.");
            Console.ReadLine();
        }

        /// <summary>
        /// Prints the character sheet: Strength with its percentile, the other abilities with their
        /// notes, hit points, gold, armor, class, shield, armor class and mundane weapons, then
        /// offers a rename. It refreshes the Dexterity figures and AC before printing, so the sheet
        /// reflects the chosen class and current gear.
        /// </summary>
        public void DisplayChar()
        {
            // Displays the character stats in a reasonable format, then
            // allows the user to change his name, if he so chooses.

            if (ExcStr == 0)
                Console.Write(stats[(int)Abilities.Str]);
            else
            {
                // Printed as 18/ plus two digits: ExcStr 5 shows 18/05 and 100 shows 18/00.
                Console.Write("18/");
                if (ExcStr == 100)
                    Console.Write("00");
                else if (ExcStr < 10)
                    Console.Write("0" + ExcStr);
                else
                    Console.Write(ExcStr);
            }
            Console.WriteLine(" " + StatName[(int)Abilities.Str] + "\t(extra " +
                ToHitAdj + " to hit, extra " + DamAdj + " to damage)");

            // Recomputes AC_adj now that char_class and armor are known, since the barbarian rule
            // depends on both; ArmorClass below uses the new value.
            FigureStuff(Abilities.Dex, stats[(int)Abilities.Dex]);

            // Strength was printed above, so the loop covers the remaining abilities up to Com,
            // reusing DisplayStuff for the notes.
            for (Abilities Cur = Abilities.Int; Cur <= Abilities.Com; ++Cur)
            {
                Console.Write(stats[(int)Cur] + " " + StatName[(int)Cur]);
                DisplayStuff(Cur, stats[(int)Cur]);
            }

            Console.WriteLine();
            Console.Write("Hit Points: " + maxHP + "\tAu pieces: ");
            WriteGold();

            Console.WriteLine();
            Console.Write("Armor: ");

            // Bracers take precedence over armor in the listing, matching ArmorClass, which uses
            // brace whenever it is below 10.
            if (brace < 10)
                Console.Write("bracers");
            else if (armor == 0)
                Console.Write("none");
            else
                Console.Write(armors[armor].name);

            Console.WriteLine("\tClass: " + classes[(int)char_class].name);
            Console.Write("Shield: ");

            if (shield == NoShield)
            {
                Console.WriteLine("none");
            }
            else
            {
                Console.WriteLine(shields[shield].name);
            }

            // AC is stored rather than computed on read, so it is refreshed right before printing.
            ArmorClass();
            Console.WriteLine("Armor Class: " + AC);

            Console.WriteLine();
            // Same bare-hand range as in BuyWeapon and AtkMonst.
            Console.WriteLine("(mundane) WEAPONS: Your bare hands\t(for " +
                (1 + DamAdj) + "-" + (3 + DamAdj) + ")");

            for (Weapon weapon = Weapon.d4; weapon <= Weapon.d10; ++weapon)
            {
                if (weapons[(int)weapon] > 0)
                {
                    Console.Write("\t\t   " + weapons[(int)weapon] + " " +
                        WeaponName[(int)char_class][(int)weapon]);

                    if (weapons[(int)weapon] > 1)
                        Console.Write("s");

                    Console.Write("\t");

                    // Short names get an extra tab to line up the ranges.
                    if (WeaponName[(int)char_class][(int)weapon].Length < 10)
                        Console.Write("\t");

                    // 1 to the die size, both ends plus DmgBonus, as in the other weapon listings.
                    Console.WriteLine("(for " + (1 + DmgBonus(weapon)) + "-" + (2 * ((int)weapon + 2) +
                             DmgBonus(weapon)) + ")");
                }
            }

            Console.WriteLine();
            Console.WriteLine("Thy name is " + name + ", rogue.");
            Console.Write("Care to change it");

            if (Program.YesNo())
            {
                Console.Write("Arright, what's yer new name, " + classes[(int)char_class].name + "? ");

                // Any line, an empty one included, becomes the new name.
                name = Console.ReadLine();
            }
        }

        /// <summary>
        /// Asks for a file name until a StreamWriter opens or the player gives up, then writes one
        /// value per line in the order LoadFile reads. An existing file of that name is
        /// overwritten.
        /// </summary>
        public void SaveFile()
        {
            // Prompt the user for the character filename

            string FileName = string.Empty;
            System.IO.StreamWriter File;

            // loop for us to re-try later
            while (true)
            {
                // Attempt to create the file
                try
                {
                    Console.Write("Name the save file! ");
                    FileName = Console.ReadLine();
                    Console.WriteLine();

                    // Only the name prompt and the creation of the writer are inside the try; a
                    // failure here offers another name.
                    File = new System.IO.StreamWriter(FileName);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error creating file \"" + FileName + "\": " + ex.Message);
                    Console.Write("Want to try again with a different filename");

                    // Declining returns with nothing written; otherwise continue asks for another
                    // name.
                    if (!Program.YesNo())
                        return;
                    // loop around to get another file name
                    continue;
                }

                // Break out of the loop if the new file was successfully created
                break;
            }

            Console.WriteLine("<<< Saving " + FileName + " >>>");

            // Perform the file output

            File.WriteLine(name);

            // The class is written as its integer value, which LoadFile casts back.
            File.WriteLine((int)char_class);

            // One line per ability from Str through Com; Comeliness goes out with its Charisma
            // adjustment already applied.
            for (Abilities stat = Abilities.Str; stat <= Abilities.Com; stat++)
                File.WriteLine(stats[(int)stat]);

            File.WriteLine(ExcStr);
            File.WriteLine(brace);
            File.WriteLine(girdles);
            File.WriteLine(holyswords);
            File.WriteLine(diseases);
            File.WriteLine(armor);
            File.WriteLine(shield);
            // Default double formatting, read back by double.Parse in LoadFile.
            File.WriteLine(gold);
            File.WriteLine(maxHP);

            // Three lines per weapon in the count, +1, vorpal order LoadFile expects, for 30 lines
            // in all.
            for (Weapon W = Weapon.d4; W <= Weapon.d10; W++)
            {
                File.WriteLine(weapons[(int)W]);
                File.WriteLine(plus1[(int)W]);
                File.WriteLine(vorpal[(int)W]);
            }

            // HP, spells, room and the combat fields are not written, so a loaded character starts
            // each run at maxHP with no spells until PickSpells runs.
            File.Flush();
            File.Close();
        }

        /// <summary>
        /// Printed before every command prompt and after each hit taken.
        /// </summary>
        public void StatusLine()
        {
            Console.Write("Room: ");
            Console.Write(room);
            Console.Write(", Hit Points: ");
            Console.WriteLine(HP);
        }

        /// <summary>
        /// Rolls a d20 save versus poison and returns true when the character resists. The roll
        /// must reach the class threshold: 14 for fighters, rangers, cavaliers, magic-users and
        /// illusionists, 13 for thieves, 12 for paladins, 10 for clerics, druids and bards. Classes
        /// with no case keep 0 and always save.
        /// </summary>
        private bool SaveVsPsn(MonstType monster)
        {
            int win = 0;
            switch (char_class)
            { // character's saving throws versus poison
                case CharClass.Fighter:
                case CharClass.Ranger:
                case CharClass.Cavalier:
                case CharClass.MagicUser:
                case CharClass.Illusionist:
                    win = 14;
                    break;
                case CharClass.Thief:
                    win = 13;
                    break;
                case CharClass.Paladin:
                    win = 12;
                    break;
                case CharClass.Cleric:
                case CharClass.Druid:
                case CharClass.Bard:
                    win = 10;
                    break;
            }
            // Centipede poison lowers the threshold by 4.
            if (monster == MonstType.Centipede)
            {
                win -= 4;
            }
            // Fails only when the d20 is below win; e.g. a thief facing a centipede needs 9 or
            // more (13 - 4).
            if (rnd.Next(1, 21) < win)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds and then caps at maxHP, e.g. HP 5 of 8 healed by 6 ends at 8.
        /// </summary>
        public void HealDamage(int amt)
        {
            HP += amt;
            if (HP > maxHP)
            {
                HP = maxHP;
            }
        }

        /// <summary>
        /// Applies a hit and returns false when the character is dead, at HP 0 or below. Heavy
        /// armor absorbs part of each hit: a row above 7 takes 1 off and above 8 another, never
        /// below 0, so full plate turns a 1 into 0 and a 5 into 3.
        /// </summary>
        private bool TakeDamage(int dam)
        {
            if (armor > 7 && dam > 0)
            {
                dam--;
            }
            if (armor > 8 && dam > 0)
            {
                dam--;
            }
            HP -= dam;

            // A warning only at exactly 1 HP left.
            if (HP == 1)
                Console.WriteLine("You hear the knocking of the banshee...");
            // Status line and beep follow every call, even when the armor absorbed the whole hit.
            StatusLine();
            Console.Beep();
            // The caller ends the fight or the run at once on false.
            return HP > 0;
        }

        /// <summary>
        /// Lists each weapon kind with its range, +1 and vorpal versions included, then armor,
        /// shield, girdles, bracers and holy avengers. The ranges mirror AtkMonst: +1 weapons add 1
        /// at both ends, vorpal ones 3, and holy avengers are a d8 plus 2, or plus 5 for a paladin.
        /// </summary>
        private void ShowInven()
        {
            // Displays the character inventory (weapons, wonder woman bracelets,
            // shield, holy avengers, girdles of ogre strength)

            Console.WriteLine("You are currently holding the following:");

            Weapon weapon;

            for (weapon = Weapon.d4; weapon <= Weapon.d10; ++weapon)
            {
                if (weapons[(int)weapon] > 0)
                {
                    Console.Write(weapons[(int)weapon] + " " + WeaponName[(int)char_class][(int)weapon]);

                    if (weapons[(int)weapon] > 1)
                        Console.Write("s");

                    Console.WriteLine(" (for " + (1 + DmgBonus(weapon)) + "-" +
                         (2 * ((int)weapon + 2) + DmgBonus(weapon)) + ")");
                }
                // Checked for every Weapon value independently, so ordinary, +1 and vorpal
                // versions of one weapon each get a line.
                if (plus1[(int)weapon] > 0)
                {
                    Console.Write(plus1[(int)weapon] + " +1 magic " + WeaponName[(int)char_class][(int)weapon]);

                    if (plus1[(int)weapon] > 1)
                        Console.Write("s");

                    // One higher at each end than the ordinary weapon, from AtkMonst's plus = 1.
                    Console.WriteLine(" (for " + (2 + DmgBonus(weapon)) + "-" + (1 + 2 * ((int)weapon + 2) +
                             DmgBonus(weapon)) + ")");

                }
                if (vorpal[(int)weapon] > 0)
                {
                    Console.Write(vorpal[(int)weapon] + " vorpal " + WeaponName[(int)char_class][(int)weapon]);

                    if (vorpal[(int)weapon] > 1)
                        Console.Write("s");

                    // Three higher at each end, from AtkMonst's plus = 3.
                    Console.WriteLine(" (for " + (4 + DmgBonus(weapon)) + "-" + (3 + 2 * ((int)weapon + 2) +
                             DmgBonus(weapon)) + " plus optional decapitation)");
                }
            }

            if (armor > 0)
                Console.WriteLine(armors[armor].name + " armor (which you're wearing)");

            if (shield > NoShield)
                Console.WriteLine("A " + shields[shield].name + " shield");

            if (girdles == 1)
                Console.WriteLine("A girdle of ogre strength");

            if (girdles > 1)
                Console.WriteLine(girdles + " girdles of ogre strength");

            // Only shown while bracers are worn, meaning brace is under 10.
            if (brace < 10)
                Console.WriteLine("AC " + brace + " Wonder Woman bracelets of defense");

            if (holyswords > 0)
            {
                if (holyswords == 1)
                    Console.Write("A +5 holy avenger");
                else
                    Console.Write(holyswords + " +5 holy avengers");

                Console.Write(" (for ");
                // Low end is 1 on the d8 plus 2 plus DamAdj, 3 more for a paladin; the high end
                // below is 8 plus the same additions.
                int bonus = 3 + DamAdj;
                if (char_class == CharClass.Paladin)
                    bonus += 3;
                Console.Write(bonus + "-");
                bonus = 10 + DamAdj;
                if (char_class == CharClass.Paladin)
                    bonus += 3;
                Console.WriteLine(bonus + ")");
            }
        }

        /// <summary>
        /// Returns true only when healing happened, which combat uses as GetAttacked so a refused
        /// attempt costs no turn. The checks run in order: class, the once-per-run flag, full hit
        /// points.
        /// </summary>
        private bool HandsOnHeal()
        {
            // heals the paladin 2 hit points once per adventure, up to
            // a maximum of character's max HP

            if (char_class != CharClass.Paladin)
            {
                Console.WriteLine("You're not a paladin, " + name + " the megalomaniacal!");
                return false;
            }
            // Set after the single use in this run; dungeon clears it when a new run begins.
            if (HOH)
            {
                Console.WriteLine("You've already done that once this adventure.");
                return false;
            }
            if (HP >= maxHP)
            {
                Console.WriteLine("Naah, your hit points are already at maximum.");
                Console.WriteLine("You don't REALLY want to do that now.");
                return false;
            }

            Console.WriteLine("Ahhhhhhhhhh.....");
            // Heals 2, capped at maxHP by HealDamage.
            HealDamage(2);
            // Marked used only after a successful heal.
            HOH = true;
            return true;
        }

        /// <summary>
        /// Shared by the cleric, druid and magic-user precipitation spells; it only prints and
        /// changes no state.
        /// </summary>
        private void Precipitation()
        {
            // Text message upon successfully casting a precipitation spell

            Console.WriteLine("\u266B I'm siiiiing-in' in the rain, jus' siiiiing-in' in the rain! \u266B");
            // Reads the current monster's name, so it is only meaningful during a fight.
            Console.WriteLine("And now that you've rained on this " +
                monsters[(int)monster].name + "'s parade,");
        }

        /// <summary>
        /// Returns true when the illusion fails. Against any other monster it returns false at once
        /// so illusions work; the chromatic dragon is taken in only on a d20 of 1 to 3, a 3 in 20
        /// chance.
        /// </summary>
        private bool TiamatDisbelieve()
        {
            // Determines if the chromatic dragon disbelieved your illusions

            if (monster != MonstType.Tiamat)
                return false;

            Console.WriteLine("The chromatic dragon is no dummy, and tries to Disbelieve.");

            if (rnd.Next(1, 21) <= 3)
            {
                Console.WriteLine("Boy, how Unlucky can she get!  Good thing she's part fire retardant.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Case numbers are positions in the cleric list PickSpells builds. Returns false only when
        /// a MonstTakeDmg call does; every other outcome, including numbers with no case, returns
        /// true and the turn is still spent.
        /// </summary>
        private bool CastClericSpell(int i)
        {
            // Executes a cleric spell

            int roll;

            switch (i)
            {
                case 1:
                    Console.WriteLine("Okay, you are blessed.");
                    // Lowers the to-hit target in AtkMonst by 1 until combat resets it at the next
                    // fight.
                    bless = 1;
                    break;
                case 2:
                    Console.WriteLine("\"I now pronounce you monster and wife.\"");
                    break;
                case 3:
                    Console.WriteLine("That's funny, I don't see any other clerics around. . . .");
                    break;
                case 4:
                    // The chromatic dragon resists on a d20 above 5, 75 percent of the time, and
                    // skeletons and zombies are immune; any other monster loses one of its number.
                    if (monster == MonstType.Tiamat && rnd.Next(1, 21) > 5)
                    {
                        Console.WriteLine("Hmmm.... Chromatic Dragons DO have notoriously good saving throws, you know.");
                    }
                    else if (monster == MonstType.Skeleton || monster == MonstType.Zombie)
                    {
                        Console.WriteLine("I hate to tell you this, but \"Charm\"-based spells (such as this one) have NO");
                        Console.WriteLine("EFFECT on undead!");
                    }
                    else
                    {
                        Console.WriteLine("You command one of the monsters to \"DIE!!!!!\".  Unfortunately, it doesn't die,");
                        Console.WriteLine("it just sits there and lets you smash it to pieces, which is close enough.");
                        // int.MaxValue damage kills the last monster outright; the roll 20 only
                        // matters for vorpal hits, which this is not.
                        if (!MonstTakeDmg(int.MaxValue, false, 20))
                            return false;
                    }
                    break;
                case 5:
                    Console.WriteLine("Four gallons of rainwater splash down on your head and get you all wet.");
                    break;
                case 6:
                    Console.WriteLine("(I'm assuming you're healing YOURSELF and not the " + monsters[(int)monster].name + ".)");
                    Console.WriteLine("Ahhhhhhhhh.  (Ain't it funny how you can only CLW on yourself in combat?)");
                    // Heals 1 to 8, capped at maxHP.
                    HealDamage(rnd.Next(1, 9));
                    break;
                case 7:
                    if (monster == MonstType.Skeleton || monster == MonstType.Zombie || monster == MonstType.Tiamat)
                    {
                        Console.WriteLine("Yes, this room contains some evil, all right.");
                    }
                    else
                    {
                        Console.WriteLine("Well, this place sure don't feel too GOOD!");
                    }
                    break;
                case 8:
                    Console.WriteLine("This whole PLACE is magic.  You're better off looking by hand.");
                    break;
                case 9:
                    Console.WriteLine("Mmmmm, that feels MUCH better.");
                    Console.WriteLine("Doesn't do you much good here, though.");
                    break;
                case 10:
                    if (monster != MonstType.Skeleton && monster != MonstType.Zombie)
                    {
                        Console.WriteLine("Too bad nothing you're fighting right now is undead!");
                    }
                    else
                    {
                        Console.WriteLine("Hmmm ... the undead here can't seem to find you anymore....");
                        // unhit stops MonstsAtk until the character attacks with a weapon.
                        unhit = true;
                    }
                    break;
                case 11:
                    Console.WriteLine("Ah, isn't it a beautiful day (and a beautiful monster)?");
                    break;
                case 13:
                    Console.WriteLine("YES!!!  This monster is actually Benny Goodman in disguise!");
                    break;
                case 14:
                    Console.WriteLine("You determine that you will be lucky 5 years from now (if you live that long).");
                    break;
                case 15:
                    Precipitation();
                    break;
                case 16:
                    Console.WriteLine("YOU ARE PROTECTED.");
                    if (monster == MonstType.Skeleton || monster == MonstType.Zombie)
                    {
                        Console.WriteLine("The undead can't even come near you!");
                        unhit = true;
                    }
                    else
                    {
                        // Makes each non-undead monster need 2 more on its attack roll.
                        protection = 2;
                    }
                    break;
                case 17:
                    Console.WriteLine("Good work!  Now you won't have to worry about that botulism that's been spread-");
                    Console.WriteLine("ing throughout the town.  Still have to worry about the monsters, though.");
                    break;
                case 18:
                    Console.WriteLine("Boy, you feel REAL brave now!");
                    break;
                case 19:
                    if (monster != MonstType.Tiamat)
                    {
                        Console.WriteLine("Too bad this ain't a cold-using creature, isn't it!");
                    }
                    else
                    {
                        Console.WriteLine("Her other four breath weapons'll still getcha!");
                    }
                    break;
                case 20:
                    // Monster save: 1 to 11, plus 2 above 1 hit die, plus 13 for the chromatic
                    // dragon, resisting above 18; an orc (5 hit dice) resists on 10 or 11, the
                    // dragon on 4 or more.
                    roll = rnd.Next(1, 12);

                    if (monsters[(int)monster].hitdice > 1)
                        roll += 2;

                    if (monster == MonstType.Tiamat)
                        roll += 13;

                    if (roll > 18)
                    {
                        Console.WriteLine("Aw!  The monster made its save versus magic.  Your sanctuary is being violated.");
                    }
                    else if (number > 1)
                    {
                        Console.WriteLine("One monster decides it's had enough with you and attacks its comrade.");
                        Console.WriteLine("They end up killing each other.  There is nothing left of them but two puddles.");
                        // With two or more monsters two die: each call empties MonstHP[number - 1]
                        // and lowers number, so the second call takes the next one.
                        if (!MonstTakeDmg(int.MaxValue, false, 20))
                            return false;
                        if (!MonstTakeDmg(int.MaxValue, false, 20))
                            return false;
                    }
                    else
                    {
                        Console.WriteLine("Well, guess this monster won't be touching you.");
                        // A lone monster is held off with unhit instead of being killed.
                        unhit = true;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Case numbers are positions in the druid list PickSpells builds; returns false only when
        /// MonstTakeDmg does.
        /// </summary>
        private bool CastDruidSpell(int i)
        {
            // execute a druid's spell

            int roll;

            switch (i)
            {
                case 1:
                    // Only giant rats count as animals here; a failed save (a d20 of 16 or less,
                    // 80 percent) sends one away.
                    if (monster != MonstType.Rat)
                    {
                        Console.WriteLine("Too bad this isn't an animal!");
                    }
                    else if (rnd.Next(1, 21) > 16)
                    {
                        Console.WriteLine("The lucky devil, it made its saving throw!");
                    }
                    else
                    {
                        Console.WriteLine("One giant rat becames very friendly, starts rubbing against your leg, realizes");
                        Console.WriteLine("how incredibly hungry it is for having waited YEARS in this dungeon just to");
                        Console.WriteLine("trounce on someone, and leaves.");
                        // Lowers number directly without MonstTakeDmg, so the rat leaves without a
                        // death message or treasure.
                        --number;
                    }
                    break;
                case 2:
                    Console.WriteLine("\"I now pronounce you monster and wife.\"");
                    break;
                case 3:
                    Console.WriteLine("Nope, the dungeon's on a bit of a slant.");
                    break;
                case 4:
                    Console.WriteLine("This whole PLACE is magic.  You're better off looking by hand.");
                    break;
                case 5:
                    if (monster == MonstType.Centipede || monster == MonstType.Tiamat)
                        Console.WriteLine("Yep, this monster's got poison.");
                    else
                        Console.WriteLine("Nope, you don't find any poison.  Yet. . . .");
                    break;
                case 6:
                    Console.WriteLine("Well, there's a snare & pit about a hundred leagues from here in Deepest");
                    Console.WriteLine("Darkest Africa, but I think the Burmese tiger in it would not take kindly to");
                    Console.WriteLine("having its peace disturbed.");
                    break;
                case 7:
                    Console.WriteLine("After wasting your attack casting this spell, you realize there's not a single");
                    Console.WriteLine("grass, weed, bush, or even tree growing through the stone-and-mortar of this");
                    Console.WriteLine("dungeon's floor.");
                    break;
                case 9:
                    // Rats and centipedes lose track of the character.
                    if (monster != MonstType.Rat && monster != MonstType.Centipede)
                    {
                        Console.WriteLine("You really ought to look up the definition of \"animal\" some time,");
                        Console.WriteLine(name + " the ... er ... \"druid.\"");
                    }
                    else
                    {
                        Console.WriteLine("Ignoring any future references to undead you might get in this room, the");
                        Console.Write(monsters[(int)monster].name);
                        if (number > 1)
                            Console.Write("s");
                        Console.WriteLine(" here lost track of you.  Where are you?  The shadow knows!");
                        // Holds until the character attacks with a weapon.
                        unhit = true;
                    }
                    break;
                case 10:
                    if (monster == MonstType.Rat || monster == MonstType.Centipede)
                    {
                        Console.WriteLine("You Detect Animals right under your nose.");
                    }
                    else
                    {
                        Console.WriteLine("Yep, there are some animals lurking about somewhere, all right.");
                    }
                    break;
                case 11:
                    Console.WriteLine("Okay, the monsters that are about to pound on you will have no idea of your");
                    Console.WriteLine("whereabouts a day-and-a-half from now.");
                    break;
                case 12:
                    Precipitation();
                    break;
                case 13:
                    Console.WriteLine("Cloudy skies, with a fifty percent chance of rain over the greater Middle Earth");
                    Console.WriteLine("basin.  Highs upwards of 600 degrees in Salamanderville, lows as low as -459 in");
                    Console.WriteLine("Brown Mold City.  And now for the sports news. . . .");
                    break;
                case 14:
                    Console.WriteLine("Wow, that well water in your waterskin is REALLY pure stuff now!");
                    break;
                case 15:
                    Console.WriteLine("\"FORM BLAZING CLUB!\"");
                    Console.WriteLine("Since this spell only lasts for one round at your level, you immediately try to smash your opponent with your new weapon.");
                    // The d20 hits when it reaches 19 minus the monster's AC minus ToHitAdj;
                    // against an orc (AC 6) with no bonus that is 13 or more.
                    roll = rnd.Next(1, 21);
                    if (roll < 19 - monsters[(int)monster].AC - ToHitAdj)
                    {
                        Console.WriteLine("You missed.  DOG gone it.");
                    }
                    else
                    {
                        Console.WriteLine("CRUNCH!");
                        int damage = rnd.Next(1, 5) + rnd.Next(1, 5);
                        // 2d4 damage, passing the roll, which only matters for vorpal hits.
                        if (!MonstTakeDmg(damage, false, roll))
                            return false;
                    }
                    break;
                case 16:
                    if (monster != MonstType.Rat)
                    {
                        Console.WriteLine("You get a click, and then receive nothing but static.");
                    }
                    else
                    {
                        Console.WriteLine("DRUID: Hi, how are you?");
                        Console.WriteLine("RAT: Oh, lousy.  I haven't had anything to eat in over ten years.");
                        Console.WriteLine("DRUID: Oh, I'm sorry to hear that.");
                        Console.WriteLine("RAT: Not as sorry as you're going to be.");
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Case numbers are positions in the magic-user list PickSpells builds. Returns false when
        /// MonstTakeDmg does or when sleep is cast on the chromatic dragon; other outcomes return
        /// true.
        /// </summary>
        private bool CastMagicUserSpell(int i)
        {
            // executes a Magic User spell

            int roll;

            switch (i)
            {
                case 1:
                    Console.WriteLine("Your torch flares up, the monster thinks, \"Big deal\" and attacks you anyway.");
                    break;
                case 2:
                    Console.WriteLine("rrrrrrrrrRRRRRRRRRRRrrrrrrrrrrrrr!");
                    // Two sweeps of short tones, up from 256 in steps of 5 and back down from 511;
                    // audible only.
                    for (int j = 256; j <= 512; j += 5)
                        Program.Beep(j, 3);
                    for (int j = (256 * 2) - 1; j >= 256; j -= 5)
                        Program.Beep(j, 3);
                    Console.WriteLine("There now.  Wasn't that fun?");
                    break;
                case 4:
                    Console.WriteLine("Ooch!  Ouch!  Aaah!  Oh, you mean you want to SPRAY the fire. . . .");
                    Console.WriteLine("All right, everybody take one point of damage.");

                    // One point per monster present at the cast; each point lands on whichever
                    // monster is last at that moment, since MonstTakeDmg always hits
                    // MonstHP[number - 1].
                    for (int j = number; j > 0; --j)
                        if (!MonstTakeDmg(1, false, 20))
                            return false;

                    break;
                case 6:
                    Console.WriteLine("MONSTER: Howl Howl Gargle Gargle sllrrrp grrrk should have a good time.  Message");
                    Console.WriteLine("does not repeat.");

                    break;
                case 7:
                    Console.WriteLine("(general applause)  Now, if we only had some tap dancing music, this would be");
                    Console.WriteLine("a perfect show!");
                    break;
                case 8:
                    Console.WriteLine("This whole PLACE is magic.  You're better off looking by hand.");
                    break;
                case 9:
                    Console.WriteLine("Well, something in this room just got bigger, crunched itself up against the");
                    Console.WriteLine("ceiling, and rebounded back down to normal size.  Good show.");
                    break;
                case 10:
                    Console.WriteLine("Swoosh swoosh swoosh.  Never did like manuscripts anyway.  Unfortunately, this");
                    Console.WriteLine("isn't one of those cartoon monsters you can erase.");
                    break;
                case 11:
                    Console.WriteLine("A Feather slips out of your pocket and Falls.  As you pick it up,");
                    break;
                case 12:
                    // Costs 100 gold only if that much is held; otherwise nothing happens and the
                    // turn is still spent.
                    if (gold < 100d)
                    {
                        Console.WriteLine("Oops, you need at least 100 gold francs worth of incense to cast this!");
                    }
                    else
                    {
                        gold -= 100d;
                        Console.WriteLine("After burning the 100 gold pucks worth of incense and waiting 24 hours, you");
                        Console.WriteLine("realize there are no good familiars around this dungeon.  The monsters must");
                        Console.WriteLine("have eaten them all.");
                    }
                    break;
                case 14:
                    Console.WriteLine("Bvvvvv!  Bvvvvv!  Fwoosh!  FRIEND!");
                    Console.WriteLine("Okay, so you're its friend.  Don't you know that " + monsters[(int)monster].name +
                        "s");
                    Console.WriteLine("have a nasty habit of killing their friends?");
                    break;
                case 16:
                    Console.WriteLine("Okay, now that you've got a hold of the portal, what are you going to do with");
                    Console.WriteLine("it?  I didn't think so.");
                    break;
                case 17:
                    Console.WriteLine("You put your left palm on the little chair arm receiver.  The background lights");
                    Console.WriteLine("turn red.  Ten seconds later, you realize that your Life Clock has gone");
                    Console.WriteLine("blinking.");
                    break;
                case 18:
                    Console.WriteLine("Wheeee!  Isn't this fun?!");
                    break;
                case 19:
                    Console.WriteLine("Ah, isn't it a beautiful day (and a beautiful monster)?");
                    break;
                case 20:
                    Console.WriteLine("Twang!  <Thwunk>");
                    // 2 to 5 damage with no to-hit roll.
                    if (!MonstTakeDmg(rnd.Next(1, 5) + 1, false, 20))
                        return false;
                    break;
                case 21:
                    Console.WriteLine("Too bad you're not fighting Frosty the Snowman!");
                    break;
                case 22:
                    Console.WriteLine("(The gentle pulse of a sewing machine hums in the distance).");
                    Console.WriteLine("Okay, so you're fixed.  Terrible thing to have done to a human.");
                    break;
                case 23:
                    Console.WriteLine(". . .   - - -   . . .");
                    Console.WriteLine("(That's the most likely message YOU'D be sending at this moment!)");
                    break;
                case 24:

                    Console.WriteLine("A light horse magically appears out of thin air,");
                    Console.WriteLine("sees your battle, and bolts away in fright.");
                    break;
                case 25:
                    Console.WriteLine("Hey, that false magic aura's really gonna fool the heck out of these monsters,");
                    Console.WriteLine("yessiree bowb!");
                    break;
                case 26:
                    Precipitation();
                    break;
                case 27:

                    Console.WriteLine("YOU ARE PROTECTED.");
                    if (monster == MonstType.Skeleton || monster == MonstType.Zombie)
                    {
                        Console.WriteLine("The undead can't even come near you!");
                        unhit = true;
                    }
                    else
                    {
                        protection = 2;
                    }
                    break;
                case 28:
                    Console.WriteLine("HARRRUMPH!");
                    // Save: d20, plus 2 above 1 hit die, plus 13 for the dragon, resisting above
                    // 18.
                    roll = rnd.Next(1, 21);
                    if (monsters[(int)monster].hitdice > 1)
                        roll += 2;
                    if (monster == MonstType.Tiamat)
                        roll += 13;
                    if (roll > 18)
                    {
                        Console.WriteLine("Too bad it made its saving throw!");
                    }
                    else
                    {
                        Console.WriteLine("Oople!  Hey, now you get a free attack on the unbalanced monster!");
                        Console.WriteLine("(That's my way of saying I'm being nice to you by not letting the monsters get");
                        Console.WriteLine("a free round because you cast this ridiculous spell!)");
                        // Undoes CastSpell's setting, so the monsters skip their attack this turn.
                        GetAttacked = false;
                    }
                    break;
                case 29:
                    Console.WriteLine("Hmmm... It says, \"Abra Cadabra.\"  Don't know WHAT it means.  Must be Arabic.");
                    break;
                case 30:
                    Console.WriteLine("Unfortunately, the ability to run without tiring ain't gonna help you here!");
                    break;
                case 33:
                    // Undead ignore it; against the chromatic dragon the character dies, and
                    // otherwise every monster present is killed, one MonstTakeDmg call each.
                    if (monster == MonstType.Skeleton || monster == MonstType.Zombie)
                    {
                        Console.WriteLine("Sleephasnoeffectuponundead.");
                    }
                    else
                    {
                        Console.WriteLine("\u266B Lullaby ... and goodnight ... \u266B");
                        Console.WriteLine("(You sure you wouldn't rather be running a bard?)");

                        if (monster == MonstType.Tiamat)
                        {
                            Console.WriteLine("The chromatic dragon sticks her forked tongue out at you, casts her OWN sleep");
                            Console.WriteLine("spell on you, and proceeds to make you her next meal.");
                            // The character dies; the false return ends combat and the run.
                            return false;
                        }
                        else
                        {
                            Console.WriteLine("Cawwww ... shhhhhhw ... cawwww ... shhhhhhw .... You come around to each of");
                            Console.WriteLine("the slumberers in turn and hack their throats in half.");

                            // Loop count is fixed at the start, and each call removes the current
                            // last monster.
                            for (int j = number; j > 0; --j)
                            {
                                if (!MonstTakeDmg(int.MaxValue, false, 20))
                                    return false;
                            }
                        }
                    }
                    break;
                case 34:
                    Console.WriteLine("\"Hello, my name is Peter Parker, but I'm never going to tell YOU that!\"");
                    break;
                case 35:
                    Console.WriteLine("Nyaah, nyaah, nyaah!");
                    Console.WriteLine("Well, that certainly didn't help things at all!");
                    break;
                case 36:
                    Console.WriteLine("Tenser would be pround of you, you greedy bastard.  Don't you know that you");
                    Console.WriteLine("have an infinite carrying capacity in this game?!");
                    break;
                case 37:
                    Console.WriteLine("Good EEEvunning, mahster.");
                    Console.WriteLine("\"Good evening, Jeeves.  Uh, hack up this monster for me, would you?\"");
                    Console.WriteLine("Sorry, suh, I do not do Windows.");
                    break;
                case 38:
                    Console.WriteLine("MONSTER [with your voice]: Hi!  I'm Charly McCarthy!");
                    Console.WriteLine("MONSTER [aside]: How'd I do THAT?  I don't even LIKE that language!");
                    Console.WriteLine("In fact, it doesn't like that language SO much that it keeps on attacking you.");
                    break;
                case 39:
                    // 50 gold charged only when available.
                    if (gold < 50d)
                    {
                        Console.WriteLine("Sorry.  You needed at least fifty gold ningis");
                        Console.WriteLine("worth of diamond dust to cast this spell.");
                    }
                    else
                    {
                        gold -= 50d;
                        Console.WriteLine("Great!  Now this dungeon has your personal trade mark on it.");
                        Console.WriteLine("The monsters don't seem to care, though.");
                    }
                    break;
                case 40:
                    Console.WriteLine("Good!  Today you learn how to write.  Maybe tomorrow we'll teach you how to add");
                    Console.WriteLine("two and two together.");
                    break;
            }

            return true;
        }

        /// <summary>
        /// Case numbers are positions in the illusionist list PickSpells builds; returns false only
        /// when MonstTakeDmg does.
        /// </summary>
        private bool CastIllusionistSpell(int i)
        {
            // executes an Illusionist spell
            int j;
            int roll;
            int damage;

            switch (i)
            {
                case 1:
                    Console.WriteLine("Simply audibly glamorous, dahling.");
                    break;
                case 2:
                    Console.WriteLine("Okay, to fool all the " + monsters[(int)monster].name +
                        "s present, you cleverly decide to");
                    Console.WriteLine("disguise yourself as another " + monsters[(int)monster].name +
                        ".  The others look over at");
                    Console.WriteLine("you, sneer, and decide to kill you anyway.");
                    break;
                case 3:
                    Console.WriteLine("You create a pearly-hued ball of magic light-energy in your hand and hurl it at");

                    // Wording depends on whether one monster or several are present.
                    if (number == 1)
                        Console.Write("the " + monsters[(int)monster].name);
                    else
                        Console.Write("one of the " + monsters[(int)monster].name + "s");

                    Console.WriteLine(" with a +3 to hit!");
                    roll = rnd.Next(1, 21);
                    // Hits when the d20 reaches 17 minus the monster's AC minus ReactionAdj, e.g.
                    // 11 or more against an orc (AC 6) with no surprise adjustment.
                    if (roll < 20 - 3 - monsters[(int)monster].AC - ReactionAdj)
                    {
                        Console.WriteLine("Aw shucks, you missed.");
                    }
                    else
                    {
                        // 1 to 4 damage.
                        damage = rnd.Next(1, 5);
                        Console.WriteLine("And BLAMMO!  The " + monsters[(int)monster].name +
                            " takes " + damage + " points worth of damage!");
                        if (!MonstTakeDmg(damage, false, roll))
                            return false;
                    }
                    break;
                case 5:
                    Console.WriteLine("(general applause)  Now, if we only had some tap dancing music, this would be");
                    Console.WriteLine("a perfect show!");
                    break;
                case 6:
                    Console.WriteLine("Boy, it's dark in here!");
                    // Darkness makes the character unhittable except against the chromatic dragon.
                    if (monster == MonstType.Tiamat)
                    {
                        Console.WriteLine("But don't worry.  The chromatic dragon countered it with her own Light spell.");
                    }
                    else
                    {
                        Console.WriteLine("Guess the other beasties can't get to you, can they?");
                        Console.WriteLine("What was that I was saying about undead?  Oh, never mind.");
                        unhit = true;
                    }
                    break;
                case 7:
                    Console.WriteLine("WOW!  Are you going to take \"Wall of Fog\" next?");
                    Console.WriteLine("You detect one great big illusion.  It seems to be yourself.");
                    break;
                case 8:
                    Console.WriteLine("Nope, too bad.  No invisibility around here.  Sorry, pal.");
                    break;
                case 9:
                    Console.WriteLine("Wow, don't you look " + stats[(int)Abilities.Com] + " comeliness in that mirror!  Too bad there aren't");
                    Console.WriteLine("any monsters in this game with gaze weapons, though.");
                    break;
                case 11:
                    Console.WriteLine("Ah, isn't it a beautiful day (and a beautiful monster)?");
                    break;
                case 12:
                    Console.WriteLine("All right, you create the illusion of a giant pit of molten lava suddenly");
                    Console.Write("opening up in the floor beneath the " + monsters[(int)monster].name);
                    if (number > 1)
                        Console.Write("s");
                    Console.WriteLine(".");

                    // Checks in order: pants around the neck, then the dragon's disbelief; only
                    // when both pass does every monster take 47 damage (2 * 16 + 15).
                    if (pantsed)
                    {
                        Console.WriteLine("Boy, was that a dumb illusion!  The pair of pants can't fall into lava if it's");
                        Console.WriteLine("locked around your neck!");
                    }
                    else if (TiamatDisbelieve())
                        Console.WriteLine("She is still there. . . .");
                    else
                    {
                        Console.WriteLine("SpOOOOOOsh!");
                        // Loop count is fixed at the start, and each call removes the current last
                        // monster.
                        for (j = number; j > 0; --j)
                        {
                            if (!MonstTakeDmg(2 * 16 + 15, false, 20))
                                return false;
                        }
                    }
                    break;
                case 14:
                    Console.WriteLine("Hmmm . . . it says, \"HI GUYS, I'M AN ILLUSIONIST!  RRRRrr!\"");
                    Console.WriteLine("Musta been written by one of those troll illusionists.");
                    break;
                case 16:
                    Console.WriteLine("WOW!  Are you going to take \"Detect Illusion\" next?");
                    // Fog makes the character unhittable except against the chromatic dragon.
                    if (monster == MonstType.Tiamat)
                    {
                        Console.WriteLine("Woops.  I think the chromatic dragon just inhaled your fog.");
                    }
                    else
                    {
                        Console.WriteLine("Well, since the monsters can't see you, they can't very well hit you, can they?");
                        Console.WriteLine("What was that I said about undead?  Never mind.");
                        unhit = true;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Dispatches the spell ID by class and passes back the result, false meaning the character
        /// died. GetAttacked is set first so casting costs the turn unless the spell clears it
        /// again, as push does.
        /// </summary>
        private bool CastSpell(int i)
        {
            // executes a character's spell

            GetAttacked = true; // lose a regular attact round if click-happy....
            // Only clerics, druids, magic-users and illusionists have spell lists.
            switch (char_class)
            {
                case CharClass.Cleric:
                    return CastClericSpell(i);
                case CharClass.Druid:
                    return CastDruidSpell(i);
                case CharClass.MagicUser:
                    return CastMagicUserSpell(i);
                case CharClass.Illusionist:
                    return CastIllusionistSpell(i);
                // Other classes have no spells, so nothing happens and the character is reported
                // alive.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Runs one encounter against number copies of monster: rolls their hit points, resets
        /// per-fight states, applies an opening event (paladin protection, cleric turning, kobold
        /// javelins, the xeroc flash, or a surprise round), then loops on commands until no monster
        /// remains or the character advances or retreats. Returns false when the character dies and
        /// true otherwise, including after a successful turning.
        /// </summary>
        private bool combat()
        {
            // monsters have appeared!  let the battle begin!

            if (number == 1)
                Console.Write("A");
            else
                Console.Write(number);
            Console.WriteLine(" " + monsters[(int)monster].name + (number > 1 ? "s" : "") + "!");

            int i;

            for (i = 0; i < number; ++i)
            {
                // One value per monster; MonstHP has room for three, the most dungeon ever places.
                MonstHP[i] = HDtoHP(monsters[(int)monster].hitdice);
            }

            StatusLine();

            Program.Beep(200, 375);
            Program.Beep(224, 75);
            Program.Beep(238, 225);
            Program.Beep(200, 225);

            // Pants, belladona and blindness start clear for each fight.
            pantsed = false;
            beladona = false;
            flashed = 0;
            unhit = false;
            protection = 0;
            // Spell effects from an earlier fight do not carry over.
            bless = 0;

            // Records the move chosen: 1 to advance, -1 to retreat, 0 to stay.
            int j = 0;

            if (char_class == CharClass.Paladin)
            {
                if (monster == MonstType.Skeleton || monster == MonstType.Zombie || monster == MonstType.Tiamat)
                {
                    // Paladins start with protection 2 against undead and the chromatic dragon.
                    protection = 2;
                }
            }

            if (char_class == CharClass.Cleric)
            {
                if (monster == MonstType.Skeleton || monster == MonstType.Zombie)
                {
                    Console.WriteLine("Realizing that " + monsters[(int)monster].name + "s are undead, and that you are a cleric, and");
                    Console.WriteLine("having at least an ounce of wit, you try to turn the beast" + (number > 1 ? "s" : "") + ".");
                    Console.WriteLine("\"PONTORI!\"");
                    // Turning roll: d20, plus 3 against skeletons, succeeding on 10 or more.
                    i = rnd.Next(1, 21);
                    if (monster == MonstType.Skeleton)
                        i += 3;
                    if (i >= 10)
                    {
                        Console.Write("It worked!  ");
                        if (number == 1)
                        {
                            Console.WriteLine("It turned and fled for its unlife!");
                        }
                        else
                        {
                            Console.WriteLine("They turned and fled for their unlives!");
                        }
                        // Success ends the fight at once, with the monsters neither killed nor
                        // counted down.
                        return true;
                    }
                    else
                    {
                        Console.Write("No good.  ");
                        if (number == 1)
                        {
                            Console.Write("It just stuck its tongue");
                        }
                        else
                        {
                            Console.Write("They just stuck their tongues");
                        }
                        Console.WriteLine(" out at you.");
                    }
                }
            }

            if (monster == MonstType.Kobold)
            {
                if (number == 1)
                {
                    Console.WriteLine("The little brat hurls a javelin at you!");
                }
                else
                {
                    Console.WriteLine("" + number + " javelins come shooting toward you!");
                }
                for (i = 0; i < number; ++i)
                {
                    int roll = rnd.Next(1, 21);
                    // From the third javelin on, the roll is 1 lower when the shield index is
                    // below 2, which includes carrying none.
                    if (i > 1 && shield < 2)
                        roll--;
                    // A javelin hits on a 20 or on at least 21 minus AC, e.g. 16 or more against
                    // AC 5; each hit deals 1 to 6.
                    if (roll < 21 - AC && roll < 20)
                    {
                        Console.WriteLine("The javelin misses you.");
                    }
                    else
                    {
                        Console.WriteLine("The javelin hits!");
                        // A monk avoids the hit on a d20 of at least 26 minus Dexterity, e.g. 9 or
                        // more with Dexterity 17.
                        if (char_class == CharClass.Monk && rnd.Next(1, 21) >= 12 - stats[(int)Abilities.Dex] + 14)
                        {
                            Console.WriteLine("That is, it WOULD have hit had you not been a monk and");
                            if (rnd.Next(1, 3) == 1)
                            {
                                Console.Write("dodged it");
                            }
                            else
                            {
                                Console.Write("knocked it out of the way");
                            }
                            Console.WriteLine("!");
                        }
                        else if (!TakeDamage(rnd.Next(1, 7)))
                            return false;
                    }
                }
            }
            else if (monster == MonstType.Xeroc)
            {
                Console.WriteLine("The xeroc opens its gaping maw and emits a blinding flash of light!");
                // Resisting the flash: d20, plus Dexterity above 14, plus 2 for warriors, 4 for
                // the middle group or 7 for magic-users and illusionists.
                i = rnd.Next(1, 21);
                if (stats[(int)Abilities.Dex] > 14)
                    i += stats[(int)Abilities.Dex] - 14;
                switch (char_class)
                {
                    case CharClass.Fighter:
                    case CharClass.Cavalier:
                    case CharClass.Paladin:
                    case CharClass.Barbarian:
                    case CharClass.Ranger:
                        i += 2;
                        break;
                    case CharClass.Cleric:
                    case CharClass.Druid:
                    case CharClass.Thief:
                    case CharClass.Assassin:
                    case CharClass.Bard:
                    case CharClass.Monk:
                        i += 4;
                        break;
                    case CharClass.MagicUser:
                    case CharClass.Illusionist:
                        i += 7;
                        break;
                }
                // A total below 19 blinds; e.g. a fighter with Dexterity 14 needs a d20 of 17 or
                // more to stay sighted.
                if (i < 19)
                {
                    Console.WriteLine("You are temporarily blinded!");
                    // 3 to 6 rounds, counted down in MonstsAtk.
                    flashed = 2 + rnd.Next(1, 5);
                }
                else
                {
                    Console.WriteLine("Fortunately...you weren't blinded.");
                }
            }
            else if (char_class == CharClass.Paladin && (monster == MonstType.Skeleton || monster == MonstType.Zombie))
            {
                // Paladins are left untouched by undead for the whole fight, until they attack.
                Console.WriteLine("Hmmm...for some reason, the undead can't come near you....");
                unhit = true;
            }
            else if (monster != MonstType.Zombie)
            {
                // Surprise check for any monster the branches above did not handle, except
                // zombies: d6, plus Dexterity above 15, plus 1 for rangers; 2 or less gives the
                // monsters a free round before the first command.
                i = rnd.Next(1, 7);
                if (stats[(int)Abilities.Dex] > 15)
                    i += stats[(int)Abilities.Dex] - 15;
                if (char_class == CharClass.Ranger)
                    ++i;
                if (i <= 2)
                {
                    if (!MonstsAtk())
                        return false;
                }
            }

            // Command loop: each pass starts with GetAttacked false; actions that cost the turn
            // set it, and only then do the monsters strike and the exit conditions get checked.
            for (; ; )
            {
                // for actions which allow a monster to have an attack at the beginning
                // of combat
                GetAttacked = false;
                StatusLine();

                Console.Write("COMMAND (? for options): ");

                string line = Console.ReadLine();

                // Convert to uppercase
                char input = line.Length < 1 ? '\0' : line[0];

                // Lower-case letters are shifted to upper case by subtracting the space
                // character's code, 32; an empty line becomes '\0' and shows the help.
                if (input >= 'a' && input <= 'z')
                    input = (char)(input - ' ');

                switch (input)
                {
                    case '?':
                    case '\0':
                        Console.WriteLine("Combat options:");
                        Console.WriteLine("a -- Advance to the next room");
                        Console.WriteLine("c -- Cast a spell");
                        Console.WriteLine("h -- use the Hands-on Healing ability on yourself");
                        Console.WriteLine("i -- take Inventory of your weapons and power treasures");
                        Console.WriteLine("j -- attack with your bare hands (for " +
                            (1 + DamAdj) + "-" + (3 + DamAdj) + ")");

                        for (Weapon Cur = Weapon.d4; Cur <= Weapon.d10; ++Cur)
                        {
                            if (weapons[(int)Cur] > 0)
                            {
                                // The key follows from the Weapon value: 'k' plus 0 to 3 gives k,
                                // l, m, n; the +1 and vorpal lists do the same from 's' and 'w'.
                                Console.Write((char)((int)Cur + 'k'));
                                Console.WriteLine(" -- attack with a " + WeaponName[(int)char_class][(int)Cur] +
                                    " (for " + (1 + DmgBonus(Cur)) + "-" + (2 * ((int)Cur + 2) +
                                         DmgBonus(Cur)) + ")");
                            }
                        }

                        if (holyswords > 0)
                        {
                            Console.Write("o -- attack with your +5 hOly avenger (for ");
                            // Uses the d8 with plus 5 for paladins and 2 otherwise, the same
                            // values AtkMonst uses for WType 4.
                            i = char_class == CharClass.Paladin ? 5 : 2;
                            Console.WriteLine(1 + i + DmgBonus(Weapon.d8) + "-" +
                                 (8 + i + DmgBonus(Weapon.d8)) + ")");
                        }

                        Console.WriteLine("r -- Retreat back by one room");

                        for (Weapon Cur = Weapon.d4; Cur <= Weapon.d10; ++Cur)
                            if (plus1[(int)Cur] > 0)
                            {
                                Console.Write((char)((int)Cur + 's'));
                                Console.WriteLine(" -- attack with a +1 magic " + WeaponName[(int)char_class][(int)Cur] +
                                    " (for " + ((2 + DmgBonus(Cur)) + "-" + (1 + 2 * ((int)Cur + 2) +
                                         DmgBonus(Cur))) + ")");
                            }

                        for (Weapon Cur = Weapon.d4; Cur <= Weapon.d10; ++Cur)
                            if (vorpal[(int)Cur] > 0)
                            {
                                Console.Write((char)((int)Cur + 'w'));
                                Console.WriteLine(" -- attack with a vorpal " + WeaponName[(int)char_class][(int)Cur] +
                                    " (for " + ((4 + DmgBonus(Cur)) + "-" + (3 + 2 * ((int)Cur + 2) +
                                      DmgBonus(Cur))) + ") plus optional decapitation");
                            }
                        break;
                    case 'C':
                        if (char_class != CharClass.Cleric && char_class != CharClass.Druid &&
                            char_class != CharClass.MagicUser && char_class != CharClass.Illusionist)
                            Console.WriteLine("You're not a spell-user!");
                        else
                        {
                            Console.WriteLine("You may cast:");

                            bool anySpell = false;

                            // Only slots with a non-zero ID are listed, numbered by slot, so
                            // numbers can skip once a spell is used.
                            for (i = 0; i < 4; ++i)
                                if (spells[i].ID != 0)
                                {
                                    Console.WriteLine("[" + (i + 1) + "] " + spells[i].name);
                                    anySpell = true;
                                }

                            if (!anySpell)
                                Console.WriteLine("nothing");
                            else
                            {
                                Console.Write("Number of your choice (0 for none): ");
                                line = Console.ReadLine();
                                if (int.TryParse(line, out i))
                                {
                                    // 0, a number out of range or an empty slot does nothing and
                                    // costs no turn.
                                    if (i > 0 && i <= 4 && spells[i - 1].ID != 0)
                                    {
                                        // false means the spell killed the character, which ends
                                        // combat.
                                        if (!CastSpell(spells[i - 1].ID))
                                            return false;
                                        // The slot is cleared after casting, so each chosen spell
                                        // can be cast once per PickSpells.
                                        spells[i - 1].ID = 0;
                                    }
                                }
                            }
                        }
                        break;
                    case 'H':
                        // The turn is lost only if the healing happened.
                        GetAttacked = HandsOnHeal();
                        break;
                    case 'I':
                        ShowInven();
                        break;
                    case 'A':
                    case 'R':
                        if (pantsed)
                        {
                            // Pants around the neck block both advance and retreat, and no turn
                            // passes.
                            Console.WriteLine("You can't retreat from a pair of pants locked around your neck!");
                        }
                        else
                        {
                            // Moving costs the turn: the monsters get one more round before the
                            // move is applied below.
                            GetAttacked = true;
                            if (input == 'A')
                                j = 1;
                            else
                                j = -1;
                        }
                        break;
                    case 'J':
                        GetAttacked = true;
                        // WType 0 makes AtkMonst roll 1 to 3 plus DamAdj, so the weapon argument
                        // does not affect damage.
                        if (!AtkMonst(Weapon.d4, 0))
                            return false;
                        break;
                    case 'K':
                    case 'L':
                    case 'M':
                    case 'N':
                        {
                            // 'K' to 'N' minus 'K' gives Weapon values 0 to 3; a count of 0 is
                            // refused without costing the turn.
                            Weapon W = (Weapon)(input - 'K');
                            if (weapons[(int)W] == 0)
                                Console.WriteLine("You don't have the appropriate weapon.");
                            else
                            {
                                GetAttacked = true;
                                if (!AtkMonst(W, 1))
                                    return false;
                            }
                        }

                        break;
                    case 'O':
                        // The classes listed here cannot wield the avenger; it attacks as a d8
                        // with WType 4.
                        if (holyswords < 1)
                            Console.WriteLine("You don't have a holy avenger!");
                        else if (char_class == CharClass.Cleric || char_class == CharClass.MagicUser ||
                                 char_class == CharClass.Illusionist || char_class == CharClass.Monk)
                            Console.WriteLine("Your class can't use a longsword!");
                        else
                        {
                            GetAttacked = true;
                            if (!AtkMonst(Weapon.d8, 4))
                                return false;
                        }
                        break;
                    case 'S':
                    case 'T':
                    case 'U':
                    case 'V':
                        {
                            // 'S' to 'V' map to Weapon values 0 to 3 for +1 weapons.
                            Weapon w = (Weapon)(input - 'S');
                            if (plus1[(int)w] == 0)
                                Console.WriteLine("You don't have that magic weapon.");
                            else
                            {
                                GetAttacked = true;
                                if (!AtkMonst(w, 2))
                                    return false;
                            }
                        }

                        break;
                    case 'W':
                    case 'X':
                    case 'Y':
                    case 'Z':
                        {
                            // 'W' to 'Z' map to Weapon values 0 to 3; WType 3 also enables
                            // decapitation in MonstTakeDmg.
                            Weapon w = (Weapon)(input - 'W');
                            if (vorpal[(int)w] == 0)
                                Console.WriteLine("You don't have that vorpal weapon.");
                            else
                            {
                                GetAttacked = true;
                                if (!AtkMonst(w, 3))
                                    return false;
                            }
                        }

                        break;
                    default:
                        Program.Beep(440, 300);
                        Console.WriteLine("Bad command, " + name + " the extra-terrestrial!");
                        break;
                }

                // Commands that cost no turn, such as help, inventory or a refused action, skip
                // everything below and prompt again.
                if (GetAttacked)
                {
                    // Monsters attack only if any remain, so a kill that empties the room skips
                    // their round.
                    if (number > 0)
                        if (!MonstsAtk())
                            return false;
                    if (j != 0)
                    {
                        if (j == 1)
                            Console.WriteLine("Whew!  You've escaped this monstrosity and proceeded on to the next room.");
                        else
                            Console.WriteLine("Huff!  Puff!  Pant!  Pant!  Retreat successful....");

                        // The move is applied after the monsters' last round, and number 0 makes
                        // the check below end the loop.
                        room += j;
                        number = 0;
                    }
                    // The fight ends once no monster remains, whether killed, sent away by a
                    // spell, or left behind.
                    if (number <= 0)
                        break;
                }
            }

            // flashed can still be positive here if the fight ended before it counted down.
            if (flashed > 0)
                Console.WriteLine("You wait a bit, and your vision creeps back up to normal.");
            return true;
        }

        /// <summary>
        /// One round of monster attacks. unhit skips the round and pants around the neck replace it
        /// with 1 damage; otherwise each living monster attacks once, the chromatic dragon four
        /// extra times, and each hit rolls damage and may trigger the monster's special effect.
        /// Returns false as soon as the character dies.
        /// </summary>
        private bool MonstsAtk()
        {
            // monsters now have their chance to attack the character, one by one

            if (unhit)
                return true;
            if (pantsed)
            {
                Console.WriteLine("The pair of pants squeezes harder...");
                // Goes through TakeDamage, so in field plate or heavier the squeeze's 1 point is
                // absorbed.
                return TakeDamage(1);
            }

            if (flashed > 0)
            {
                // Blindness counts down once per normal round; rounds skipped by unhit or the
                // pants do not count.
                if (--flashed == 0)
                    Console.WriteLine("You feel your sight returning just in time to see...");
            }

            int thisManyAttacks = number;
            // Four extra attacks for the dragon, five in total when one is present.
            if (monster == MonstType.Tiamat)
                thisManyAttacks += 4;

            for (int i = 1; i <= thisManyAttacks; ++i)
            {
                Console.Write("The " + monsters[(int)monster].name + " attacks and ");

                int roll = rnd.Next(1, 21);

                // Hit-dice modifier to the d20: 1 to 3 hit dice -2, 4 -1, 5 none, 6 +1, 7 +3, 8
                // +12.
                switch (monsters[(int)monster].hitdice)
                {
                    default:
                        break;
                    case 1:
                    case 2:
                    case 3:
                        roll -= 2;
                        break;
                    case 4:
                        --roll;
                        break;
                    case 6:
                        roll += 1;
                        break;
                    case 7:
                        roll += 3;
                        break;
                    case 8:
                        roll += 12;
                        break;
                }

                // From the second attack on, a shield index below 2, or none, makes each attack 1
                // more likely to hit.
                if (i > 1 && shield < 2)
                    ++roll;

                // && binds tighter than ||: a total of exactly 20 always hits; otherwise it must
                // exceed 1 and reach 19 minus AC plus protection. An orc (5 hit dice) against AC 4
                // with no protection needs 15 or more, and the dragon's +12 makes most rolls hit.
                if (roll == 20 || roll > 1 && roll >= 19 - AC + protection)
                {
                    Console.WriteLine("hits!");
                    // A monster with damage 0 deals nothing but still applies its effect below.
                    if (monsters[(int)monster].damage > 0)
                        if (!TakeDamage(rnd.Next(1, monsters[(int)monster].damage + 1)))
                            return false;
                    switch (monster)
                    {
                        default:
                            break;
                        case MonstType.Pants:
                            Console.WriteLine("The pair of pants coils around your neck!  It has you in a scissor grip!");
                            pantsed = true;
                            break;
                        case MonstType.Rat:
                            // Paladins are immune; for others a hit has a 1 in 20 chance of a
                            // disease check, and a failed poison save adds one disease.
                            if (char_class != CharClass.Paladin)
                            {
                                if (rnd.Next(1, 21) == 1)
                                {
                                    if (!SaveVsPsn(monster))
                                    {
                                        Console.WriteLine("Oh no!  You've contracted a serious disease!");
                                        ++diseases;
                                    }
                                }
                            }
                            break;
                        case MonstType.Centipede:
                            Console.WriteLine("Its pincers inject a stinging fluid into your leg!");
                            Console.WriteLine("It cuts!  It burns!  It freezes!  The pain!  ... the ... p a  i    n     . . .");
                            // A failed save against the centipede kills outright.
                            if (!SaveVsPsn(monster))
                                return false;
                            Console.WriteLine("But you made your saving throw, and all is well.");
                            break;
                        case MonstType.Werebeaver:
                            // Lycanthropy only threatens below half maximum HP, with integer
                            // division so half of 15 is 7, and only until the belladona has been
                            // used this fight.
                            if (HP < maxHP / 2)
                            {
                                if (!beladona)
                                {
                                    if (!SaveVsPsn(monster))
                                    {
                                        Console.WriteLine("Oh no!  You have been inflicted with lycanthropy!");
                                        Console.WriteLine("Maddeningly, you apply your belladona to the wound before your consciousness");
                                        Console.WriteLine("ebbs away for good!");
                                        beladona = true;
                                        // After a failed save the belladona works 1 time in 4, and
                                        // even then a 1 in 100 roll is fatal; the other 3 times in
                                        // 4 the character is lost.
                                        if (rnd.Next(1, 5) == 1)
                                        {
                                            Console.WriteLine("Fortunately . . . it worked.");
                                            if (rnd.Next(1, 100 + 1) == 1)
                                            {
                                                Console.WriteLine("But the drug poisoned you!");
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            Console.WriteLine("NO GOOD!!  You've become a lycanthrope!");
                                            Console.WriteLine();
                                            Console.WriteLine("As your body begins to grow black-and-white fur and a huge tail, one final");
                                            Console.WriteLine("thought comes to your fleeting human mind:");
                                            Console.WriteLine("\"Gee, Wally, you're not such a bad guy after all!\"");
                                            return false;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                else
                    Console.WriteLine("misses.");
            }

            return true;
        }

        /// <summary>
        /// Hit points per monster by hit dice: 1 gives 1-2, 2 gives 1-4, 3 gives 1-6, 5 gives 1-8,
        /// 6 gives 2-9, 7 gives 2-16, 8 a fixed 48, and any other value 0.
        /// </summary>
        private int HDtoHP(int hd)
        {
            // converts hit dice into hit points
            int r;
            switch (hd)
            {
                case 1:
                    return rnd.Next(1, 3);
                case 2:
                    return rnd.Next(1, 5);
                case 3:
                    return rnd.Next(1, 7);
                case 4:
                    // A d8 minus 1 raised to at least 1, so 1 to 7 with 1 twice as likely as the
                    // rest.
                    r = rnd.Next(1, 9) - 1;
                    return r < 1 ? 1 : r;
                case 5:
                    return rnd.Next(1, 9);
                case 6:
                    return rnd.Next(1, 9) + 1;
                case 7:
                    return rnd.Next(1, 9) + rnd.Next(1, 9);
                case 8:
                    return 2 * 24;
            }
            return 0;
        }

        /// <summary>
        /// One attack by the character. WType picks the bonus: 0 bare hands, 1 ordinary, 2 +1, 3
        /// vorpal +3, 4 holy avenger (+2, or +5 for a paladin), each bonus lowering the to-hit
        /// target and adding to damage. Returns false only when the character dies.
        /// </summary>
        private bool AtkMonst(Weapon w, int WType)
        {
            // Attacks the monster, using weapon w

            if (unhit)
            {
                // Attacking ends the untouchable state but leaves protection 2 in its place.
                Console.WriteLine("Well, so much for your untouchability against the undead here!");
                unhit = false;
                protection = 2;
                Console.WriteLine("At least they'll still have a hard time hitting you.");
            }

            // Base target 19; the roll needed is this target minus the monster's AC.
            int toHitTarget = 19;
            int plus = 0;
            switch (WType)
            {
                case 0:
                    plus = 0;
                    break;
                case 1:
                    plus = 0;
                    break;
                case 2:
                    plus = 1;
                    --toHitTarget;
                    break;
                case 3:
                    plus = 3;
                    toHitTarget -= 3;
                    break;
                case 4:
                    if (char_class != CharClass.Paladin)
                    {
                        plus = 2;
                        toHitTarget -= 2;
                    }
                    else
                    {
                        plus = 5;
                        toHitTarget -= 5;
                    }
                    break;
            }

            // Magic-users, illusionists, thieves, assassins and bards need 1 more.
            if (char_class == CharClass.MagicUser || char_class == CharClass.Illusionist ||
                char_class == CharClass.Thief || char_class == CharClass.Assassin ||
                char_class == CharClass.Bard)
                ++toHitTarget;

            // Bless and the Strength bonus both lower the target.
            toHitTarget -= bless + ToHitAdj;

            // Blindness raises the target by 4.
            if (flashed > 0)
                toHitTarget += 4;

            int roll = rnd.Next(1, 21);

            // A natural 1 always misses and a natural 20 always hits; otherwise the roll must
            // reach target minus AC. A fighter with ToHitAdj 1 and a +1 weapon (target 17) against
            // an orc (AC 6) hits on 11 or more.
            if (roll != 20 && roll < toHitTarget - monsters[(int)monster].AC || roll == 1)
            {
                Console.WriteLine("You missed the son-of-a-" + monsters[(int)monster].name + ".");
                // While pantsed a miss can strike the character: a d20 above 20 minus AC deals 1
                // to 3, e.g. 17 or more against AC 4.
                if (pantsed && rnd.Next(1, 21) > 20 - AC)
                {
                    Console.WriteLine("...and you hit yourself instead!");
                    if (!TakeDamage(rnd.Next(1, 4)))
                        return false;
                }
            }
            else
            {
                Console.WriteLine("You hit the " + monsters[(int)monster].name + "!");

                int damage;

                if (WType == 0)
                {
                    // 1 to 3 plus DamAdj; the weapon argument plays no part.
                    damage = rnd.Next(1, 4) + DamAdj;
                }
                else
                {
                    // The Weapon value is cast to DieType, so the two enums must keep matching
                    // values for the four weapon dice; plus and DmgBonus are then added, so a +1
                    // long sword with DamAdj 1 deals 3 to 10.
                    damage = DieRoll((DieType)w) + plus + DmgBonus(w);
                }

                // Only WType 3 can decapitate; the roll is passed on for that check.
                if (!MonstTakeDmg(damage, WType == 3, roll))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Subtracts the damage from the last living monster, MonstHP[number - 1], then handles
        /// decapitation, death and treasure. Returns false only when a decapitating blow lands on
        /// the chromatic dragon, which kills the character. Callers must only call it while number
        /// is at least 1.
        /// </summary>
        private bool MonstTakeDmg(int amt, bool vorpal, int roll)
        {
            // monster takes damage
            MonstHP[number - 1] -= amt;

            // Decapitation needs a vorpal hit and a roll of 18 to 20.
            if (vorpal && roll > 17)
            {
                Console.WriteLine("Its head toppled off and rolled to the ground!");
                Console.WriteLine();
                // Any other monster dies outright whatever its hit points.
                if (monster != MonstType.Tiamat)
                {
                    MonstHP[number - 1] = 0;
                }
                else
                {
                    Console.WriteLine("The chromatic dragon got so pissed at you for lopping off one of her heads");
                    Console.WriteLine("that her other four heads breathe lightning, frost, fire, and acid at you");
                    Console.WriteLine("all at the same time.  Then her tail stings your remains with fatal poison.");
                    Console.WriteLine();
                    return false;
                }
            }

            // A dead monster is clamped to 0 and number drops, so the next damage goes to the slot
            // below.
            if (MonstHP[number - 1] <= 0)
            {
                MonstHP[number - 1] = 0;
                Console.WriteLine("The " + monsters[(int)monster].name + " is dead!!");
                --number;
                // Treasure is paid for every monster killed, not once per fight.
                if (monsters[(int)monster].treasure != TreasureType.Nothing)
                {
                    Console.WriteLine("In the pockets of the " + monsters[(int)monster].name + ", you found:");
                    // d is declared in the first section; a switch block is one scope, so later
                    // sections assign and reuse it, and that section must stay above them for the
                    // code to compile.
                    switch (monsters[(int)monster].treasure)
                    {
                        case TreasureType.horde:
                            // Coins of 10005 to 60000 gold.
                            int d = 10000 + 5 * rnd.Next(1, 10001);
                            Console.WriteLine("" + d + " gold pieces in various coins,");
                            gold += d;
                            // Gems worth 10 to 10000 gold.
                            d = rnd.Next(1, 1001) * 10;
                            Console.WriteLine("" + d + " gold pieces worth of gems, and");
                            gold += d;
                            Console.WriteLine("1 illuminated scrap of vellum which reads:");
                            Console.WriteLine("\"Congratulations!  You have just slain the evil five-headed chromatic dragon!");
                            Console.WriteLine("Present this coupon at any participating White Castle fast-food hamburger place");
                            Console.WriteLine("for a free order of fries.");
                            break;
                        case TreasureType.Cu:
                            d = rnd.Next(1, 9) + rnd.Next(1, 9) + rnd.Next(1, 9);
                            Console.WriteLine("" + d + " copper pieces.");
                            // Copper at 1/200 gold each: 3d8 coins, e.g. 12 copper adds 0.06.
                            gold += (double)d / 200;
                            break;
                        case TreasureType.Ag:
                            d = rnd.Next(1, 7) + rnd.Next(1, 7) + rnd.Next(1, 7);
                            Console.WriteLine("" + d + " silver pieces.");
                            // 3d6 silver at 1/20 gold each.
                            gold += (double)d / 20;
                            break;
                        case TreasureType.AgAu:
                            d = rnd.Next(1, 7) + rnd.Next(1, 7);
                            Console.WriteLine("" + d + " electrum pieces.");
                            // 2d6 electrum at half a gold each.
                            gold += (double)d / 2;
                            break;
                        case TreasureType.Au:
                            d = rnd.Next(1, 5) + rnd.Next(1, 5);
                            Console.WriteLine("" + d + " gold pieces.");
                            gold += d;
                            break;
                        case TreasureType.Pt:
                            d = rnd.Next(1, 7);
                            Console.WriteLine("" + d + " platinum pieces.");
                            // A d6 of platinum at 5 gold each.
                            gold += d * 5;
                            break;
                    }
                }

                // With none left the encounter type goes back to Null, which dungeon and the chest
                // check read.
                if (number == 0)
                {
                    monster = MonstType.Null;
                    Console.WriteLine("All clear.");
                }
            }

            return true;
        }

        /// <summary>
        /// Only asked in dungeon after the magic-user's first spell slot has been confirmed to hold
        /// feather fall.
        /// </summary>
        private bool AskFeather()
        {
            // Asks the user if he/she wants to use a feather fall spell, before
            // the character falls into a pit

            Console.Write("Would you like to cast that feather fall spell now");
            return Program.YesNo();
        }

        /// <summary>
        /// Rolls d100 once and pays out by bracket: under 10 lint, under 20 dust, under 30 a gem,
        /// under 40 electrum, under 50 gold, exactly 50 one gold, under 60 a weapon, under 70
        /// armor, under 80 a +1 weapon, under 85 bracers, under 90 a girdle, under 94 a potion,
        /// under 98 a holy avenger, and 98 to 100 a vorpal weapon. Most items the class cannot use
        /// become gold.
        /// </summary>
        private void GetTreasure()
        {
            // determines what's in treasure chests, closets, and secret rooms

            int roll = rnd.Next(1, 100 + 1);

            if (roll < 10)
            {
                Console.WriteLine("A ball of lint!");
                return;
            }
            else if (roll < 20)
            {
                // Prints 0.0 to 2.9; nothing is added.
                Console.WriteLine("" + rnd.Next(0, 3) + "." + rnd.Next(0, 10) +
                    " grams of genuine dungeon dust!");
                return;
            }
            else if (roll < 30)
            {
                // Two rolls of 1 to 22 multiplied, times 10: 10 to 4840.
                roll = rnd.Next(1, 23) * rnd.Next(1, 23) * 10;
                Console.WriteLine("A gem worth " + roll + " gold pieces.");
                gold += roll;
                return;
            }
            else if (roll < 40)
            {
                roll = rnd.Next(1, 101);
                Console.WriteLine("" + roll + " electrum pieces.");
                // 1 to 100 electrum at half a gold each.
                gold += (double)roll / 2;
                return;
            }
            else if (roll < 50)
            {
                roll = rnd.Next(1, 101);
                Console.WriteLine("" + roll + " gold pieces.");
                gold += roll;
                return;
            }
            else if (roll == 50)
            {
                Console.WriteLine("" + rnd.Next(1, 7) + " million copper pieces, only 200 of which you can carry.");
                // Adds 1 gold.
                ++gold;
                return;
            }
            else if (roll < 60)
            {
                // Random Weapon value 0 to 3; an empty name in the class row means the class
                // cannot use it.
                Weapon weapon = (Weapon)rnd.Next(0, 4);

                Console.Write("A ");

                if (string.IsNullOrEmpty(WeaponName[(int)char_class][(int)weapon])) // bastard sword!
                {
                    Console.WriteLine("bastard sword.");
                    Console.WriteLine();
                    Console.WriteLine("Too bad you can't use it!");
                    // Unusable weapons pay their WeaponCost.
                    gold += WeaponCost[(int)weapon];
                }
                else
                {
                    Console.WriteLine("" + WeaponName[(int)char_class][(int)weapon] + ".");

                    // Usable ones join the ordinary weapon count.
                    ++weapons[(int)weapon];
                }

                return;
            }
            else if (roll < 70)
            {
                // Armor row 2 to 13, every real suit.
                roll = rnd.Next(1, 13) + 1;
                Console.WriteLine(armors[roll].name + " armor.");
                // Unwearable for magic-users, illusionists and monks, and beyond leather (row 2)
                // for thieves, assassins and druids; sold at list price.
                if (char_class == CharClass.MagicUser || char_class == CharClass.Illusionist || char_class == CharClass.Monk ||
                    ((char_class == CharClass.Thief || char_class == CharClass.Assassin || char_class == CharClass.Druid) && roll > 2))
                {
                    Console.WriteLine("Too bad you can't use it!");
                    Console.WriteLine("Oh well, it'll be good assets");
                    gold += armors[roll].price;
                }
                else if (armor >= roll || 10 - brace > roll)
                {
                    // Kept as money when the current suit is at least as good, or the bracers are:
                    // bracers of AC b count as row 10 - b, so AC 4 bracers keep rows 2 to 5 as
                    // money and take row 6 or better.
                    Console.WriteLine("You've already got good or better armor, so just keep this for the moola.");
                    gold += armors[roll].price;
                }
                else
                {
                    Console.WriteLine("Hot damn!");
                    if (armor > 0)
                    {
                        // The old suit is sold at list price; with no suit the bracers are sold at
                        // 3000 per point below 10, which is 0 when none are worn.
                        gold += armors[armor].price;
                    }
                    else
                    {
                        gold += 3000 * (10 - brace);
                    }
                    armor = roll;
                    // The new suit replaces bracers, so brace goes back to 10.
                    brace = 10;
                    // Armor class is refreshed at once because armor changed.
                    ArmorClass();
                }
                return;
            }
            else if (roll < 80)
            {
                Weapon weapon = (Weapon)rnd.Next(0, 4);

                Console.Write("A +1 magic ");

                // Unusable +1 weapons become a flat 2000 gold.
                if (string.IsNullOrEmpty(WeaponName[(int)char_class][(int)weapon])) // glaive-guisarme!
                {
                    Console.WriteLine("glaive-guisarme!");
                    Console.WriteLine("Too bad you can't use it!");
                    Console.WriteLine("So I'll just convert it to gold right now.");
                    gold += 2000;
                }
                else
                {
                    Console.WriteLine("" + WeaponName[(int)char_class][(int)weapon] + "!");
                    ++plus1[(int)weapon];
                }

                return;
            }
            else if (roll < 85)
            {
                // Bracers of AC 2 to 8.
                roll = rnd.Next(1, 8) + 1;
                Console.WriteLine("AC " + roll + " Wonder Woman Bracelets of Defense!");

                // Kept as money when the worn suit is better (row above 10 minus the bracer AC) or
                // current bracers are at least as good; e.g. AC 4 bracers are turned down by plate
                // mail, since row 7 is above 6. Money paid is 3000 per point below 10.
                if (armor > 10 - roll || brace <= roll)
                {
                    Console.WriteLine("Your armor's at least as good.  Just keep these for the bread.");
                    gold += 3000 * (10 - roll);
                }
                else
                {
                    Console.WriteLine("All right!");
                    // Taking them sells the old bracers (0 if none) and any suit.
                    gold += 3000 * (10 - brace);
                    if (armor > 0)
                        gold += armors[armor].price;
                    // Bracers replace armor, so armor goes to 0 before AC is recomputed.
                    armor = 0;
                    brace = roll;
                    ArmorClass();
                }
                return;
            }
            else if (roll < 90)
            {
                // Counted even for classes that cannot use it, so resell can still buy it.
                ++girdles;
                Console.WriteLine("A girdle of ogre strength!");
                if (char_class == CharClass.MagicUser || char_class == CharClass.Illusionist)
                {
                    Console.WriteLine("Too bad you can't use it!");
                    return;
                }
                // Sets Strength to 18 with a percentile of 100 and refigures to +3 to hit and +6
                // damage; OldStr and OldExcStr keep the prior values for resell.
                stats[(int)Abilities.Str] = 18;
                ExcStr = 100;
                FigureStuff(Abilities.Str, stats[(int)Abilities.Str]);
                return;
            }
            else if (roll < 94)
            {
                Console.WriteLine("A plaid potion.");
                bool change = false;
                // Starts at Com and decrements before testing, so Comeliness itself is never
                // raised; the first ability under 18, scanning down from the one before Com to
                // value 0, goes up by 1.
                Abilities S1 = Abilities.Com;

                while (!change && S1 > 0)
                {
                    S1--;
                    if (stats[(int)S1] < 18)
                    {
                        ++stats[(int)S1];
                        change = true;
                    }
                }

                if (change)
                {
                    Console.WriteLine("You quaff it and feel a sudden surge of " + StatName[(int)S1] + ".");
                    if (S1 == Abilities.Con)
                    {
                        // Hit points rise by the change in ConBonus, e.g. a thief going from 14 to
                        // 15 gains 1 HP and 1 maximum.
                        int j = ConBonus(stats[(int)S1]) - ConBonus(stats[(int)S1] - 1);
                        // Monks and rangers get the gain doubled.
                        if (char_class == CharClass.Monk || char_class == CharClass.Ranger)
                            j *= 2;
                        HP += j;
                        maxHP += j;
                    }
                }
                else if (ExcStr < 100)
                {
                    // With all scanned abilities at 18, exceptional strength rises by 10 up to
                    // 100, with no class check.
                    ExcStr += 10;
                    if (ExcStr > 100)
                        ExcStr = 100;
                    Console.WriteLine("You drink it and feel a sudden surge of exceptional strength.");
                    FigureStuff(Abilities.Str, stats[(int)Abilities.Str]);
                    return;
                }
                else
                {
                    // Your stats are maxed out, so you store this
                    Console.WriteLine("Realizing that your stats are already at maximum, you store this for the 500 gp it'll be worth.");
                    // With nothing left to raise the potion is worth 500 gold.
                    gold += 500;
                }
                return;
            }
            else if (roll < 98)
            {
                Console.WriteLine("A +5 Holy Avenger longsword!");
                // The message is only a warning; the sword is counted for every class.
                if (char_class == CharClass.Cleric || char_class == CharClass.Druid ||
                    char_class == CharClass.MagicUser || char_class == CharClass.Illusionist || char_class == CharClass.Monk)
                    Console.WriteLine("Too bad you can't use it!");

                // Counted even when unusable, so resell can buy it.
                ++holyswords;
                return;
            }
            else // roll <= 100
            {
                // Weapon value 0 to 3; unusable vorpal weapons pay 50000 gold instead.
                Weapon weapon = (Weapon)(rnd.Next(1, 5) - 1);

                Console.Write("A +3 vorpal ");

                if (string.IsNullOrEmpty(WeaponName[(int)char_class][(int)weapon])) // ballista!
                {
                    Console.WriteLine("ballista!");
                    Console.WriteLine("Too bad you can't use it!");
                    Console.WriteLine("Oh well, it'll be worth 50 000 gp to you....");
                    gold += 50000;
                }
                else
                {
                    Console.WriteLine("" + WeaponName[(int)char_class][(int)weapon] + "!");

                    ++vorpal[(int)weapon];
                }

                return;
            }
        }

        /// <summary>
        /// Prints "no" for zero gold, otherwise the amount with up to 15 significant digits.
        /// </summary>
        public void WriteGold()
        {
            if (gold == 0d)
            {
                Console.Write("no");
            }
            else
            {
                // G15 hides the binary rounding noise fractional gold picks up, e.g. 0.1 + 0.2
                // prints 0.3.
                Console.Write(gold.ToString("G15"));
            }
        }

        /// <summary>
        /// Stores the armor class in AC for later printing and attack rolls; callers must rerun it
        /// after armor, bracers, shield or AC_adj change.
        /// </summary>
        public void ArmorClass()
        {
            // Bracers replace the armor's 10 minus row.
            if (brace == 10)
                AC = 10 - armor;
            else
                AC = brace;

            // e.g. plate mail (row 7) with AC_adj -2 gives 1 before the shield.
            AC += AC_adj;

            // A large shield then takes 1 more, giving 0 in that example.
            if (shield != NoShield)
                AC -= shields[shield].AC_bonus;
        }

        /// <summary>
        /// Damage bonus added to every weapon attack and shown in every weapon range.
        /// </summary>
        public int DmgBonus(Weapon w)
        {
            int bonus = DamAdj;
            // Paladins and cavaliers get 1 more with the d10 weapon; monks get 1 more with every
            // weapon.
            if ((char_class == CharClass.Paladin || char_class == CharClass.Cavalier) && w == Weapon.d10)
                ++bonus;
            if (char_class == CharClass.Monk)
                ++bonus;
            return bonus;
        }

        /// <summary>
        /// Main adventure loop. Each pass generates or revisits a room, fights whatever is there
        /// through combat, then takes room commands until the room number changes. Advancing goes
        /// deeper without limit; retreating from room 1 reaches 0 and returns true, and any death
        /// returns false.
        /// </summary>
        public bool dungeon(string ClassName, string[] WeaponName)
        {
            // The LABYRINTH!!! This gets rather long, but I've tried to keep it
            // organized.  The room we're in is called "room" (damn, I am _so_
            // imaginative!)  The monster we're facing is "monster", the hit points
            // for the monsters we're facing are in "MonstHP", and the number of monsters
            // we're facing is "number".

            Console.WriteLine("   The nocturnal lights of the local town are a thing behind you now.  The");
            Console.WriteLine("forbidding, long-abandoned cavern gapes open before you, a mouth ready to");
            Console.WriteLine("swallow you whole.  Undaunted thanks to your long adolescence of rigorous");
            Console.WriteLine("training, you light a torch and march down the ragged stone steps.");

            // Declare the main variables used in the entire function

            int r;

            // Every run starts at room 1; full hit points and an unused hands-on healing are set
            // alongside.
            room = 1;

            // Player room state variables
            int carcass = 0;
            HOH = false; // hands-on healing is OK

            // Generate room states

            HP = maxHP;
            // Reaching 0 by retreat is the only way out besides death.
            while (room > 0)
            {
                // Room loop
                int state = 0;

                Console.WriteLine();
                Console.Write("   You enter room number " + room + ".");
                if (room == 1)
                {
                    Console.WriteLine("  A sign on one wall reads:");
                    Console.WriteLine();
                    Console.Write("\"Hello, " + name + ", welcome to the dungeons of dragons!\"");
                }
                Console.WriteLine();

                // Prepare and print state
                monster = MonstType.Null;
                number = 0;

                // carcass holds the deepest room generated so far; rooms below it are revisits
                // with only a 1 in 3 chance of a wandering monster and no chest, closet or secret
                // door, since state stays 0.
                if (room < carcass)
                {
                    if (rnd.Next(1, 4) == 1)
                    {
                        monster = MonstType.Wandering;
                        number = 1;
                    }
                }
                else
                {
                    // Entering a new deepest room records it before its contents are rolled.
                    carcass = room;
                    // 1 to 5 with 4 and 5 folded into 0: chest (1), closet (2) and possible secret
                    // door (3) each 1 in 5, and an empty room 2 in 5.
                    state = rnd.Next(1, 6);
                    if (state >= 4)
                        state = 0;

                    const int PITLIKLIHOOD = 21; // likelihood out of 20

                    // Next(1, 21) yields 1 to 20, so a pit opens 1 time in 20.
                    if (rnd.Next(1, PITLIKLIHOOD) == 1)
                    {
                        Console.WriteLine("OH NO, A PIT!");
                        r = 1400;
                        for (; r >= 1100; r -= 10)
                            Program.Beep(r, 3);
                        Console.WriteLine("AAAAAAAAAAAH!");
                        r = 1090;
                        for (; r >= 500; r -= 10)
                            Program.Beep(r, 3);

                        // The fall drops the character one room deeper; that room is then shown
                        // with the state rolled above and no monster.
                        ++room;

                        // Only a magic-user whose first spell slot holds spell 11, feather fall in
                        // that list, can avoid the damage, using up the slot.
                        if (char_class == CharClass.MagicUser && spells[0].ID == 11 && AskFeather())
                        {
                            // if user uses feather fall, we avoid taking damage
                            spells[0].name = "";
                            spells[0].ID = 0;
                            Console.WriteLine("Plink.");
                        }
                        else
                        {
                            Console.WriteLine("WHAM!!");

                            const int roomFallDamage = 6;
                            // 1 to 6 before armor.
                            r = rnd.Next(1, roomFallDamage + 1);

                            // Minus 1 in field plate (row 8) or 2 in heavier armor; TakeDamage
                            // then applies its own armor reduction on top.
                            if (armor == 8)
                                --r;
                            else if (armor > 8)
                                r -= 2;

                            // Floored at 0 so the armor reduction never heals.
                            if (r < 0)
                                r = 0;

                            if (!TakeDamage(r))
                                return false;
                        }

                        const int pitCDTimer = 1500;
                        // Pauses 1.5 seconds after the fall.
                        System.Threading.Thread.Sleep(pitCDTimer);
                    }
                    else
                    {
                        // rnd.Next(1, 4) gives 1 to 3, so a roll of 2 or 3 places monsters.
                        if (rnd.Next(1, 4) > 1)
                        {
                            // 75% chance of there being a monster in the room

                            do
                            {
                                const int monstLast = (int)MonstType.Tiamat; // the monster list should be kept as DECLARED!!
                                // Values from 2 up to Tiamat's value; this relies on MonstType's
                                // declared order, as the note above says.
                                monster = (MonstType)(rnd.Next(1, monstLast) + 1);
                                const int theRoll = 8 * 8 + 1;
                                // Rejection: the pick is redrawn while a 1 to 64 roll is below hit
                                // dice squared, so a 5 hit-dice monster is kept 40 times in 64 and
                                // the 8 hit-dice dragon only 1 in 64.
                                r = rnd.Next(1, theRoll);
                            } while (r < monsters[(int)monster].hitdice * monsters[(int)monster].hitdice);
                            number = 1;

                            // Monsters under 7 hit dice, other than the pants, have a 1 in 2
                            // chance of a second, and under 5 hit dice another 1 in 2 of a third;
                            // at most 3, the size of MonstHP.
                            if (monsters[(int)monster].hitdice < 7 && rnd.Next(1, 3) == 2 && monster != MonstType.Pants)
                                ++number;

                            if (monsters[(int)monster].hitdice < 5 && rnd.Next(1, 3) == 2)
                                ++number;
                        }
                    }
                }

                // Room state has been generated, now we display it and see what the user wants to do
                int thisRoom = room; // a fight may advance or retreat out of it
                // A xeroc stays hidden: the room looks empty, with a chest, until the chest is
                // opened.
                if (monster == MonstType.Null || monster == MonstType.Xeroc)
                    Console.WriteLine("Hmmm ... nobody else in the room.");
                else
                {
                    Console.Write("Oh no!  ");
                    if (!combat())
                        return false;
                    // If combat moved the character, the rest of this room is skipped and the next
                    // pass builds the new room.
                    if (room != thisRoom)
                        continue;
                }

                // A xeroc room always shows a chest, whatever the state.
                if (state == 1 || monster == MonstType.Xeroc)
                    Console.WriteLine("There is a treasure chest in one corner of the room.");
                else if (state == 2)
                    Console.WriteLine("There is a closet on one wall of the room.");
                else
                    Console.WriteLine("The room is empty, with bare dusty grey stone walls.");

                char command;

                do
                {
                    StatusLine();
                    Console.Write("Command (? for options): ");
                    string line = Console.ReadLine();
                    // '\0' stands for an empty line and shows the help.
                    command = '\0';

                    if (line.Length > 0)
                    {
                        command = line[0];

                        // Same upper-casing as in combat.
                        if (command >= 'a' && command <= 'z')
                            command = (char)(command - ' ');
                    }

                    switch (command)
                    {
                        case '\0':
                        case '?':
                            Console.WriteLine("Non-combat options:");
                            Console.WriteLine("a -- Advance to the next room");
                            Console.WriteLine("c -- open Chest");
                            Console.WriteLine("g -- see how much Gold you;ve got");
                            Console.WriteLine("h -- use the Hands-on Healing ability on yourself");
                            Console.WriteLine("i -- take Inventory of your weapons and power treasures");
                            Console.WriteLine("o -- Open a closet door");
                            Console.WriteLine("r -- Retreat back outward by one room");
                            Console.WriteLine("s -- Search for secret doors");
                            break;
                        case 'A':
                            Console.WriteLine("...and proceed on to the next room.");
                            // Changing room ends the command loop below.
                            ++room;
                            break;
                        case 'C':
                            // The chest exists only in a state 1 room or as a hidden xeroc.
                            if (state != 1 && monster != MonstType.Xeroc)
                            {
                                Console.WriteLine("What treasure chest, " + name + " the dorkmid?!");
                            }
                            else if (monster == MonstType.Xeroc)
                            {
                                Console.WriteLine("Well, it LOOKED like a treasure chest, but as you opened it, A STARTLING");
                                Console.WriteLine("METAMORPHOSIS OCCURED and it turned into a killer photocopying machine!");
                                // Opening the chest starts a fight against one xeroc.
                                number = 1;
                                if (!combat())
                                    return false;
                            }
                            else
                            {
                                // The chest can be opened once; state 0 removes it.
                                state = 0;
                                // 1 time in 2 an extra message comes before the treasure.
                                if (rnd.Next(1, 3) == 1)
                                {
                                    Console.WriteLine("The chest was a treasure coffer.");
                                    Console.WriteLine("Coff!  Coff!  (There's a coffin' in the room.)");
                                }
                                Console.WriteLine("In the treasure chest, you find:");
                                GetTreasure();
                            }
                            break;
                        case 'G':
                            Console.Write("You've accumulated ");
                            WriteGold();
                            Console.WriteLine(" gold pieces in real coins, undrunk plaid");
                            Console.WriteLine("potions, weak magic weapons, gems, and armor that's useless to you.");
                            break;
                        case 'H':
                            HandsOnHeal();
                            break;
                        case 'I':
                            ShowInven();
                            break;

                        case 'O':

                            // Closets exist only in state 2 rooms.
                            if (state != 2)
                                Console.WriteLine("There is no closet door here that you can open....");
                            else
                            {
                                // The closet is used up whether or not it opens.
                                state = 0;
                                bool succeed = true;

                                // Locked 1 time in 4; then exceptional strength above 90 and, for
                                // thieves and monks, lock picking each get one try.
                                if (rnd.Next(1, 4) == 1)
                                {
                                    Console.WriteLine("Oh no!  It's locked!");
                                    succeed = false;

                                    if (ExcStr > 90)
                                    {
                                        Console.WriteLine("You try to smash the door in with your exceptional strength.");
                                        Console.Write("And you did");
                                        r = rnd.Next(1, 7);

                                        // Smashing succeeds on a d6 of 1, or 1 to 2 with a
                                        // percentile of 100.
                                        if (r == 1 || ExcStr == 100 && r == 2)
                                        {
                                            Console.WriteLine(" it!");
                                            succeed = true;
                                        }
                                        else
                                        {
                                            Console.WriteLine("n't make it.");
                                        }
                                    }
                                    if (char_class == CharClass.Thief || char_class == CharClass.Monk)
                                    {
                                        Console.WriteLine("You try to pick the lock open.");
                                        r = rnd.Next(1, 21);

                                        // Dexterity above 15 lowers the d20, and below 6 succeeds,
                                        // so Dexterity 17 opens it on 7 or less, 35 percent.
                                        if (stats[(int)Abilities.Dex] > 15)
                                            r -= stats[(int)Abilities.Dex] - 15;

                                        if (r < 6)
                                        {
                                            Console.WriteLine("You skillful devil you, you did it!");
                                            succeed = true;
                                        }
                                        else
                                            Console.WriteLine("... but in vain");
                                    }
                                }
                                if (succeed)
                                {
                                    Console.WriteLine("The door creeeeeks open, and inside you find:");
                                    // An opened closet holds a skeleton 1 time in 5, treasure
                                    // otherwise.
                                    if (rnd.Next(1, 6) == 1)
                                    {
                                        monster = MonstType.Skeleton;
                                        number = 1;
                                        if (!combat())
                                            return false;
                                    }
                                    else
                                        GetTreasure();
                                }
                            }
                            break;
                        case 'R':
                            Console.WriteLine("Saying goodbye to the dungeon (or at least attempting to)....");
                            // Retreating from room 1 makes room 0 and ends the run.
                            --room;
                            break;
                        case 'S':
                            // A secret door is found only in a state 3 room on a d6 of 1 or 2;
                            // every failed search risks a wandering monster 1 time in 3, even in
                            // rooms already searched.
                            if (state != 3 || rnd.Next(1, 7) > 2)
                            {
                                Console.WriteLine("You didn't find any secret door.");
                                if (rnd.Next(1, 4) == 1)
                                {
                                    Console.Write("Oh no!  ");
                                    monster = MonstType.Wandering;
                                    number = 1;
                                    if (!combat())
                                        return false;
                                }
                            }
                            else
                            {
                                Console.WriteLine("A secret door!");
                                Program.Beep(233 - 1, 150);
                                Program.Beep(312 - 1, 150);
                                Program.Beep(393 - 1, 150);
                                Program.Beep(468 - 1, 300);
                                Program.Beep(393 - 1, 150);
                                Program.Beep(468 - 1, 450);
                                // The secret room yields treasure once.
                                state = 0;
                                Console.WriteLine("Behind which is a secret room, containing:");
                                GetTreasure();
                            }
                            break;
                        default:
                            Program.Beep(440, 300);
                            Console.WriteLine("Bad command, " + name + " the meathead!");
                            break;
                    }
                } while (room == thisRoom); // advancing, retreating or a fight's escape moves on
            }
            // Only reached when room falls to 0.
            return true;
        }

        /// <summary>
        /// Turns girdles, bracers and holy avengers into gold at fixed prices, restores the
        /// pre-girdle Strength once no girdle is left, and offers to save.
        /// </summary>
        public void resell()
        {
            // sells useless monster treasure for cash is called at the end
            // the dungeon, if the character successfully completes it

            Console.WriteLine("Congratulations!  You have made it to the light of day!");
            Console.WriteLine("You get the chance to sell all your loot at a non profit and are readmitted to");
            Console.WriteLine("the " + classes[(int)char_class].name + "'s guild.");

            Console.WriteLine();
            Console.Write("Your assets have now risen to ");
            WriteGold();
            Console.WriteLine(" gold dubloons.");

            int how_many;
            string line;

            // Skipped when no girdle is owned.
            if (girdles != 0)
            {
                // Sells her girdles of ogre strength if she has them
                Console.WriteLine("How many of your " + girdles +
                    " girdles of ogre strength do you want to sell");
                Console.Write("    for 15 000 gp each? ");

                // Repeats until a whole number from 0 to girdles is typed; the condition parses
                // again, so how_many holds the accepted value after the loop.
                do
                {
                    line = Console.ReadLine();
                    if (!int.TryParse(line, out how_many))
                        Console.WriteLine("That's not right!  That's not even wrong!  Try again:");
                    else if (how_many < 0)
                        Console.WriteLine("It is physically impossible to sell a negative number" + " of anything.  Try again:");
                    else if (how_many > girdles)
                        Console.WriteLine("You don't have that many!  How many, really? ");
                } while (!int.TryParse(line, out how_many) || how_many < 0 || how_many > girdles);

                // 15000 gold each; 0 is accepted and sells none.
                gold += 15000 * how_many;
                girdles -= how_many;
                // Strength returns to the values saved by FigureClassStuff only when every girdle
                // is gone.
                if (girdles == 0)
                {
                    stats[(int)Abilities.Str] = OldStr;
                    ExcStr = OldExcStr;
                }
            }

            // Sells her Wonder Woman bracelets if she has them

            if (brace < 10)
            {
                Console.Write("Do you want to sell your AC=" + brace + " bracers of defense for ");
                // Price shown in thousands, e.g. AC 4 bracers show 18 000 g.p., matching 3000 *
                // (10 - brace).
                Console.Write("" + 3 * (10 - brace) + " 000 g.p.");
                if (Program.YesNo())
                {
                    gold += 3000 * (10 - brace);
                    // Selling removes the bracers, so brace is 10 again.
                    brace = 10;
                }
            }

            // Sells her holy avenger longswords if she has them

            if (holyswords > 0)
            {
                Console.Write("How many of your " + holyswords +
                    " holy avengers do you want to sell for 20 000 gp each? ");

                // Same validation loop as for girdles, bounded by holyswords.
                do
                {
                    line = Console.ReadLine();
                    if (!int.TryParse(line, out how_many))
                        Console.WriteLine("That's not right!  That's not even wrong!  Try again:");
                    else if (how_many < 0)
                        Console.WriteLine("It is physically impossible to sell a negative number" + " of anything.  Try again:");
                    else if (how_many > holyswords)
                        Console.WriteLine("You only have " + holyswords + " of them!  Really, how many? ");
                } while (!int.TryParse(line, out how_many) || how_many < 0 || how_many > holyswords);

                // 20000 gold each.
                gold += 20000 * how_many;
                holyswords -= how_many;
            }

            Console.WriteLine();
            Console.Write("Want to save this character (it's a good idea!)");
            // The save comes after the sales, so the file holds the sold-off state.
            if (Program.YesNo())
                SaveFile();
        }

        /// <summary>
        /// Four slots filled by PickSpells and emptied one by one as they are cast.
        /// </summary>
        public SpellType[] spells = new SpellType[4];

        /// <summary>
        /// Rows 0 and 1 are blank so a row number maps to base AC 10 - row: leather (2) is 8 and
        /// full plate +4 (13) is -3. BuyArmor offers rows 2 to 13 and GetTreasure picks from the
        /// same range.
        /// </summary>
        public ArmorType[] armors = {new ArmorType("",0), new ArmorType("",0),
					    new ArmorType("leather",5),
					    new ArmorType("studded leather",15),
					    new ArmorType("scale",45),
					    new ArmorType("chainmail",75),
					    new ArmorType("splinted",80),
					    new ArmorType("plate mail",400),
					    new ArmorType("field plate",2000),
					    new ArmorType("full plate",4000),
					    new ArmorType("full plate +1",15500),
					    new ArmorType("full plate +2",20500),
					    new ArmorType("full plate +3",27500),
					    new ArmorType("full plate +4",120000) };

        /// <summary>
        /// Order is name, price, AC bonus; BuyShield's menu number is the row plus one and the
        /// druid path takes row 0.
        /// </summary>
        public ShieldType[] shields = { new ShieldType("small, wooden",1,1),
                        new ShieldType("small",10,1),
                        new ShieldType("large",15,1),
                        new ShieldType("+1 magic",2500,2),
                        new ShieldType("+2 magic",5000,3),
                        new ShieldType("+3 magic",8000,4),
                        new ShieldType("+4 magic",12000,5),
                        new ShieldType("+5 magic",17500,6) };

        /// <summary>
        /// One row per CharClass value, row 0 for the value with no class. Requirements follow
        /// Abilities order, Strength, Intelligence, Wisdom, Dexterity, Constitution, Charisma, then
        /// the hit die; e.g. paladins need Charisma 17 and roll 4 to 13.
        /// </summary>
        public ClassType[] classes = { new ClassType("", new int[6] { 0, 0, 0, 0, 0, 0 },DieType.d4),
                           new ClassType("cavalier",new int[6]{15,10,10,15,15,6},DieType.d10_3),
                           new ClassType("paladin",new int[6]{15,10,13,15,15,17},DieType.d10_3),
                           new ClassType("cleric",new int[6]{6,6,9,0,6,6},DieType.d8),
                           new ClassType("druid",new int[6]{6,6,12,6,6,15},DieType.d8),
                           new ClassType("fighter",new int[6]{9,0,6,6,7,6},DieType.d10),
                           new ClassType("barbarian",new int[6]{15,6,6,14,15,6},DieType.d12),
                           new ClassType("ranger",new int[6]{13,13,14,13,14,6},DieType.d8x2),
                           new ClassType("magic-user",new int[6]{0,9,6,6,6,6},DieType.d4),
                           new ClassType("illusionist",new int[6]{6,15,6,16,0,6},DieType.d4),
                           new ClassType("thief",new int[6]{6,6,0,9,6,6},DieType.d6),
                           new ClassType("assassin",new int[6]{12,11,6,12,6,0},DieType.d6),
                           new ClassType("bard",new int[6]{15,12,15,15,10,15},DieType.d6),
                           new ClassType("monk",new int[6]{15,6,15,15,11,6},DieType.d4x2) };

        /// <summary>
        /// Hit points of up to three monsters; dungeon never places more than three and combat
        /// fills one entry per monster.
        /// </summary>
        public int[] MonstHP = new int[3];

        /// <summary>
        /// Rows follow MonstType, row 0 being the empty value; arguments are name, hit dice, AC,
        /// damage, treasure, so the dragon has 8 hit dice, AC 0 and up to 20 damage.
        /// </summary>
        public Monst[] monsters = { new Monst("", 0, 0, 0, TreasureType.Nothing),
                          new Monst("wandering monster",6,6,8,TreasureType.Ag),
                          new Monst("kobold",2,7,4,TreasureType.Cu),
                          new Monst("orc",5,6,8,TreasureType.AgAu),
                          new Monst("goblin",4,6,6,TreasureType.Ag),
                          new Monst("hobgoblin",6,5,8,TreasureType.Au),
                          new Monst("skeleton",5,7,6,TreasureType.Nothing),
                          new Monst("zombie",7,8,8,TreasureType.Nothing),
                          new Monst("xeroc",7,7,12,TreasureType.Ag),
                          new Monst("pair of pants",5,7,0,TreasureType.Pt),
                          new Monst("giant rat",2,7,3,TreasureType.Nothing),
                          new Monst("giant centipede",1,9,0,TreasureType.Nothing),
                          new Monst("werebeaver",7,6,8,TreasureType.Cu),
                          new Monst("chromatic dragon",8,0,20,TreasureType.horde) };

        /// <summary>
        /// One generator shared by every roll in the class.
        /// </summary>
        public System.Random rnd = new System.Random();
    }
}
