/*
 * Translates between a packed uint permission word and UI choices. Two print bits map to three
 * print levels, four edit bits map to five edit levels, and the single bits 0x10 and 0x200 map to
 * copy and accessibility switches. Each Set method changes only the bits of its own group and
 * returns the new word. p is passed by value, so callers must keep the returned result. Get
 * methods map any bit combination they don't recognise to the "not allowed" index. Every bit is
 * cleared through SetBitFlagZero and set with OR.
 */
using System;

namespace SyvaVel.Model
{
    public static class SPDPermissionUtility
    {
        /// <summary>
        /// Any nonzero value, negatives such as -1 included, counts as true; only 0 gives false.
        /// </summary>
        public static bool ConvertIntToBool(int intVal)
        {
            if (intVal == 0)
            {
                return false;
            }
            else
            {
                // 処理系依存にならないように int => 1
                return true;
            }
        }

        /// <summary>
        /// Always yields exactly 1 or 0, so the result can be compared with 1 directly.
        /// </summary>
        public static int ConvertBoolToInt(bool boolVal)
        {
            if(boolVal == true)
            {
                // 処理系依存にならないように true => 1
                return 1;
            }
            else
            {
                return 0;
            }
        }

        #region Get/Set Permission Index

        /// <summary>
        /// Reads only the two print bits and ignores the rest of p. Neither bit set gives
        /// PrintNotAllowed, kAllowFaithfulPrintRendering alone gives LowResolutionPrint, and both
        /// give FaithfulPrint. kAllowPrintingAtHighResolution without the faithful bit matches no
        /// branch and falls through to PrintNotAllowed.
        /// </summary>
        public static int GetPrintPermissionIndex(uint p)
        {
            // 0x00:印刷を許可しない
            if(((p & (uint)PrintPermissionStatus.kAllowFaithfulPrintRendering) == 0) &&
                    ((p & (uint)PrintPermissionStatus.kAllowPrintingAtHighResolution) == 0))
            {
                return (int)PrintDefinition.PrintNotAllowed;
            }


            // 0x01:0x0: 不鮮明な印刷（低品位印刷）を許可する
            if(((p & (uint)PrintPermissionStatus.kAllowFaithfulPrintRendering) != 0) && ((p & (uint)PrintPermissionStatus.kAllowPrintingAtHighResolution) == 0))
            {
                return (int)PrintDefinition.LowResolutionPrint;
            }

            // 0x02: 0x4: フルカラーまたはグレースケールで、高解像度の印刷を許可する
            if (((p & (uint)PrintPermissionStatus.kAllowFaithfulPrintRendering) != 0) && ((p & (uint)PrintPermissionStatus.kAllowPrintingAtHighResolution) != 0))
            {
                return (int)PrintDefinition.FaithfulPrint;
            }
            
            
            return (int)PrintDefinition.PrintNotAllowed; // デフォルト値 = Define.DEFAULT_PERMISSION の印刷を許可しない or サーバ側に値なしの場合も Define.DEFAULT_PERMISSION だから
        }

        // p: pacePermission
        // definitionListPosition : 選択index ( 0 ~ 1 )
        public static uint SetPrintPermissionIndex(int index, uint p)
        {
            switch (index)
            {
                // 0x00
                case (int)PrintDefinition.PrintNotAllowed:
                    {
                        p = SetBitFlagZero(p, (int)PrintPermissionStatus.kAllowFaithfulPrintRendering);
                        p = SetBitFlagZero(p, (int)PrintPermissionStatus.kAllowPrintingAtHighResolution);
                    }

                    break;

                // 0x01
                case (int)PrintDefinition.LowResolutionPrint:
                    {
                        // OR sets the faithful bit whatever its old value; the high-resolution bit
                        // is then cleared, which gives the low-resolution pattern.
                        p |= (uint)PrintPermissionStatus.kAllowFaithfulPrintRendering;
                        p = SetBitFlagZero(p, (int)PrintPermissionStatus.kAllowPrintingAtHighResolution);
                    }
                    break;

                // 0x02
                case (int)PrintDefinition.FaithfulPrint:
                    {
                        p |= (uint)PrintPermissionStatus.kAllowFaithfulPrintRendering;
                        p |= (uint)PrintPermissionStatus.kAllowPrintingAtHighResolution;
                    }
                    break;

                default:
                    p = SetBitFlagZero(p, (int)PrintPermissionStatus.kAllowFaithfulPrintRendering);
                    p = SetBitFlagZero(p, (int)PrintPermissionStatus.kAllowPrintingAtHighResolution);
                    break;
            }

            return p;
        }


        /// <summary>
        /// Recognises five exact patterns of the four edit bits, each requiring every bit to be on
        /// or off. Any other mix matches none and returns NotAllowEditing, for example
        /// kEditTextWords alone or all four bits set. Bits outside the four are ignored.
        /// </summary>
        public static int GetEditPermissionIndex(uint p)
        {
            // The five tests are mutually exclusive, so their order does not change the result.
            if( ((p & (uint)EditPermissionStatus.kEditTextWords) == 0) &&
                ((p & (uint)EditPermissionStatus.kAddOrModifyTextAnnotations) == 0) &&
                ((p & (uint)EditPermissionStatus.kFormFillIn) == 0) &&
                ((p & (uint)EditPermissionStatus.kEditDocumentAssembly) == 0))
            {
                return (int)EditDefinition.NotAllowEditing;
            }

            if( ((p & (uint)EditPermissionStatus.kEditTextWords) != 0) &&
                ((p & (uint)EditPermissionStatus.kAddOrModifyTextAnnotations) != 0) &&
                ((p & (uint)EditPermissionStatus.kFormFillIn) != 0) &&
                ((p & (uint)EditPermissionStatus.kEditDocumentAssembly) == 0))
            {
                return (int)EditDefinition.FontsColorsUsingTools;
            }

            if( ((p & (uint)EditPermissionStatus.kEditTextWords) == 0) &&
                ((p & (uint)EditPermissionStatus.kAddOrModifyTextAnnotations) != 0) &&
                ((p & (uint)EditPermissionStatus.kFormFillIn) != 0) && // kAddOrModifyTextAnnotations ≦ kFormFillIn なので 処理を組み込んでいない
                ((p & (uint)EditPermissionStatus.kEditDocumentAssembly) == 0))
            {
                return (int)EditDefinition.OtherCommentsFormFields;
            }

            if( ((p & (uint)EditPermissionStatus.kEditTextWords) == 0) &&
                ((p & (uint)EditPermissionStatus.kAddOrModifyTextAnnotations) == 0) &&
                ((p & (uint)EditPermissionStatus.kFormFillIn) != 0) &&
                ((p & (uint)EditPermissionStatus.kEditDocumentAssembly) == 0))
            {
                return (int)EditDefinition.FormFields;
            }

            if( ((p & (uint)EditPermissionStatus.kEditTextWords) == 0) &&
                ((p & (uint)EditPermissionStatus.kAddOrModifyTextAnnotations) == 0) &&
                ((p & (uint)EditPermissionStatus.kFormFillIn) == 0) &&
                ((p & (uint)EditPermissionStatus.kEditDocumentAssembly) != 0))
            {
                return (int)EditDefinition.Assembly;
            }


            return (int)EditDefinition.NotAllowEditing; // デフォルト値 = Define.DEFAULT_PERMISSION の印刷を許可しない or サーバ側に値なし印刷を許可しない or その他の設定で、すべての編集を許可しない
        }

        // p: pacePermission
        // definitionListPosition : 選択index ( 0 ~ 4 )
        public static uint SetEditPermissionIndex(int index, uint p) // for printer-policy
        {
            switch (index)
            {
                // 0x00
                case (int)EditDefinition.NotAllowEditing:
                    {
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditTextWords);
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kAddOrModifyTextAnnotations);
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kFormFillIn);
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditDocumentAssembly);
                    }

                    break;

                // 0x01
                case (int)EditDefinition.FontsColorsUsingTools:
                    {
                        // Text editing also turns on annotations and form fill-in, giving the
                        // three-bit pattern that GetEditPermissionIndex needs for this index.
                        p |= (uint)EditPermissionStatus.kEditTextWords;
                        p |= (uint)EditPermissionStatus.kAddOrModifyTextAnnotations;
                        p |= (uint)EditPermissionStatus.kFormFillIn;
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditDocumentAssembly);
                    }
                    break;

                // 0x02
                case (int)EditDefinition.OtherCommentsFormFields:
                    {
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditTextWords);
                        p |= (uint)EditPermissionStatus.kAddOrModifyTextAnnotations;
                        p |= (uint)EditPermissionStatus.kFormFillIn;
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditDocumentAssembly);
                    }
                    break;

                // 0x03
                case (int)EditDefinition.FormFields:
                    {
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditTextWords);
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kAddOrModifyTextAnnotations);
                        p |= (uint)EditPermissionStatus.kFormFillIn;
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditDocumentAssembly);
                    }
                    break;

                // 0x04
                case (int)EditDefinition.Assembly:
                    {
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditTextWords);
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kAddOrModifyTextAnnotations);
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kFormFillIn);
                        p |= (uint)EditPermissionStatus.kEditDocumentAssembly;
                    }
                    break;

                default:
                    {
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditTextWords);
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kAddOrModifyTextAnnotations);
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kFormFillIn);
                        p = SetBitFlagZero(p, (int)EditPermissionStatus.kEditDocumentAssembly);
                    }
                    break;
            }

            return p;
        }

        #endregion


        #region Permission Status

        // 0x10: コピー
        public static Nullable<bool> GetCopyPermission(uint p)
        {
            // The Nullable return never carries null here, because GetPermissionBoolStatus only
            // returns true or false.
            return GetPermissionBoolStatus(p, 0x10);
        }
        
        public static uint SetCopyPermission(uint p, bool bVal)  // for Printer-Control
        {
            // Changes only bit 0x10: p = 0x210 with false gives 0x200.
            return SetPermissionBoolStatus(p, bVal, 0x10);
        }

        // 0x200: アクセシビリティ
        public static Nullable<bool> GetAccessibilityPermission(uint p)
        {
            return GetPermissionBoolStatus(p, 0x200);
        }
        public static uint SetAccessibilityPermission(uint p, bool bVal) // for printer-policy
        {
            // Changes only bit 0x200: true on p = 0x10 gives 0x210.
            return SetPermissionBoolStatus(p, bVal, 0x200);            
        }

        #endregion


        #region GetSet bool

        /// <summary>
        /// uint &amp; int is evaluated as long, so any int mask works. The result is true when at
        /// least one bit of bitFlag is set: p = 0x10 with mask 0x210 gives true.
        /// </summary>
        public static Nullable<bool> GetPermissionBoolStatus(uint p, int bitFlag)
        {
            if( (p & bitFlag ) != 0)
            {
                return true; // true
            }
            else
            {
                return false; // false
            }
        }

        /// <summary>
        /// true sets every bit of bitFlag and false clears every bit of it; all other bits keep
        /// their values.
        /// </summary>
        public static uint SetPermissionBoolStatus(uint p, bool bVal, int bitFlag) // for printer-policy
        {
            if (bVal == true)
            {
                p |= (uint)bitFlag; // 有効化
            }
            else
            {
                p = SetBitFlagZero(p, bitFlag); // 無効化
            }

            return p;
        }

        // 指定の bitFlag が立っている場合、解除する
        public static uint SetBitFlagZero(uint p, int bitFlag)
        {
            // Clears all bits of bitFlag even when only some are set: p = 0x12 with bitFlag 0x30
            // gives 0x02. When none are set, the AND would leave p unchanged anyway, so the test
            // only skips the write.
            if( (p & bitFlag) != 0)
            {
                // ~bitFlag is the int complement cast back to uint, so ~0x30 becomes 0xFFFFFFCF.
                p &= (uint)~bitFlag;
            }
            
            return p;
        }


        #endregion
    }
}
