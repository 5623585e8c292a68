/*
 * Static tables that pair integers for each output setting, plus an ordered array of ICC profile
 * paths taken from Define. Each list is built from Macro.NEW_ResourceMap calls, each taking two
 * integers, and every table is created once when the class is first touched. Because the fields
 * are public, static and mutable, every reader shares the same list instances, and a change made
 * anywhere is seen everywhere. In most lists the second argument climbs with list position, but
 * several lists break that pattern, start at 1, reuse one first argument, or hold plain numbers.
 * Code that relates position to the second argument therefore has to check each list.
 */
namespace SyvaVel.Model
{
	using SyvaVel.LangResource;
	using System.Collections.Generic;

	public static class ParamDefResourceMap
	{
		/// <summary>
		/// Six entries whose first arguments 130 to 135 and second arguments 0 to 5 rise together,
		/// so here list index and second argument agree; index 4 holds 134 paired with 4.
		/// </summary>
		public static List<ResourceMap> PDFVersion = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(130, 0),
			Macro.NEW_ResourceMap(131, 1),
			Macro.NEW_ResourceMap(132, 2),
			Macro.NEW_ResourceMap(133, 3),
			Macro.NEW_ResourceMap(134, 4),
			Macro.NEW_ResourceMap(135, 5)
		};

		/// <summary>
		/// The first entry pairs 144 with 0 ahead of 141 to 143, so the list is ordered by the
		/// second argument, not by the first.
		/// </summary>
		public static List<ResourceMap> OutputPath = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(144, 0),
			Macro.NEW_ResourceMap(141, 1),
			Macro.NEW_ResourceMap(142, 2),
			Macro.NEW_ResourceMap(143, 3)
		};

		/// <summary>
		/// The entry with second argument 3 sits at index 2 and the one with 2 sits at index 3.
		/// Looking up by position and looking up by second argument give different entries for
		/// these two.
		/// </summary>
		public static List<ResourceMap> OverWriteType = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(146, 0),
			Macro.NEW_ResourceMap(147, 1),
			Macro.NEW_ResourceMap(149, 3),
			Macro.NEW_ResourceMap(148, 2)
		};

		/// <summary>
		/// Four entries, 152 to 155 paired with 0 to 3, with index equal to second argument.
		/// </summary>
		public static List<ResourceMap> AddNameDate = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(152, 0),
			Macro.NEW_ResourceMap(153, 1),
			Macro.NEW_ResourceMap(154, 2),
			Macro.NEW_ResourceMap(155, 3)
		};

		/// <summary>
		/// Two entries, 0 and 1, in first-argument order 137 then 138.
		/// </summary>
		public static List<ResourceMap> ColorType = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(137, 0),
			Macro.NEW_ResourceMap(138, 1)
		};

		public static List<ResourceMap> PDFObjectCompressionType = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(250, 0),
			Macro.NEW_ResourceMap(251, 1),
			Macro.NEW_ResourceMap(252, 2)
		};

		public static List<ResourceMap> DownsamplingMethod = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(243, 0),
			Macro.NEW_ResourceMap(244, 1),
			Macro.NEW_ResourceMap(245, 2),
			Macro.NEW_ResourceMap(246, 3)
		};

		public static List<ResourceMap> ColorCompressionMethod = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(229, 0),
			Macro.NEW_ResourceMap(230, 1),
			Macro.NEW_ResourceMap(231, 2),
			Macro.NEW_ResourceMap(232, 3),
			Macro.NEW_ResourceMap(233, 4)
		};

		public static List<ResourceMap> MonoCompressionMethod = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(236, 0),
			Macro.NEW_ResourceMap(237, 1),
			Macro.NEW_ResourceMap(238, 2),
			Macro.NEW_ResourceMap(239, 3),
			Macro.NEW_ResourceMap(240, 4),
			Macro.NEW_ResourceMap(241, 5)
		};

		/// <summary>
		/// Every entry uses 2000 as its first argument, so only the second argument tells entries
		/// apart. The second arguments jump from 2 to 10, so index 2 holds 10 and index 4 holds 12;
		/// position is not the value.
		/// </summary>
		public static List<ResourceMap> Predictor = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(2000, 1),
			Macro.NEW_ResourceMap(2000, 2),
			Macro.NEW_ResourceMap(2000, 10),
			Macro.NEW_ResourceMap(2000, 11),
			Macro.NEW_ResourceMap(2000, 12),
			Macro.NEW_ResourceMap(2000, 13),
			Macro.NEW_ResourceMap(2000, 14),
			Macro.NEW_ResourceMap(2000, 15)
		};

		public static List<ResourceMap> EmbeddedFontsType = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(256, 0),
			Macro.NEW_ResourceMap(257, 1),
			Macro.NEW_ResourceMap(258, 2),
			Macro.NEW_ResourceMap(259, 3)
		};

		/// <summary>
		/// First arguments descend, 263 then 262, while second arguments ascend 0 then 1.
		/// </summary>
		public static List<ResourceMap> OptimizeRegion = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(263, 0),
			Macro.NEW_ResourceMap(262, 1)
		};

		public static List<ResourceMap> SecurityType = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(269, 0),
			Macro.NEW_ResourceMap(270, 1),
			Macro.NEW_ResourceMap(271, 2)
		};

		/// <summary>
		/// As in Predictor, every entry shares first argument 2000 and differs only in the second,
		/// 0 to 2.
		/// </summary>
		public static List<ResourceMap> CRLValidateMode = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(2000, 0),
			Macro.NEW_ResourceMap(2000, 1),
			Macro.NEW_ResourceMap(2000, 2)
		};

		/// <summary>
		/// Both entries share first argument 2000 and are told apart only by 0 and 1.
		/// </summary>
		public static List<ResourceMap> ValidateErrorHandling = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(2000, 0),
			Macro.NEW_ResourceMap(2000, 1)
		};

		public static List<ResourceMap> EncryptLevel = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(289, 0),
			Macro.NEW_ResourceMap(290, 1),
			Macro.NEW_ResourceMap(291, 2)
		};

		public static List<ResourceMap> EncryptContent = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(293, 0),
			Macro.NEW_ResourceMap(294, 1)
		};

		/// <summary>
		/// The second arguments stay in order 0 to 2, but the first arguments run 296, 298, 297.
		/// </summary>
		public static List<ResourceMap> PrintPermission = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(296, 0),
			Macro.NEW_ResourceMap(298, 1),
			Macro.NEW_ResourceMap(297, 2)
		};

		/// <summary>
		/// Five entries, 300 to 304 paired with 0 to 4.
		/// </summary>
		public static List<ResourceMap> EditPermission = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(300, 0),
			Macro.NEW_ResourceMap(301, 1),
			Macro.NEW_ResourceMap(302, 2),
			Macro.NEW_ResourceMap(303, 3),
			Macro.NEW_ResourceMap(304, 4)
		};

		public static List<ResourceMap> WatermarkType = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(178, 0),
			Macro.NEW_ResourceMap(179, 1),
			Macro.NEW_ResourceMap(180, 2),
			Macro.NEW_ResourceMap(181, 3)
		};

		/// <summary>
		/// First arguments descend, 201 with 0 and 200 with 1.
		/// </summary>
		public static List<ResourceMap> WatermarkForeground = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(201, 0),
			Macro.NEW_ResourceMap(200, 1)
		};

		/// <summary>
		/// Nine entries, 203 to 211 paired with 0 to 8, with index equal to second argument.
		/// </summary>
		public static List<ResourceMap> WatermarkBasePosition = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(203, 0),
			Macro.NEW_ResourceMap(204, 1),
			Macro.NEW_ResourceMap(205, 2),
			Macro.NEW_ResourceMap(206, 3),
			Macro.NEW_ResourceMap(207, 4),
			Macro.NEW_ResourceMap(208, 5),
			Macro.NEW_ResourceMap(209, 6),
			Macro.NEW_ResourceMap(210, 7),
			Macro.NEW_ResourceMap(211, 8)
		};

		/// <summary>
		/// Second arguments run 0 to 3, but the first arguments run 188, 190, 189, 191.
		/// </summary>
		public static List<ResourceMap> TextWmFontStyle = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(188, 0),
			Macro.NEW_ResourceMap(190, 1),
			Macro.NEW_ResourceMap(189, 2),
			Macro.NEW_ResourceMap(191, 3)
		};

		/// <summary>
		/// Four entries, 460 to 463 paired with 0 to 3.
		/// </summary>
		public static List<ResourceMap> CreationPolicy = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(460, 0),
			Macro.NEW_ResourceMap(461, 1),
			Macro.NEW_ResourceMap(462, 2),
			Macro.NEW_ResourceMap(463, 3)
		};

		/// <summary>
		/// Twenty-three entries with second arguments 1 to 23, not starting at 0, so index equals
		/// value minus one; index 0 holds 414 with 1 and index 22 holds 436 with 23.
		/// </summary>
		public static List<ResourceMap> TimeZone = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(414, 1),
			Macro.NEW_ResourceMap(415, 2),
			Macro.NEW_ResourceMap(416, 3),
			Macro.NEW_ResourceMap(417, 4),
			Macro.NEW_ResourceMap(418, 5),
			Macro.NEW_ResourceMap(419, 6),
			Macro.NEW_ResourceMap(420, 7),
			Macro.NEW_ResourceMap(421, 8),
			Macro.NEW_ResourceMap(422, 9),
			Macro.NEW_ResourceMap(423, 10),
			Macro.NEW_ResourceMap(424, 11),
			Macro.NEW_ResourceMap(425, 12),
			Macro.NEW_ResourceMap(426, 13),
			Macro.NEW_ResourceMap(427, 14),
			Macro.NEW_ResourceMap(428, 15),
			Macro.NEW_ResourceMap(429, 16),
			Macro.NEW_ResourceMap(430, 17),
			Macro.NEW_ResourceMap(431, 18),
			Macro.NEW_ResourceMap(432, 19),
			Macro.NEW_ResourceMap(433, 20),
			Macro.NEW_ResourceMap(434, 21),
			Macro.NEW_ResourceMap(435, 22),
			Macro.NEW_ResourceMap(436, 23)
		};

		/// <summary>
		/// Second arguments start at 1, so index 0 holds 401 paired with 1.
		/// </summary>
		public static List<ResourceMap> ImprintType = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(401, 1),
			Macro.NEW_ResourceMap(402, 2),
			Macro.NEW_ResourceMap(403, 3)
		};

		/// <summary>
		/// Also starts at 1: index 2 holds 408 paired with 3.
		/// </summary>
		public static List<ResourceMap> ImprintTransparency = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(406, 1),
			Macro.NEW_ResourceMap(407, 2),
			Macro.NEW_ResourceMap(408, 3)
		};

		/// <summary>
		/// Fifteen entries with second arguments 1 to 15, again one above their index.
		/// </summary>
		public static List<ResourceMap> DateFormat = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(439, 1),
			Macro.NEW_ResourceMap(440, 2),
			Macro.NEW_ResourceMap(441, 3),
			Macro.NEW_ResourceMap(442, 4),
			Macro.NEW_ResourceMap(443, 5),
			Macro.NEW_ResourceMap(444, 6),
			Macro.NEW_ResourceMap(445, 7),
			Macro.NEW_ResourceMap(446, 8),
			Macro.NEW_ResourceMap(447, 9),
			Macro.NEW_ResourceMap(448, 10),
			Macro.NEW_ResourceMap(449, 11),
			Macro.NEW_ResourceMap(450, 12),
			Macro.NEW_ResourceMap(451, 13),
			Macro.NEW_ResourceMap(452, 14),
			Macro.NEW_ResourceMap(453, 15)
		};

		/// <summary>
		/// Second arguments 1 to 4, one above their index.
		/// </summary>
		public static List<ResourceMap> TimeFormat = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(455, 1),
			Macro.NEW_ResourceMap(456, 2),
			Macro.NEW_ResourceMap(457, 3),
			Macro.NEW_ResourceMap(458, 4)
		};

		/// <summary>
		/// Six entries, 350 to 355 paired with 0 to 5.
		/// </summary>
		public static List<ResourceMap> PageMode = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(350, 0),
			Macro.NEW_ResourceMap(351, 1),
			Macro.NEW_ResourceMap(352, 2),
			Macro.NEW_ResourceMap(353, 3),
			Macro.NEW_ResourceMap(354, 4),
			Macro.NEW_ResourceMap(355, 5)
		};

		/// <summary>
		/// The second arguments are 0, -1 and -2, then the numbers 25 through 1000 in uneven steps.
		/// Index 3 holds 25 and index 6 holds 100, so no arithmetic links index and value, and a
		/// lookup by value has to search the list.
		/// </summary>
		public static List<ResourceMap> Zoom = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(358, 0),
			Macro.NEW_ResourceMap(359, -1),
			Macro.NEW_ResourceMap(360, -2),
			Macro.NEW_ResourceMap(361, 25),
			Macro.NEW_ResourceMap(362, 50),
			Macro.NEW_ResourceMap(363, 75),
			Macro.NEW_ResourceMap(364, 100),
			Macro.NEW_ResourceMap(365, 125),
			Macro.NEW_ResourceMap(366, 150),
			Macro.NEW_ResourceMap(367, 200),
			Macro.NEW_ResourceMap(368, 300),
			Macro.NEW_ResourceMap(369, 400),
			Macro.NEW_ResourceMap(370, 500),
			Macro.NEW_ResourceMap(371, 750),
			Macro.NEW_ResourceMap(372, 1000)
		};

		/// <summary>
		/// After index 2, the entry with second argument 5 sits at index 3, ahead of 3 and 4 at
		/// indexes 4 and 5, and 6 comes last. Index and second argument differ for indexes 3 to 5.
		/// </summary>
		public static List<ResourceMap> PageLayout = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(374, 0),
			Macro.NEW_ResourceMap(375, 1),
			Macro.NEW_ResourceMap(376, 2),
			Macro.NEW_ResourceMap(379, 5),
			Macro.NEW_ResourceMap(377, 3),
			Macro.NEW_ResourceMap(378, 4),
			Macro.NEW_ResourceMap(380, 6)
		};

		/// <summary>
		/// Four entries, 386 to 389 paired with 0 to 3.
		/// </summary>
		public static List<ResourceMap> Duplex = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(386, 0),
			Macro.NEW_ResourceMap(387, 1),
			Macro.NEW_ResourceMap(388, 2),
			Macro.NEW_ResourceMap(389, 3)
		};

		/// <summary>
		/// Six entries, 317 to 322 paired with 0 to 5.
		/// </summary>
		public static List<ResourceMap> StandardType = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(317, 0),
			Macro.NEW_ResourceMap(318, 1),
			Macro.NEW_ResourceMap(319, 2),
			Macro.NEW_ResourceMap(320, 3),
			Macro.NEW_ResourceMap(321, 4),
			Macro.NEW_ResourceMap(322, 5)
		};

		public static List<ResourceMap> NotComplientHandling = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(326, 0),
			Macro.NEW_ResourceMap(327, 1)
		};

		/// <summary>
		/// Eighteen entries with second arguments 0 to 17, the same count as the paths in
		/// IccProfileMap, so any of these second arguments is a valid index into that array.
		/// </summary>
		public static List<ResourceMap> OutputIntent = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(329, 0),
			Macro.NEW_ResourceMap(330, 1),
			Macro.NEW_ResourceMap(331, 2),
			Macro.NEW_ResourceMap(332, 3),
			Macro.NEW_ResourceMap(333, 4),
			Macro.NEW_ResourceMap(334, 5),
			Macro.NEW_ResourceMap(335, 6),
			Macro.NEW_ResourceMap(336, 7),
			Macro.NEW_ResourceMap(337, 8),
			Macro.NEW_ResourceMap(338, 9),
			Macro.NEW_ResourceMap(339, 10),
			Macro.NEW_ResourceMap(340, 11),
			Macro.NEW_ResourceMap(341, 12),
			Macro.NEW_ResourceMap(342, 13),
			Macro.NEW_ResourceMap(343, 14),
			Macro.NEW_ResourceMap(344, 15),
			Macro.NEW_ResourceMap(345, 16),
			Macro.NEW_ResourceMap(346, 17)
		};

		/// <summary>
		/// Two entries, 511 with 0 and 512 with 1.
		/// </summary>
		public static List<ResourceMap> Silent = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(511, 0),
			Macro.NEW_ResourceMap(512, 1)
		};

		public static List<ResourceMap> Orientation = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(166, 0),
			Macro.NEW_ResourceMap(167, 1)
		};

		/// <summary>
		/// The second arguments are the numbers 72 to 2400 themselves rather than positions, so
		/// index 3 holds 300, and a match by value must search the list.
		/// </summary>
		public static List<ResourceMap> Resolution = new List<ResourceMap>
		{
			Macro.NEW_ResourceMap(491, 72),
			Macro.NEW_ResourceMap(492, 96),
			Macro.NEW_ResourceMap(493, 150),
			Macro.NEW_ResourceMap(494, 300),
			Macro.NEW_ResourceMap(495, 600),
			Macro.NEW_ResourceMap(496, 1200),
			Macro.NEW_ResourceMap(497, 2400)
		};

		/// <summary>
		/// Eighteen Define paths where position is the only key. Inserting or reordering an entry
		/// shifts every later index, including any index taken from OutputIntent's 0 to 17.
		/// </summary>
		public static string[] IccProfileMap = new string[]
		{
			Define.sRGBPath,
			Define.AdobeRGB1998Path,
			Define.AppleRGBPath,
			Define.ColorMatchRGBPath,
			Define.USWebCoatedSWOPv2Path,
			Define.USWebUncoatedv2Path,
			Define.CoatedGRACoL2006Path,
			Define.WebCoatedSWOPGrade3PaperPath,
			Define.WebCoatedSWOPGrade5PaperPath,
			Define.CoatedFOGRA27Path,
			Define.WebCoatedFOGRA28Path,
			Define.UncoatedFOGRA29Path,
			Define.CoatedFOGRA39Path,
			Define.JapanWebCoatedAdPath,
			Define.JapanColor2001CoatedPath,
			Define.JapanColor2001UncoatedPath,
			Define.JapanColor2002NewspaperPath,
			Define.JapanColor2003P158WebCoatedPath
		};
	}
}
