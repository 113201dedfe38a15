using UnityEngine;

public class SlotSpecs : MonoBehaviour {
    /// <summary>
    /// Two flags per machine, one row per level; the row count must stay equal to the number of
    /// levels.
    /// </summary>
    public static bool[,] slotMachines = new bool[10, 2] {
      { true, false }, //1st coming | false
      { false, true }, //2nd coming | false
      { false, false }, //3rd coming | false
      { true, true }, //4th coming | false
      { true, false }, //5th coming | false
      { false, true }, //6th coming | false
      { true, true }, //7th coming - Arcade | false
      { true, false }, //8th coming - Candy | false
      { false, false }, //9th coming - Yacht | false
      { true, true } //10th coming - Da’ Club | true
    };

    /// <summary>
    /// Each pattern gives a row offset per reel from the line's start row, so {0,1,1,0} steps one
    /// row one way on reels 2 and 3 and returns on reel 4; every pattern has four entries, one per
    /// reel.
    /// </summary>
    public static int[][][] paylinesx4Patterns = new int[][][] {
      new[] {
        new[]{0,0,0,0}//0
      },
      new[] {//A
        new[]{0,1,1,0},
        new[]{0,-1,-1,0}
      },
      new[] {//B
        new[]{0,0,1,1},
        new[]{0,0,-1,-1}
      },
      new[] {//C
        new[]{0,1,1,2},
        new[]{0,-1,-1,-2},
        new[]{0,1,2,3},//D
        new[]{0,-1,-2,-3}
      },
      new[] {//E
        new[]{0,1,-1,0},
        new[]{0,-1,1,0}
      },
      new[] {//F
        new[]{0,1,0,0},
        new[]{0,-1,0,0},
        new[]{0,0,1,0},
        new[]{0,0,-1,0}
      }
    };


    /// <summary>
    /// Indices into each symbolNameSets entry, where position 9 is "WILD" and 10 is "FORTUNE SPIN".
    /// </summary>
    public const int wildID = 9;
    public const int bonusID = 10;

    /// <summary>
    /// Five-reel version of the same offsets; the groups are paired, each line followed by its
    /// mirror with the signs flipped.
    /// </summary>
    public static int[][][] paylinesx5Patterns = new int[][][] {
      new[] {
        new[]{0,0,0,0,0}//0
      },
      new[] {
        new[]{0,1,2,1,0},//A
        new[]{0,-1,-2,-1,0},
        new[]{0,1,1,1,2},//B
        new[]{0,-1,-1,-1,-2},
        new[]{0,0,1,2,2},//C
        new[]{0,0,-1,-2,-2},
        new[]{0,2,1,2,0},//D
        new[]{0,-2,-1,-2,0}
      },
      new[] {
        new[]{0,0,1,0,0},//E
        new[]{0,0,-1,0,0},
        new[]{0,1,0,1,0},//F
        new[]{0,-1,0,-1,0},
        new[]{0,1,1,1,0},//G
        new[]{0,-1,-1,-1,0}
      },
      new[] {
        new[]{0,1,0,-1,0},//H
        new[]{0,-1,0,1,0},
        new[]{0,1,-1,1,0},//I
        new[]{0,-1,1,-1,0}
      },
      new[] {
        new[]{0,1,1,0,0},//J
        new[]{0,-1,-1,0,0},
        new[]{0,0,1,1,0},//K
        new[]{0,0,-1,-1,0}
      },
      new[] {
        new[]{0,1,-1,0,0},//L
        new[]{0,-1,1,0,0},
        new[]{0,0,-1,1,0},//M
        new[]{0,0,1,-1,0}
      }
    };

    /// <summary>
    /// Six colours, the same count as the tier flags in machinesLinesTiers.
    /// </summary>
    public static Color[] paylinesColors = new Color[] { //default rows next row
      Color.red,
      Color.green,
      Color.magenta,//up
      Color.yellow,//down
      Color.blue,//up
      Color.cyan//down
    };

    /// <summary>
    /// Per machine, six flags; the first two are always true in every row shown.
    /// </summary>
    public static bool[][] machinesLinesTiers = new bool[][] {
      new[]{true,true, true, true, false, false},//1st coming
      new[]{true,true, true, true, false, false},//2nd coming
      new[]{true,true, true, true, true, true },//3rd coming
      new[]{true,true, false,true, false, false},//4th coming
      new[]{true,true, true, false,true, true },//5th coming
      new[]{true,true, true, false,true, false},//6th coming
      new[]{true,true, false,true, false, true},//7th coming - Arcade Center
      new[]{true,true, true, false,true, false},//8th coming - Sweet Candy
      new[]{true,true, true, true, true, true},//9th coming - Yacht Party
      new[]{true,true, false,true, true, true},//10th coming - The Club
    };

    /// <summary>
    /// Fourteen ascending bet choices per level; each level starts higher, from 25 on the first to
    /// 100000 on the last.
    /// </summary>
    public static int[][] betsList = new int[][] {
      new[]{25,50,100,150,250,500,750,1000,1250,1500,2000,2500,5000,10000},//1st coming
		  new[]{100,150,250,500,750,1000,1250,1500,2000,2500,5000,10000,12500,15000},//2nd coming
		  new[]{500,750,1000,1250,1500,2000,2500,5000,10000,12500,15000,17500,20000,25000},//3rd coming
		  new[]{2000,2500,5000,10000,12500,15000,17500,20000,25000,30000,50000,75000,100000,125000},//4th coming
		  new[]{10000,12500,15000,17500,20000,25000,30000,50000,75000,100000,125000,150000,175000,200000},//5th coming
      new[]{25000,30000,50000,75000,100000,125000,150000,175000,200000,250000,500000,750000,1000000,1250000},//6th coming
		  new[]{30000,50000,75000,100000,125000,150000,175000,200000,250000,500000,750000,1000000,1250000,1500000},//7th coming - Arcade Center
		  new[]{50000,75000,100000,125000,150000,175000,200000,250000,500000,750000,1000000,1250000,1500000,1750000},//8h coming - Candyland Adventure
		  new[]{75000,100000,125000,150000,175000,200000,250000,500000,750000,1000000,1250000,1500000,1750000,2000000},//9th coming - Yacht Party
		  new[]{100000,125000,150000,175000,200000,250000,500000,750000,1000000,1250000,1500000,1750000,2000000,2500000},//10th coming - Da’ Club
    };

    /// <summary>
    /// Equals 0.3; the 10f makes the division floating point, whereas 3 / 10 would give 0.
    /// </summary>
    public static float betKey = 3 / 10f;

    /// <summary>
    /// Multipliers per rarity tier, three columns per row, growing left to right, from {1,2,3} for
    /// common low up to {4,8,20} for legendary.
    /// </summary>
    public static int[,] symbolPaySet0 = new int[,] {
       { 1, 2, 3 }, //common low
       { 1, 2, 4 }, //common mid
       { 1, 2, 5 }, //common high
       { 2, 5, 10 }, //rare
       { 3, 6, 10 }, //epic
       { 4, 8, 20 } //legendary
   };

    /// <summary>
    /// Eleven names per level in the same order as the rarity rows, with wildID and bonusID last.
    /// </summary>
    public static string[][] symbolNameSets = new string[][] {
      new string[]{//63i 1st coming
        "PINK COTTON CANDY",
        "YOGURT CONE",
        "CAMERA",
        "GULL",
        "LOLLIPOPS",
        "BLUE COTTON CANDY",
        "BALLOONS",
        "ROLLER COASTER",
        "FERRIS WHEEL",
        "WILD",
        "FORTUNE SPIN"
      },
      new string[]{//63b 2nd coming
        "BALL",
        "UMBRELLA",
        "DRINK",
        "SANDCASTLE",
        "STARFISH",
        "TOWEL",
        "SAND DOLLAR",
        "SURFBOARDS",
        "BIKINI",
        "WILD",
        "FORTUNE SPIN"
      },
      new string[]{//63 Coming3
        "SERIATOPORA",
        "SEAWEED",
        "CLAM",
        "ORANGE FISH",
        "BLUE FISH",
        "RED FISH",
        "WHALE",
        "SHARK",
        "POSEIDON",
        "WILD",
        "FORTUNE SPIN"
      },
      new string[]{//63 Coming4
        "AQUARIUS",
        "SAGITTARIUS",
        "CANCER",
        "ARIES",
        "SUN CARD",
        "CONSTELLATION",
        "PALMISTRY",
        "TAROT CARDS",
        "CRYSTAL BALL",
        "WILD",
        "FORTUNE SPIN"
      },
      new string[]{//63 Coming4
       "TICKETS",
       "FEATHER",
       "SCIMITAR",
       "FIREBREATHER",
       "JUGGLERS",
       "ELEPHANT",
       "TRAPEZE ARTISTS",
       "CAROUSEL",
       "CIRCUS TENT",
       "WILD",
       "FORTUNE SPIN"
      },
      new string[]{//63 Coming4
        "BLUE MACAW",
        "LIZARD",
        "SNAKE",
        "GORILLA",
        "KANGAROO",
        "ZEBRA",
        "PANDA",
        "POLAR BEAR",
        "LION",
        "WILD",
        "FORTUNE SPIN"
      },
      new string[]{//AC COMING4
        "PURPLE ALIEN",
        "BLUE ALIEN",
        "GREEN ALIEN",
        "ORANGE GHOST",
        "HANDHELD CONSOLE",
        "PINBALL MACHINE",
        "PAKU GUY",
        "AIR HOCKEY TABLE",
        "8 BALL",
        "WILD",
        "FORTUNE SPIN"
      },
      new string[]{//CAND 8TH
        "RED LOLLIPOP",
        "GREEN LOLLIPOP",
        "YELLOW GUMDROP",
        "RED GUMDROP",
        "PEPPERMINT CANDY",
        "CHOCOLATE BAR",
        "LOLLIPOPS",
        "GUMMY BEARS",
        "CANDY JAR",
        "WILD",
        "FORTUNE SPIN"
      },
      new string[]{//YACHT PARTY COMING10
        "LOBSTER",
        "ANCHOR",
        "CAPTAIN'S HAT",
        "SHIP'S WHEEL",
        "DRINK",
        "ISLAND",
        "BUOY",
        "CHAMPAGNE",
        "YACHT",
        "WILD",
        "FORTUNE SPIN"
      },
      new string[]{//DA' CLUB PARTY COMING10
        "DRINK",
        "MUSIC NOTE",
        "WHISKEY",
        "CHAMPAGNE",
        "BLUE CURACAO",
        "DANCE FLOOR",
        "DJ",
        "DISCO BALL",
        "VIP TOKEN",
        "WILD",
        "FORTUNE SPIN"
      }
    };
}
