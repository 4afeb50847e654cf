/*
 * Turns six-letter passwords into level codes and generates and checks passwords. IsValidPassword
 * passes the string to decryptPassword, a fixed, case-sensitive switch whose codes are the numbers
 * 1 to 232, B1–B8, K1–K8, and the extra M8, M1 and S1. K5 is reached by two passwords.
 * encryptPassword builds a password from a code by arithmetic plus one letter drawn from the
 * shared seeded random. GeneratePasswords runs it over all numeric, B and K codes, counting
 * duplicates and checking results against decryptPassword. GenerateCaseCode prints the results as
 * case lines.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace FreezeEverything.Game
{
    public static class PasswordUtil
    {
        /// <summary>
        /// Shared by every encryptPassword call. The fixed seed makes the drawn letters repeat from
        /// run to run, provided the generators are called in the same order. Each call uses up one
        /// value, so running one generator before the other shifts the letters the second one gets.
        /// </summary>
        static Random random = new Random(8272819);

        /// <summary>
        /// Public entry point. Returns true with levelCode set when passwordString exactly matches
        /// a known password, and false with levelCode null otherwise.
        /// </summary>
        public static bool IsValidPassword( string passwordString, out string levelCode)
        {
            return decryptPassword(passwordString, out levelCode);
        }
        /// <summary>
        /// If the the given password happens to be a valid password, return true
        /// and the string representing the level code.  Else return false.
        /// </summary>
        /// <param name="password"></param>
        /// <param name="levelString"></param>
        /// <returns></returns>
        private static bool decryptPassword(string password, out string levelString)
        {
            // Reset first so that any unmatched input leaves null, including lowercase spellings
            // and null (a switch on a null string matches no case).
            levelString = null;
            switch (password)
            {
                // Plain numbers run 1 to 232 in order; the prefixed B and K codes follow them.
                case "BEGINS": levelString = "1"; break;
				case "DEVILS": levelString = "2"; break;
				case "DEMONS": levelString = "3"; break;
				case "WOLVES": levelString = "4"; break;
				case "ARCTIC": levelString = "5"; break;
				case "VICTOR": levelString = "6"; break;
				case "JUNIOR": levelString = "7"; break;
				case "BANZAI": levelString = "8"; break;
				case "ANYHOW": levelString = "9"; break;
				case "GRACED": levelString = "10"; break;
				case "HORDES": levelString = "11"; break;
				case "WINTER": levelString = "12"; break;
				case "VOODOO": levelString = "13"; break;
				case "CATSUP": levelString = "14"; break;
				case "WOODIE": levelString = "15"; break;
				case "STRESS": levelString = "16"; break;
				case "ANSWER": levelString = "17"; break;
				case "THETAO": levelString = "18"; break;
				case "TORAHS": levelString = "19"; break;
				case "BIBLES": levelString = "20"; break;
				case "WICCAN": levelString = "21"; break;
				case "TAROTS": levelString = "22"; break;
				case "SAVIOR": levelString = "23"; break;
				case "FISHES": levelString = "24"; break;
				case "THESIS": levelString = "25"; break;
				case "THRIVE": levelString = "26"; break;
				case "WORTHY": levelString = "27"; break;
				case "TIPPED": levelString = "28"; break;
				case "WRITER": levelString = "29"; break;
				case "ZOUNDS": levelString = "30"; break;
				case "PEYOTE": levelString = "31"; break;
				case "TALENT": levelString = "32"; break;
				case "SACRED": levelString = "33"; break;
				case "TRUSTS": levelString = "34"; break;
				case "VOLUME": levelString = "35"; break;
				case "VINYLS": levelString = "36"; break;
				case "WHISKY": levelString = "37"; break;
				case "PRETTY": levelString = "38"; break;
				case "RAZORS": levelString = "39"; break;
				case "CASINO": levelString = "40"; break;
				case "TRYING": levelString = "41"; break;
				case "AWAKEN": levelString = "42"; break;
				case "OLDMAN": levelString = "43"; break;
				case "COYOTE": levelString = "44"; break;
				case "HUMBLE": levelString = "45"; break;
				case "PRAYED": levelString = "46"; break;
				case "FREEZE": levelString = "47"; break;
				case "REPENT": levelString = "48"; break;
				case "SOFTIE": levelString = "49"; break;
				case "BRAZIL": levelString = "50"; break;
				case "BECOME": levelString = "51"; break;
				case "CREATE": levelString = "52"; break;
				case "CURSED": levelString = "53"; break;
				case "FAITHS": levelString = "54"; break;
				case "STOLEN": levelString = "55"; break;
				case "VOICES": levelString = "56"; break;
				case "SPIRIT": levelString = "57"; break;
				case "VODKAS": levelString = "58"; break;
				case "THIEVE": levelString = "59"; break;
				case "ZODIAC": levelString = "60"; break;
				case "ZEPHYR": levelString = "61"; break;
				case "CARMEN": levelString = "62"; break;
				case "SILVER": levelString = "63"; break;
				case "FROZEN": levelString = "64"; break;
				case "CLICHE": levelString = "65"; break;
				case "DONNAS": levelString = "66"; break;
				case "GAMBLE": levelString = "67"; break;
				case "GAMING": levelString = "68"; break;
				case "IGLOOS": levelString = "69"; break;
				case "JOINTS": levelString = "70"; break;
				case "PSYCHO": levelString = "71"; break;
				case "HORNED": levelString = "72"; break;
				case "FOOLED": levelString = "73"; break;
				case "ALMOST": levelString = "74"; break;
				case "BEFORE": levelString = "75"; break;
				case "UNMASK": levelString = "76"; break;
				case "GLACIS": levelString = "77"; break;
				case "FUDGED": levelString = "78"; break;
				case "ARCADE": levelString = "79"; break;
				case "ZEROES": levelString = "80"; break;
				case "SYSTEM": levelString = "81"; break;
				case "BOBBLE": levelString = "82"; break;
				case "ZOMBIE": levelString = "83"; break;
				case "ENCORE": levelString = "84"; break;
				case "ZIGZAG": levelString = "85"; break;
				case "SPOOKY": levelString = "86"; break;
				case "SYMBOL": levelString = "87"; break;
				case "VISION": levelString = "88"; break;
				case "GHOULS": levelString = "89"; break;
				case "CHEATS": levelString = "90"; break;
				case "TRICKS": levelString = "91"; break;
				case "FROSTY": levelString = "92"; break;
				case "BEAUTY": levelString = "93"; break;
				case "CLASSY": levelString = "94"; break;
				case "SNAKES": levelString = "95"; break;
				case "CIRCLE": levelString = "96"; break;
				case "GHOSTY": levelString = "97"; break;
				case "SPADES": levelString = "98"; break;
				case "HOUSES": levelString = "99"; break;
				case "BANKER": levelString = "100"; break;
				case "FLAMES": levelString = "101"; break;
				case "LOVERS": levelString = "102"; break;
				case "EQUALS": levelString = "103"; break;
				case "KETTLE": levelString = "104"; break;
				case "GALAXY": levelString = "105"; break;
				case "ICHING": levelString = "106"; break;
				case "GHOSTS": levelString = "107"; break;
				case "OCTOPI": levelString = "108"; break;
				case "OCEANS": levelString = "109"; break;
				case "SEQUEL": levelString = "110"; break;
				case "ZAPPED": levelString = "111"; break;
				case "CLOCKS": levelString = "112"; break;
				case "FUTURE": levelString = "113"; break;
				case "ELEVEN": levelString = "114"; break;
				case "CHECKS": levelString = "115"; break;
				case "CHEESE": levelString = "116"; break;
				case "OUTLET": levelString = "117"; break;
				case "PEPPER": levelString = "118"; break;
				case "TRASHY": levelString = "119"; break;
				case "PERSON": levelString = "120"; break;
				case "RABBIT": levelString = "121"; break;
				case "LIGHTS": levelString = "122"; break;
				case "DUCKIE": levelString = "123"; break;
				case "ARRIVE": levelString = "124"; break;
				case "POWWOW": levelString = "125"; break;
				case "FOURTH": levelString = "126"; break;
				case "GUITAR": levelString = "127"; break;
				case "HOLLOW": levelString = "128"; break;
				case "SPIRAL": levelString = "129"; break;
				case "ANGELS": levelString = "130"; break;
				case "ALIENS": levelString = "131"; break;
				case "HENSON": levelString = "132"; break;
				case "TROPHY": levelString = "133"; break;
				case "FUNGUS": levelString = "134"; break;
				case "HORSES": levelString = "135"; break;
				case "AWHILE": levelString = "136"; break;
				case "PIZZAS": levelString = "137"; break;
				case "BUBBLE": levelString = "138"; break;
				case "SUNSET": levelString = "139"; break;
				case "CASTLE": levelString = "140"; break;
				case "ARROWS": levelString = "141"; break;
				case "STORMY": levelString = "142"; break;
				case "SMILES": levelString = "143"; break;
				case "HANDED": levelString = "144"; break;
				case "CRABBY": levelString = "145"; break;
				case "FLOWER": levelString = "146"; break;
				case "EARTHY": levelString = "147"; break;
				case "CHERRY": levelString = "148"; break;
				case "TURTLE": levelString = "149"; break;
				case "BOTTLE": levelString = "150"; break;
				case "PHONES": levelString = "151"; break;
				case "HEARTS": levelString = "152"; break;
				case "FINISH": levelString = "153"; break;
				case "HUNTED": levelString = "154"; break;
				case "WEAPON": levelString = "155"; break;
				case "YELLER": levelString = "156"; break;
				case "ANTLER": levelString = "157"; break;
				case "BRONCO": levelString = "158"; break;
				case "ATTACK": levelString = "159"; break;
				case "BATTLE": levelString = "160"; break;
				case "HIDDEN": levelString = "161"; break;
				case "VALLEY": levelString = "162"; break;
				case "STRONG": levelString = "163"; break;
				case "WORKED": levelString = "164"; break;
				case "ALVINO": levelString = "165"; break;
				case "ACTION": levelString = "166"; break;
				case "ASSERT": levelString = "167"; break;
				case "SANDRA": levelString = "168"; break;
				case "HUNTER": levelString = "169"; break;
				case "FEARED": levelString = "170"; break;
				case "PRIMAL": levelString = "171"; break;
				case "HUNGER": levelString = "172"; break;
				case "FORGET": levelString = "173"; break;
				case "PROVEN": levelString = "174"; break;
				case "RETURN": levelString = "175"; break;
				case "SUMMIT": levelString = "176"; break;
				case "LEGACY": levelString = "177"; break;
				case "MATTER": levelString = "178"; break;
				case "THINKS": levelString = "179"; break;
				case "WARSAW": levelString = "180"; break;
				case "QUACKS": levelString = "181"; break;
				case "GRACES": levelString = "182"; break;
				case "DOGMAS": levelString = "183"; break;
				case "PHENOM": levelString = "184"; break;
				case "MISFIT": levelString = "185"; break;
				case "BANGED": levelString = "186"; break;
				case "ASYLUM": levelString = "187"; break;
				case "JACKAL": levelString = "188"; break;
				case "HACKED": levelString = "189"; break;
				case "LESSON": levelString = "190"; break;
				case "RECOUP": levelString = "191"; break;
				case "OUTWIT": levelString = "192"; break;
				case "HIGHER": levelString = "193"; break;
				case "MIRROR": levelString = "194"; break;
				case "LOCALS": levelString = "195"; break;
				case "MENUDO": levelString = "196"; break;
				case "MEMORY": levelString = "197"; break;
				case "ATONES": levelString = "198"; break;
				case "FORGOT": levelString = "199"; break;
				case "NATIVE": levelString = "200"; break;
				case "GUIDED": levelString = "201"; break;
				case "ICECAP": levelString = "202"; break;
				case "ADMITS": levelString = "203"; break;
				case "APATHY": levelString = "204"; break;
				case "INSIDE": levelString = "205"; break;
				case "MORALE": levelString = "206"; break;
				case "NATURE": levelString = "207"; break;
				case "PAUSED": levelString = "208"; break;
				case "PLAYER": levelString = "209"; break;
				case "GRUDGE": levelString = "210"; break;
				case "RARITY": levelString = "211"; break;
				case "CABINS": levelString = "212"; break;
				case "PURIFY": levelString = "213"; break;
				case "REDEEM": levelString = "214"; break;
				case "LEGEND": levelString = "215"; break;
				case "FROSTS": levelString = "216"; break;
				case "BRAINS": levelString = "217"; break;
				case "SENSES": levelString = "218"; break;
				case "BRAVES": levelString = "219"; break;
				case "ADAPTS": levelString = "220"; break;
				case "WINNER": levelString = "221"; break;
				case "THINGS": levelString = "222"; break;
				case "ANALOG": levelString = "223"; break;
				case "POISON": levelString = "224"; break;
				case "WALLAH": levelString = "225"; break;
				case "BUILDS": levelString = "226"; break;
				case "GASCAN": levelString = "227"; break;
				case "CHUBBY": levelString = "228"; break;
				case "CUSTOM": levelString = "229"; break;
				case "ICEBOX": levelString = "230"; break;
				case "ADOPTS": levelString = "231"; break;
				case "BESTED": levelString = "232"; break;
				// From here on the codes carry a letter prefix. encryptPassword reads B and K
				// codes by stripping the first character; the M and S codes appear only in this
				// table.
				case "BODIES": levelString = "B1"; break;
				case "HOTDOG": levelString = "B2"; break;
				case "HUMANE": levelString = "B3"; break;
				case "DREAMS": levelString = "B4"; break;
				case "LASTED": levelString = "B5"; break;
				case "LATINO": levelString = "B6"; break;
				case "KILLER": levelString = "B7"; break;
				case "KNIFES": levelString = "B8"; break;
				case "EXCEED": levelString = "K1"; break;
				case "ZENITH": levelString = "K2"; break;
				case "AMAZED": levelString = "K3"; break;
				case "UPTURN": levelString = "K4"; break;
				case "FINALS": levelString = "K5"; break;
				case "BADDIE": levelString = "K6"; break;
				case "EXODUS": levelString = "K7"; break;
				case "ENDING": levelString = "K8"; break;
				case "MFEEND": levelString = "M8"; break;
                
                //This is not technically a secret path; However, the password gets you access to an oft-ignored level.
				case "AAAAAA": levelString = "K5"; break;
                //This is secret path 1
                case "BAAAAA": levelString = "M1"; break;
                //This is secret path 2
                case "CAAAAA": levelString = "S1"; break;
            }
            // The out value doubles as the result: every case sets a non-empty string, so no
            // separate found flag is needed.
            return !String.IsNullOrEmpty(levelString);
        }
        /// <summary>
        /// Builds a six-letter password from a level code without a table; the result is vowelB,
        /// vowelA, diffC, unitsA, tentA, diffB. Only K, B and plain numeric codes work. Any other
        /// code, such as "M1", goes to the numeric branch, where int.Parse throws FormatException.
        /// Example: level "1" with vowelA drawn as 'C'. sqrt 1 gives tentA 'B', remainder 0 gives
        /// unitsA 'A' and diffB 'B'. vowelB is (67+65)/2 = 66, 'B', and diffC is roll(67+65-66),
        /// 'B', giving "BCBABB".
        /// </summary>
        private static string encryptPassword(string levelCode)
        {
            var charA = (byte)(65);  //'A' in ASCII is 65; letters are continuous i.e. no punctuation.
            var charZ = (byte)(90);  //Letters must be continuous.

            char vowelA;
            int levelNumber;
            // The offset of vowelA from 'A', taken modulo 3, records the group. K codes get
            // multiples of 3 (A, D, G, J, M, P, S, V), B codes one more (B, E, H, K, N, Q, T, W)
            // and numbers two more (C, F, I, L, O, R, U). Random.Next excludes its upper bound, so
            // every choice stays within A–Z.
            if (levelCode.StartsWith("K"))
            {
                vowelA = (char)(random.Next(0, 8) * 3 + charA);
                levelNumber = int.Parse(levelCode.Substring(1));
            }
            else if (levelCode.StartsWith("B"))
            {
                vowelA = (char)(random.Next(0, 8) * 3 + 1 + charA);
                levelNumber = int.Parse(levelCode.Substring(1));
            }
            else
            {
                vowelA = (char)(random.Next(0, 7) * 3 + 2 + charA);
                levelNumber = int.Parse(levelCode);
            }

            // The number is split into its floored square root and the remainder above that
            // square. For example, 232 gives sqrt 15 (tentA 'P') and remainder 7. Because the root
            // is floored, the remainder is never negative.
            int sqrt = (int)Math.Sqrt(levelNumber);
            char tentA = (char)(sqrt + charA);
            // The remainder is divided by 1.1 and truncated by the cast. Up to 232 the largest
            // case is 224 (sqrt 14, remainder 28): 28/1.1 = 25.45 truncates to 25, the letter 'Z'.
            char unitsA = (char)((ushort)((levelNumber - sqrt * sqrt) / 1.1 + charA));
            // The distance between the two letters, shifted onto 'A'.
            char diffB = (char)(Math.Abs(unitsA - tentA) + charA);
            // Integer midpoint of vowelA and unitsA, so it lies between two letters and stays
            // within A–Z.
            char vowelB = (char)((vowelA + unitsA) / 2);
            // The sum vowelA + unitsA - diffB can fall outside the letters, so roll wraps it back
            // into A–Z.
            char diffC = (char)(roll(vowelA + unitsA - diffB, charA, charZ));

            // Dividing by 1.1 can send two consecutive remainders to the same whole number, which
            // would give neighbouring levels the same unitsA, tentA and diffB. When this level
            // floors the same as the number before it, vowelB is mirrored across A–Z to set it
            // apart. Level 2: 1/1.1 = 0.909 and 0/1.1 both floor to 0, so vowelB 'B' becomes 90 -
            // 66 + 65 = 89, 'Y'. Level 1 compares 0 with floor(-0.909) = -1, so it is not
            // mirrored.
            if (Math.Floor((levelNumber - sqrt * sqrt) / 1.1) == Math.Floor((levelNumber - 1 - sqrt * sqrt) / 1.1))
            {
                vowelB = (char)((charZ - vowelB + charA));
            }

            var characters = new[] { vowelB, vowelA, diffC, unitsA, tentA, diffB };
            // Only writes a console message for an out-of-range letter; the password is still
            // returned unchanged.
            if (characters.Any(c => c < charA || c > charZ))
            {
                System.Console.WriteLine("Invalid value detected for: ");
            }

            return new String(characters);
        }
        /// <summary>
        /// Pulls value into [inclusiveMin, inclusiveMax] by repeatedly adding or subtracting max -
        /// min, which is 25 for 'A' to 'Z'. For example, 100 becomes 75 ('K') and 60 becomes 85
        /// ('U'). The loops handle values that are several widths outside the range.
        /// </summary>
        private static int roll(int value, int inclusiveMin, int inclusiveMax)
        {
            int inclusiveSize = inclusiveMax - inclusiveMin;
            while (value < inclusiveMin)
            {
                value += inclusiveSize;
            }
            while (value > inclusiveMax)
            {
                value -= inclusiveSize;
            }
            return value;
        }

        /// <summary>
        /// Self-check over every code encryptPassword supports: 1–232, then B1–B8, then K1–K8. This
        /// order decides which random letters each code gets. Every password is counted in test,
        /// and each result must decode back to its input. Otherwise an InvalidOperationException
        /// stops the run. Each passing row prints the code, the password and the decoded code.
        /// </summary>
        public static void GeneratePasswords()
        {
            Dictionary<string, int> test = new Dictionary<string, int>();
            for (var i = 1; i <= 232; i++)
            {
                var levelCode = i.ToString();
                var password = encryptPassword(levelCode);

                // Two codes produced the same password. The clash is reported and counted, but the
                // loop goes on.
                if (test.ContainsKey(password))
                {
                    System.Console.WriteLine("Duplicate value detected for: ");
                    test[password]++;
                }
                else
                {
                    test.Add(password, 1);
                }

                string decryptedLevelCode;
                // The bool result is ignored. An unknown password leaves decryptedLevelCode null,
                // which never equals levelCode, so the check below throws.
                decryptPassword(password, out decryptedLevelCode);
                if (decryptedLevelCode != levelCode)
                {
                    throw new InvalidOperationException("The decrypted password was different than the original input.");
                }
                System.Console.WriteLine(String.Format("{0} - \t {1} \t->\t{2}", levelCode, password, decryptedLevelCode));
            }

            // Same steps for the B group; encryptPassword strips the prefix and draws from the B
            // set of vowels.
            for (var i = 1; i <= 8; i++)
            {
                var levelCode = "B" + i.ToString();
                var password = encryptPassword(levelCode);

                if (test.ContainsKey(password))
                {
                    System.Console.WriteLine("Duplicate value detected for: ");
                    test[password]++;
                }
                else
                {
                    test.Add(password, 1);
                }

                string decryptedLevelCode;
                decryptPassword(password, out decryptedLevelCode);
                if (decryptedLevelCode != levelCode)
                {
                    throw new InvalidOperationException("The decrypted password was different than the original input.");
                }
                System.Console.WriteLine(String.Format("{0} - \t {1} \t->\t{2}", levelCode, password, decryptedLevelCode));
            }

            // Same steps for the K group, which uses the K set of vowels.
            for (var i = 1; i <= 8; i++)
            {
                var levelCode = "K" + i.ToString();
                var password = encryptPassword(levelCode);

                if (test.ContainsKey(password))
                {
                    System.Console.WriteLine("Duplicate value detected for: ");
                    test[password]++;
                }
                else
                {
                    test.Add(password, 1);
                }

                string decryptedLevelCode;
                decryptPassword(password, out decryptedLevelCode);
                if (decryptedLevelCode != levelCode)
                {
                    throw new InvalidOperationException("The decrypted password was different than the original input.");
                }
                System.Console.WriteLine(String.Format("{0} - \t {1} \t->\t{2}", levelCode, password, decryptedLevelCode));
            }

        }

        /// <summary>
        /// Prints one line per code in the form of decryptPassword's case labels: 1–232, then
        /// B1–B8, then K1–K8. It neither checks for duplicates nor decodes the results. It draws
        /// from the same shared random, so its passwords agree with GeneratePasswords' only when
        /// both start from the same point in the sequence.
        /// </summary>
        public static void GenerateCaseCode()
        {
            Dictionary<string, int> test = new Dictionary<string, int>();

            for (var i = 1; i <= 232; i++)
            {
                var levelCode = i.ToString();
                var password = encryptPassword(levelCode);

                System.Console.WriteLine(String.Format("case \"{1}\": levelString = \"{0}\"; break;", levelCode, password));
            }

            for (var i = 1; i <= 8; i++)
            {
                var levelCode = "B" + i.ToString();
                var password = encryptPassword(levelCode);

                System.Console.WriteLine(String.Format("case \"{1}\": levelString = \"{0}\"; break;", levelCode, password));
            }

            for (var i = 1; i <= 8; i++)
            {
                var levelCode = "K" + i.ToString();
                var password = encryptPassword(levelCode);

                System.Console.WriteLine(String.Format("case \"{1}\": levelString = \"{0}\"; break;", levelCode, password));
            }
        }
    }
}
