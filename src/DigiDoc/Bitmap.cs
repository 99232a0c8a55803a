/*
 * Builds fixed tables of 3x3 and 5x5 pixel masks and defines small data holders for pixel-level
 * image work. Each mask is a row-major string of '0' and '1' characters, 9 or 25 long. The static
 * constructor of MaskBits fills every mask list once. It uses AddMaskRotate, which relies on the
 * clockwise turns in MaskRotate3x3 and MaskRotate5x5, to add many shapes in all four orientations.
 * PointRegion pairs a point with 3x3 and 5x5 region strings in the same format, all white by
 * default. Pattern gathers a list of points, and MergeWith absorbs another Pattern and recomputes
 * the bounding rectangle, aspect ratios and density.
 */
namespace ValroVex.DigiDoc {
    #region Usings
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    #endregion
    #region class MaskBits -------------------------------------------------------------
    /// <summary>
    /// Holds every mask list in static fields that only the static constructor fills. A '1' cell
    /// follows the all-'1' Nero constants and a '0' cell follows the all-'0' Bianco constants.
    /// </summary>
    internal static class MaskBits {
        #region Masks -----------------------------------------------------------------
        /// <summary>
        /// All-'1' regions of 25 and 9 characters. These are the two lengths that the rotation
        /// helpers handle.
        /// </summary>
        internal const string Nero5x5 = "1111111111111111111111111";
        internal const string Nero3x3 = "111111111";
        /// <summary>
        /// All-'0' regions. The PointRegion default constructor starts from these, so a fresh
        /// region is all white and already has the mask lengths.
        /// </summary>
        internal const string Bianco5x5 = "0000000000000000000000000";
        internal const string Bianco3x3 = "000000000";
        #endregion
        #region Liste masks -----------------------------------------------------------
        /// <summary>
        /// Each list is created and filled only in the static constructor. The properties below
        /// hand out this same instance every time, so a caller that adds or removes entries changes
        /// the masks that every later caller sees.
        /// </summary>
        private static List<string> denteL;
        private static List<string> denteInversoL;
        private static List<string> bucoBiancoL;
        private static List<string> bucoBiancoEstL;
        private static List<string> rumore5x5L;
        private static List<string> rumore3x3L;
        private static List<string> angoloBianco5x5L;
        private static List<string> angoloBianco3x3L;
        #endregion

        #region AddMaskRotate metodo statico privato --------------------------------------
        /// <summary>
        /// Aggiunge alla lista una mask di cui fa 3 rotazioni
        /// </summary>
        private static void AddMaskRotate(List<string> lista, string mask) {
            // The unrotated mask goes in first. Each call therefore adds four entries in a fixed
            // order: the original, then the mask turned 90, 180 and 270 degrees clockwise.
            lista.Add(mask);
            // faccio tre rotazioni
            for (int i = 1; i <= 3; i++) {
                // Length 9 picks the 3x3 rotation. Any other length goes to the 5x5 rotation, and
                // a string shorter than 25 characters makes Substring throw
                // ArgumentOutOfRangeException there.
                if (mask.Length == 9) {
                    // 3x3
                    mask = MaskRotate3x3(mask);
                } else {
                    // 5x5
                    mask = MaskRotate5x5(mask);
                }
                // Each turn is applied to the previous result, so the angles add up. mask is a
                // by-value parameter, so the caller's own string stays unrotated.
                lista.Add(mask);
            }
        }
        #endregion

        #region Constructor statico --------------------------------------
        /// <summary>
        /// Costruttore statico
        /// </summary>
        static MaskBits() {
            // The runtime runs this once, before the first use of the static properties, so every
            // list is complete by the time any property is read.
            string mask;
            // mask del dente superiore
            denteL = new List<string>();
            // Every shape is built the same way: reset mask, append the rows from top to bottom,
            // then add it to a list. A 3x3 mask has three 3-character rows and a 5x5 mask has five
            // 5-character rows.
            mask = "";
            mask += "000";
            mask += "010";
            mask += "111";
            // The base rows are 000/010/111. One clockwise turn gives 100/110/100: new row 0 takes
            // old cells 7, 4 and 1 (1-based), which are '1', '0' and '0'. The list ends with these
            // 4 orientations.
            AddMaskRotate(denteL, mask);
            // mask dente inverso
            denteInversoL = new List<string>();
            // These four literals are the shape 111/101/000 followed by its clockwise rotations,
            // in the same order AddMaskRotate would produce. For example, turning 111101000 once
            // gives 011001011.
            denteInversoL.Add("111101000");
            denteInversoL.Add("011001011");
            denteInversoL.Add("000101111");
            denteInversoL.Add("110100110");
            // mask angoli bianchi 5x5
            angoloBianco5x5L = new List<string>();
            // Each of the eight masks is all '1' except for one '0' in the ring of eight cells
            // around the centre, and the centre stays '1'. The first four masks whiten the
            // diagonal neighbours clockwise from top-left. The last four whiten the edge
            // neighbours clockwise from the top.
            mask = "";
            mask += "11111";
            mask += "10111";
            mask += "11111";
            mask += "11111";
            mask += "11111";
            angoloBianco5x5L.Add(mask);
            mask = "";
            mask += "11111";
            mask += "11101";
            mask += "11111";
            mask += "11111";
            mask += "11111";
            angoloBianco5x5L.Add(mask);
            mask = "";
            mask += "11111";
            mask += "11111";
            mask += "11111";
            mask += "11101";
            mask += "11111";
            angoloBianco5x5L.Add(mask);
            mask = "";
            mask += "11111";
            mask += "11111";
            mask += "11111";
            mask += "10111";
            mask += "11111";
            angoloBianco5x5L.Add(mask);
            mask = "";
            mask += "11111";
            mask += "11011";
            mask += "11111";
            mask += "11111";
            mask += "11111";
            angoloBianco5x5L.Add(mask);
            mask = "";
            mask += "11111";
            mask += "11111";
            mask += "11101";
            mask += "11111";
            mask += "11111";
            angoloBianco5x5L.Add(mask);
            mask = "";
            mask += "11111";
            mask += "11111";
            mask += "11111";
            mask += "11011";
            mask += "11111";
            angoloBianco5x5L.Add(mask);
            mask = "";
            mask += "11111";
            mask += "11111";
            mask += "10111";
            mask += "11111";
            mask += "11111";
            angoloBianco5x5L.Add(mask);
            // mask angoli bianchi 3x3
            angoloBianco3x3L = new List<string>();
            // Eight masks, each all '1' except for one '0' border cell. The white cell walks
            // clockwise from the top-left corner: top-left, top, top-right, right, bottom-right,
            // bottom, bottom-left, left.
            mask = "";
            mask += "011";
            mask += "111";
            mask += "111";
            angoloBianco3x3L.Add(mask);
            mask = "";
            mask += "101";
            mask += "111";
            mask += "111";
            angoloBianco3x3L.Add(mask);
            mask = "";
            mask += "110";
            mask += "111";
            mask += "111";
            angoloBianco3x3L.Add(mask);
            mask = "";
            mask += "111";
            mask += "110";
            mask += "111";
            angoloBianco3x3L.Add(mask);
            mask = "";
            mask += "111";
            mask += "111";
            mask += "110";
            angoloBianco3x3L.Add(mask);
            mask = "";
            mask += "111";
            mask += "111";
            mask += "101";
            angoloBianco3x3L.Add(mask);
            mask = "";
            mask += "111";
            mask += "111";
            mask += "011";
            angoloBianco3x3L.Add(mask);
            mask = "";
            mask += "111";
            mask += "011";
            mask += "111";
            angoloBianco3x3L.Add(mask);
            // mask buchi di bianco
            bucoBiancoL = new List<string>();
            // This list ends with 24 masks, each added on its own without AddMaskRotate. Any
            // orientation meant to match must therefore appear here explicitly.
            mask = "";
            mask += "111";
            mask += "101";
            mask += "111";
            // Every mask here has a white centre; the first is the fully enclosed case and the
            // rest leave one to four border cells white as well.
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "011";
            mask += "101";
            mask += "111";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "101";
            mask += "101";
            mask += "111";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "110";
            mask += "101";
            mask += "111";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "100";
            mask += "111";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "101";
            mask += "110";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "101";
            mask += "101";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "101";
            mask += "011";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "001";
            mask += "111";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "001";
            mask += "101";
            mask += "111";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "100";
            mask += "101";
            mask += "111";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "110";
            mask += "100";
            mask += "111";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "100";
            mask += "110";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "101";
            mask += "100";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "101";
            mask += "001";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "001";
            mask += "011";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "010";
            mask += "101";
            mask += "111";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "110";
            mask += "101";
            mask += "110";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "111";
            mask += "101";
            mask += "010";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "011";
            mask += "101";
            mask += "011";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "011";
            mask += "101";
            mask += "110";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "101";
            mask += "101";
            mask += "101";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "110";
            mask += "101";
            mask += "011";
            bucoBiancoL.Add(mask);
            mask = "";
            mask += "010";
            mask += "101";
            mask += "010";
            bucoBiancoL.Add(mask);
            // mask labirinti di bianco
            bucoBiancoEstL = new List<string>();
            // Each of these has black at the centre and the right-middle cell white, unlike the
            // BucoBianco masks where the centre is white with black around it. The first and fifth
            // masks are identical, so the list holds a duplicate.
            mask = "";
            // Eleven masks in all. Every one keeps the middle row 110, and only the top and bottom
            // rows change.
            mask += "111";
            mask += "110";
            mask += "111";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "011";
            mask += "110";
            mask += "111";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "101";
            mask += "110";
            mask += "111";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "110";
            mask += "110";
            mask += "111";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "111";
            mask += "110";
            mask += "111";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "111";
            mask += "110";
            mask += "110";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "111";
            mask += "110";
            mask += "101";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "111";
            mask += "110";
            mask += "011";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "001";
            mask += "110";
            mask += "111";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "111";
            mask += "110";
            mask += "001";
            bucoBiancoEstL.Add(mask);
            mask = "";
            mask += "001";
            mask += "110";
            mask += "001";
            bucoBiancoEstL.Add(mask);
            // mask rumore 3x3
            rumore3x3L = new List<string>();
            #region 3x3
            // Thirteen masks: a lone centre pixel, then three shapes in four orientations each.
            // The lone pixel is added once because every rotation of it is identical.
            mask = "";
            mask += "000";
            mask += "010";
            mask += "000";
            rumore3x3L.Add(mask);
            mask = "";
            mask += "000";
            mask += "011";
            mask += "010";
            // The base is the centre plus its right and bottom neighbours. The rotations give
            // centre plus bottom and left, left and top, then top and right.
            AddMaskRotate(rumore3x3L, mask);
            mask = "";
            mask += "001";
            mask += "110";
            mask += "010";
            AddMaskRotate(rumore3x3L, mask);
            mask = "";
            mask += "001";
            mask += "010";
            mask += "010";
            AddMaskRotate(rumore3x3L, mask);
            #endregion
            // mask rumore 5x5
            rumore5x5L = new List<string>();
            #region 5x5
            // This list ends with 110 masks: this lone centre pixel, 26 shapes with four rotations
            // each (104), and five single-orientation masks at the end. The centre cell is '1' in
            // every mask, and rotation keeps it there.
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00100";
            mask += "00000";
            mask += "00000";
            // Added once because it looks the same in every rotation.
            rumore5x5L.Add(mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00100";
            mask += "01000";
            mask += "00000";
            // The base is the centre plus cell (row 3, column 1), counting from 0. MaskRotate5x5
            // moves that cell to (1,1), then (1,3), then (3,3), so the four entries cover all four
            // diagonal neighbours.
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "01000";
            mask += "00100";
            mask += "01000";
            mask += "00000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00100";
            mask += "00000";
            mask += "01000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "01000";
            mask += "00000";
            mask += "00100";
            mask += "00000";
            mask += "01000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00100";
            mask += "00000";
            mask += "10000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "10000";
            mask += "00000";
            mask += "00100";
            mask += "00000";
            mask += "10000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00100";
            mask += "01010";
            mask += "00000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00100";
            mask += "10001";
            mask += "00000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00100";
            mask += "00000";
            mask += "10001";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "11001";
            mask += "11001";
            mask += "00110";
            mask += "00110";
            mask += "11001";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "10001";
            mask += "10001";
            mask += "00100";
            mask += "00100";
            mask += "00000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "10001";
            mask += "10001";
            mask += "00100";
            mask += "00100";
            mask += "10001";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "10001";
            mask += "11001";
            mask += "00100";
            mask += "00110";
            mask += "10001";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00001";
            mask += "00000";
            mask += "00110";
            mask += "00000";
            mask += "11001";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "01001";
            mask += "00000";
            mask += "00110";
            mask += "00100";
            mask += "11001";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00101";
            mask += "00000";
            mask += "00101";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00010";
            mask += "00100";
            mask += "01100";
            mask += "00010";
            mask += "00010";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "01000";
            mask += "01000";
            mask += "00100";
            mask += "00110";
            mask += "01000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00001";
            mask += "00001";
            mask += "00110";
            mask += "00100";
            mask += "11000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "10001";
            mask += "10001";
            mask += "00110";
            mask += "00100";
            mask += "11000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "11001";
            mask += "11001";
            mask += "00110";
            mask += "00100";
            mask += "11000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00100";
            mask += "00100";
            mask += "00000";
            // The centre plus the cell below it. The rotations add centre plus left, centre plus
            // above, and centre plus right.
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00100";
            mask += "00100";
            mask += "00000";
            mask += "00000";
            // The rotations of this base are the same four masks the previous call added, starting
            // from centre plus above. Each of them therefore appears twice in the list.
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00110";
            mask += "00000";
            mask += "00001";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00100";
            mask += "00110";
            mask += "00000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "01000";
            mask += "01100";
            mask += "01000";
            mask += "00000";
            AddMaskRotate(rumore5x5L, mask);
            mask = "";
            mask += "00000";
            mask += "00100";
            mask += "01110";
            mask += "00100";
            mask += "00000";
            // Plus shape, which is unchanged by rotation, so it is added once.
            rumore5x5L.Add(mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "00110";
            mask += "00110";
            mask += "00000";
            // Added in this orientation only: the 2x2 block lies right of and below the centre,
            // and no rotated copy joins the list.
            rumore5x5L.Add(mask);
            mask = "";
            mask += "10101";
            mask += "00000";
            mask += "10101";
            mask += "00000";
            mask += "10101";
            // A 3x3 grid of dots two cells apart, which is unchanged by rotation.
            rumore5x5L.Add(mask);
            mask = "";
            mask += "00100";
            mask += "00000";
            mask += "00100";
            mask += "00000";
            mask += "00100";
            // This vertical line of three dots and the horizontal one after it are 90-degree turns
            // of each other. Each is unchanged by a 180-degree turn, so the two together cover
            // every orientation.
            rumore5x5L.Add(mask);
            mask = "";
            mask += "00000";
            mask += "00000";
            mask += "10101";
            mask += "00000";
            mask += "00000";
            rumore5x5L.Add(mask);
            #endregion
        }
        #endregion

        #region MaskRotate3x3 metodo statico --------------------------------------
        /// <summary>
        /// Restituisce una mask 3x3 ruotata
        /// </summary>
        /// <param name="value3x3">Region 3x3 non ruotata</param>
        /// <returns>Region 3x3 ruotata</returns>
        static string MaskRotate3x3(string value3x3) {
            // matrix di rotazione
            int[] indMatrix1 = {7,4,1,
                                8,5,2,
                                9,6,3 };
            // Output cell h takes input cell indMatrix1[h]; the positions are 1-based, hence the -
            // 1. Output row 0 reads the input's first column from bottom to top, which is a
            // 90-degree clockwise turn: rows abc/def/ghi become gda/heb/ifc. Only the first 9
            // characters are read, and a shorter string makes Substring throw.
            string mask1 = "";
            for (int h = 0; h <= 8; h++) {
                mask1 += value3x3.Substring(indMatrix1[h] - 1, 1);
            }
            return mask1;
        }
        #endregion

        #region MaskRotate5x5 metodo statico --------------------------------------
        /// <summary>
        /// Restituisce una mask 5x5 ruotata
        /// </summary>
        /// <param name="value5x5">Region 5x5 non ruotata</param>
        /// <returns>Region 5x5 ruotata</returns>
        static string MaskRotate5x5(string value5x5) {
            // matrix di rotazione
            int[] indMatrix1 = { 21,16,11,6, 1,
                                 22,17,12,7, 2,
                                 23,18,13,8, 3,
                                 24,19,14,9, 4,
                                 25,20,15,10,5 };
            // This uses the same scheme as the 3x3 version. Output row r is input column r read
            // upward, so cell (row, col) moves to (col, 4 - row); for example, (3,1) goes to
            // (1,1). Only 25 characters are read, and fewer make Substring throw.
            string mask1 = "";
            for (int h = 0; h <= 24; h++) {
                mask1 += value5x5.Substring(indMatrix1[h] - 1, 1);
            }
            return mask1;
        }
        #endregion

        #region Properties statiche --------------------------------------
        /// <summary>
        /// Mask angoli bianchi
        /// </summary>
        internal static List<string> AngoloBianco5x5 { get { return MaskBits.angoloBianco5x5L; } }
        /// <summary>
        /// Mask angoli bianchi 3X3
        /// </summary>
        internal static List<string> AngoloBianco3x3 { get { return MaskBits.angoloBianco3x3L; } }
        /// <summary>
        /// Mask buco di bianco	
        /// </summary>
        internal static List<string> BucoBianco { get { return MaskBits.bucoBiancoL; } }
        /// <summary>
        /// Mask labirinto di bianco
        /// </summary>
        internal static List<string> BucoBiancoEst { get { return MaskBits.bucoBiancoEstL; } }
        /// <summary>
        /// Lista delle mask del dente superiore
        /// </summary>
        internal static List<string> Dente { get { return denteL; } }
        /// <summary>
        /// Lista delle mask dente inverso
        /// </summary>
        internal static List<string> DenteInverso { get { return denteInversoL; } }
        /// <summary>
        /// Lista delle mask rumore 3x3
        /// </summary>
        internal static List<string> Rumore3x3 { get { return MaskBits.rumore3x3L; } }
        /// <summary>
        /// Lista delle mask rumore 5x5
        /// </summary>
        internal static List<string> Rumore5x5 { get { return MaskBits.rumore5x5L; } }
        #endregion
    }
    #endregion
    #region Class Pattern --------------------------------------
    /// <summary>
    /// Pattern è il punto di raccordo trea la classe PointRegion e Bitmap
    /// </summary>
    internal class Pattern {
        /// <summary>
        /// Absolute coordinates of the pattern's points. MergeWith appends to this list and
        /// PointListRelative reads it.
        /// </summary>
        public List<Point> PointList;
        /// <summary>
        /// Starts as an empty rectangle. In this class only MergeWith recomputes it; editing
        /// PointList directly leaves it as it was.
        /// </summary>
        public Rectangle Rect;
        /// <summary>
        /// Set explicitly because RUMORE, the first enum member, is the zero value the field would
        /// otherwise get.
        /// </summary>
        public KindType Kind = KindType.SCONOSCIUTO;
        /// <summary>
        /// Height/width and width/height of Rect, rounded to two decimals by MergeWith. They stay 0
        /// until a merge.
        /// </summary>
        public double ratioV;
        public double ratioH;
        /// <summary>
        /// Percentage of Rect's area covered by points, rounded to a whole number by MergeWith.
        /// </summary>
        public double density;
        public bool merged;
        public int FontContact;
        public int LineTotHContact;
        public int LineTotVContact;
        public int RumoreTotContact;
        public int SconosciutoTotContact;
        #region Constructor --------------------------------------
        /// <summary>
        /// Both collections start empty. The ratios, density and contact counters keep their
        /// default of 0.
        /// </summary>
        public Pattern() {
            PointList = new List<Point>();
            Rect = new Rectangle();
        }
        #endregion
        #region PointListRelative metodo pubblico -------------------------------
        /// <summary>
        /// Crea la nuova lista di point relativo ai suoi valori reali
        /// </summary>
        /// <returns></returns>
        public List<Point> PointListRelative() {
            // Shifts every point so that the smallest X and the smallest Y become 1, keeping order
            // and count. For example, (10,5) and (12,7) become (1,1) and (3,3). An empty PointList
            // gives an empty list, and PointList itself is not changed.
            List<Point> newList = new List<Point>();
            // Starting values for the minimum search. After the loop, left and top hold the
            // smallest X and the smallest Y.
            int left = 9999999;
            int right = 0;
            int top = 9999999;
            int bottom = 0;
            for (int i = 0; i < PointList.Count; i++) {
                if (PointList[i].X < left) left = PointList[i].X;
                if (PointList[i].X > right) right = PointList[i].X;
                if (PointList[i].Y < top) top = PointList[i].Y;
                if (PointList[i].Y > bottom) bottom = PointList[i].Y;
            }
            // The + 1 makes the result 1-based, so the leftmost and topmost points sit at 1, not
            // 0.
            for (int i=0; i< PointList.Count; i++) {
                newList.Add(new Point(PointList[i].X - left + 1, PointList[i].Y - top + 1));
            }
            return newList;
        }
        #endregion

        #region MergeWith metodo pubblico -------------------------------
        /// <summary>
        /// Fonde il pattern corrente col pattern indicato
        /// </summary>
        /// <param name="patOther">Pattern da fondere con l'attuale</param>
        public void MergeWith(Pattern patOther) {
            // aggiungo tutte le point dell'altro pattern
            PointList.AddRange(patOther.PointList);
            // calcolo rectangle
            Rectangle rect = BmpUtil.CalcRect(PointList);
            // The other pattern's points are appended as copies, since Point is a struct, and
            // patOther is left unchanged. AddRange keeps duplicates, and the count below includes
            // each copy; merged and Kind are not touched. Rect is set before the ratios and
            // density are derived from it. For example, a rectangle 10 wide and 20 high gives
            // ratioV 2 and ratioH 0.5, and 50 points give density 50 / 200 * 100 = 25.
            Rect = rect;
            // calcolo ratioV e H
            ratioV = Math.Round((double)rect.Height / (double)rect.Width, 2);
            // Both divisions are done in double, so a zero width or height gives Infinity or NaN,
            // not an exception.
            ratioH = Math.Round((double)rect.Width / (double)rect.Height, 2);
            // calcolo density = total pixel bn/ rectangle area
            density = Math.Round(((double)PointList.Count / (double)(rect.Width * rect.Height)) * 100, 0);
        }
        #endregion

        #region Enum KindType
        /// <summary>
        /// Enum dei tipi di pattern conosciuti
        /// </summary>
        public enum KindType {
            /// <summary>
            /// Members take the implicit values 0 to 4 in this order. Inserting or reordering
            /// members changes the integer behind each name.
            /// </summary>
            RUMORE,
            LINEAORIZ,
            LINEAVERT,
            FONT,
            SCONOSCIUTO
        };
        #endregion
    }
    #endregion
    #region Class LineBlack --------------------------------------
    /// <summary>
    /// Linea nera individuata visitando pixel per pixel
    /// </summary>
    internal class LineBlack {
        /// <summary>
        /// Ordinata partenza
        /// </summary>
        public int y1;
        /// <summary>
        /// Ordinata arrivo
        /// </summary>
        public int y2;
        /// <summary>
        /// Ascissa partenza
        /// </summary>
        public int x1;
        /// <summary>
        /// Ascissa arrivo
        /// </summary>
        public int x2;
        /// <summary>
        /// Contatore
        /// </summary>
        public int counter;
    }
    #endregion

    #region Class PointRegion --------------------------------------
    /// <summary>
    /// PointRegion è una point che ha associata la propria region 3x3 e 5x5
    /// </summary>
    internal class PointRegion {
        #region Fields ---------------------------------------------------------------
        /// <summary>
        /// Point di PointRegion
        /// </summary>
        public Point point;
        /// <summary>
        /// Region 3x3 di pointRegion
        /// </summary>
        public string region3x3;
        /// <summary>
        /// Region 5x5 di pointRegion
        /// </summary>
        public string region5x5;
        #endregion
        #region Constructors ---------------------------------------------------------
        /// <summary>
        /// Constructor di default che azzera il X,Y
        /// </summary>
        public PointRegion() {
            // The origin, with all-white regions of 9 and 25 characters, matching the mask
            // lengths.
            point = new Point(0, 0);
            region3x3 = MaskBits.Bianco3x3;
            region5x5 = MaskBits.Bianco5x5;
        }
        /// <summary>
        /// Constructor da Point
        /// </summary>
        /// <param name="punto">Point in cui recuperare il X,Y</param>
        /// <param name="region3x3value">Mask 3x3</param>
        /// <param name="region5x5value">Mask 5x5</param>
        public PointRegion(Point punto, string region3x3value, string region5x5value) {
            // Copies the coordinates and stores the region strings exactly as given. Nothing here
            // checks their length or characters against the 9- and 25-character mask format.
            point = new Point(punto.X, punto.Y);
            region3x3 = region3x3value;
            region5x5 = region5x5value;
        }
        #endregion
    }
    #endregion
}
