/*
 * Wraps native filter and string-encryption entry points in SPDCoreWrp.dll and builds two fixed
 * filter chains on top of them. SPDEncodeFilter runs text through FLATE and then Base64, and
 * SPDDecodeFilter applies Base64 decoding and then FLATE decoding, the reverse order. Both pass
 * the native call an array of filter IDs from FilterParam, whose decode IDs run from 0 to 11 and
 * encode IDs from 12 to 34. Output goes into the caller's StringBuilder, and the size is passed by
 * reference.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace SyvaVel.Model
{
    public static class SPDCore
    {
        /// <summary>
        /// A bare file name, so Windows finds the DLL through its normal search order when the
        /// first call loads it.
        /// </summary>
        private const string DLL_PATH = "SPDCoreWrp.dll";

        // unitFilter.cs
        [DllImport(DLL_PATH, CallingConvention=CallingConvention.StdCall)]
        public static extern bool SPDFilter (string srcList, int srcSize, StringBuilder dstList, ref int dstSize, ref int filters, int filterCount);

        // unitAESFilter.cs
        [DllImport(DLL_PATH, CallingConvention=CallingConvention.StdCall)]
        public static extern bool SPDEncryptString (string inputStr, int inputSize, StringBuilder outputStr, ref int outputSize, int saltLength);

        /// <summary>
        /// Same shape as SPDEncryptString: input text and its size, a StringBuilder for the output
        /// with its size by reference, and a salt length.
        /// </summary>
        [DllImport(DLL_PATH, CallingConvention=CallingConvention.StdCall)]
        public static extern bool SPDDecryptString(string inputStr, int inputSize, StringBuilder outputStr, ref int outputSize, int saltLength);


        // public

        public static bool SPDEncodeFilter(string srcStr, int srcSize, StringBuilder dstStr, ref int dstSize)
        {
            // The method name is looked up through reflection on every call, once for START and
            // again for END.
            Log.TRACE("SPDCore", System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            bool _result = true; 

            // DLLへの引数用
            int[] filterInt =
            {
                FilterParam.EncodeFilter_FLATE, // エンコードのフィルターを指定
                FilterParam.EncodeFilter_Base64, // 外殻フィルターを指定
            };
            
            // ref filterInt[0] passes the address of the first ID, together with the count 2, so
            // the native side gets both entries in their listed order: FLATE (16) first, then
            // Base64 (23). Because dstSize is by reference, any size the call writes back reaches
            // the caller.
            _result = SPDFilter(srcStr, srcSize, dstStr, ref dstSize, ref filterInt[0], filterInt.Count());


            Log.TRACE("SPDCore", System.Reflection.MethodBase.GetCurrentMethod().Name, "END");

            return _result;
        }

        public static bool SPDDecodeFilter(string srcStr, int srcSize, StringBuilder dstStr, ref int dstSize)
        {
            Log.TRACE("SPDCore", System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            bool _result = true;            
            
            // DLLへの引数用
            int[] filterInt =
            {
                FilterParam.DecodeFilter_Base64, // 外殻フィルターを指定
                FilterParam.DecodeFilter_FLATE, // デコードのフィルターを指定
            };

            // Reverses the encode chain: Base64 decoding (11) runs first, then FLATE decoding (4).
            _result = SPDFilter(srcStr, srcSize, dstStr, ref dstSize, ref filterInt[0], filterInt.Count());

            Log.TRACE("SPDCore", System.Reflection.MethodBase.GetCurrentMethod().Name, "END");

            return _result;
        }
    }


    /// <summary>
    /// Maps filter kinds to the integer IDs that SPDFilter takes. For the twelve kinds that exist
    /// in both directions, the encode ID is the decode ID plus 12: FLATE is 4 and 16, Base64 is 11
    /// and 23.
    /// </summary>
    public class FilterParam
    {
        // 暗号解除

        /* 
        PDF フィルタ -> string
        0:ASCII85デコードフィルタ，
        1:ASCII16デコードフィルタ，
        2:CCITTデコードフィルタ，
        3:DCTデコードフィルタ，
        4:FLATEデコードフィルタ，
        5:JBIG2デコードフィルタ，
        6:LZWデコードフィルタ，
        7:RunLengthデコードフィルタ，
        8:JPXデコードフィルタ，
        9:Cryptデコードフィルタ，
        10:Noneデコードフィルタ，(出力がNull)
        11:Base64デコードフィルタ
         */

        public const int DecodeFilter_ASCII85 = 0;
        public const int DecodeFilter_ASCIIHex = 1;
        public const int DecodeFilter_CCITTFax = 2;
        public const int DecodeFilter_DCT = 3;
        public const int DecodeFilter_FLATE = 4;
        public const int DecodeFilter_JBIG2 = 5;
        public const int DecodeFilter_LZW = 6;
        public const int DecodeFilter_RunLength = 7;
        public const int DecodeFilter_JPX = 8;
        public const int DecodeFilter_Crypt = 9; 
        public const int DecodeFilter_None = 10;
        public const int DecodeFilter_Base64 = 11;



        // 暗号

        /*
        PDF フィルタ -> string
        12:ASCII85エンコードフィルタ，
        13:ASCII16エンコードフィルタ，
        14:CCITTエンコードフィルタ，
        15:DCTエンコードフィルタ，
        16:FLATEエンコードフィルタ，
        17:JBIG2エンコードフィルタ，
        18:LZWエンコードフィルタ，
        19:RunLengthエンコードフィルタ，
        20:JPXエンコードフィルタ，
        21:Cryptエンコードフィルタ，
        22:Noneエンコードフィルタ，(出力はそのままの文字列)
        23:Base64エンコードフィルタ


        24:ImageScalerNearestH : イメージスケールフィルタ-Nearest方式(Horizontal)，
        25:ImageScalerLinearH : イメージスケールフィルタ-Linear方式(Horizontal)，
        26:ImageScalerCubicH : イメージスケールフィルタ-Cubic方式(Horizontal)，
        27:ImageScalerLanczosH : イメージスケールフィルタ-Lanczos方式(Horizontal)，
        28:ImageScalerNearestV : イメージスケールフィルタ-Nearest方式(Vertical)，
        29:ImageScalerLinearV : イメージスケールフィルタ-Linear方式(Vertical)，
        30:ImageScalerCubicV : イメージスケールフィルタ-Cubic方式(Vertical)，
        31:ImageScalerLanczosV : イメージスケールフィルタ-Lanczos方式(Vertical)，
        32:ImageNormalize : イメージ正規化フィルタ，
        33:ImageBitmap : イメージ２値化フィルタ，
        34:ImageColorTransform : イメージカラー変換フィルタ．
        */

        public const int EncodeFilter_ASCII85 = 12;
        public const int EncodeFilter_ASCIIHex = 13;
        public const int EncodeFilter_CCITTFax = 14;
        public const int EncodeFilter_DCT = 15;
        public const int EncodeFilter_FLATE = 16;
        public const int EncodeFilter_JBIG2 = 17;
        public const int EncodeFilter_LZW = 18;
        public const int EncodeFilter_RunLength = 19;
        public const int EncodeFilter_JPX = 20;
        public const int EncodeFilter_Crypt = 21;
        public const int EncodeFilter_None = 22;
        public const int EncodeFilter_Base64 = 23;
        /// <summary>
        /// IDs 24 to 34 are image operations with no decode partner, which is why only the encode
        /// range goes past 23.
        /// </summary>
        public const int EncodeFilter_ImageScalerNearestH = 24;
        public const int EncodeFilter_ImageScalerLinearH = 25;
        public const int EncodeFilter_ImageScalerCubicH = 26;
        public const int EncodeFilter_ImageScalerLanczosH = 27;
        public const int EncodeFilter_ImageScalerNearestV = 28;
        public const int EncodeFilter_ImageScalerLinearV = 29;
        public const int EncodeFilter_ImageScalerCubicV = 30;
        public const int EncodeFilter_ImageScalerLanczosV = 31;
        public const int EncodeFilter_ImageNormalize = 32;
        public const int EncodeFilter_ImageBitmap = 33;
        public const int EncodeFilter_ImageColorTransform = 34;
    }
}
