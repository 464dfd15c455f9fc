/*
 * Turns a short string into a fixed 75-letter code and back. StrEncode pads the input with random
 * digits into a 25-character block that ends with a two-digit length. It then shifts each
 * character by an amount that depends on its position and writes each shifted code as three
 * letters from a ten-letter table. StrDecode undoes these steps in reverse order. The two methods
 * share the layout, the table and the shift formula, so a change to one must be matched in the
 * other.
 */
using System;

namespace FingerClient
{
    /// <summary>
    /// 编码解码方法
    /// </summary>
    public static class CEnCode
    {
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="str">要加密的数据，20位以下</param>
        /// <returns>加密数据，固定75长</returns>
        public static string StrEncode(string str)
        {
            // Blank input or input longer than 20 characters yields an empty string instead of a
            // 75-letter code, so callers send an empty parameter in those cases.
            if (str.Trim() == string.Empty) return string.Empty;
            if (str.Length > 20) return string.Empty;
            string[] desc = { "A", "F", "G", "X", "S", "V", "K", "U", "B", "T" };
            string strlen = str.Length.ToString();
            // The random filler makes each call give a different code for the same input; Next(9)
            // returns digits 0 to 8.
            Random rd = new Random();
            while (str.Length < 20)
            {
                str = str + rd.Next(9).ToString();
            }
            // Two random digits go in front, so the real data starts at index 2, which is where
            // StrDecode reads it from.
            for (int i = 0; i < 2; i++)
            {
                str = rd.Next(9).ToString() + str;
            }
            while (strlen.Length < 2)
            {
                strlen = "0" + strlen;
            }

            // The block is now 25 characters: 2 filler digits, 20 of data plus padding, 2 length
            // digits at index 22 and 1 filler digit; for "123" the length part is "03".
            str = str + strlen + rd.Next(9);
            string strTemp = string.Empty;
            for (int i = 0; i < str.Length; i++)
            {
                // With str.Length fixed at 25 the shift is 2i - 31, running from -31 at index 0 to
                // +17 at index 24; for example '5' (code 53) at index 0 becomes code 22.
                strTemp += (char)(str[i] + (2 * i - str.Length - 6));
            }
            string strResult = string.Empty;
            string tempPer;
            for (int i = 0; i < strTemp.Length; i++)
            {
                tempPer = Convert.ToString((int)strTemp[i]);
                // Each code is written as exactly three decimal digits, so 22 becomes "022" and
                // maps to desc[0], desc[2], desc[2], giving "AGG"; character codes below 1000 give
                // 25 × 3 = 75 letters.
                while (tempPer.Length < 3)
                {
                    tempPer = "0" + tempPer;
                }
                strResult += desc[int.Parse(tempPer.Substring(0, 1))] + desc[int.Parse(tempPer.Substring(1, 1))] + desc[int.Parse(tempPer.Substring(2, 1))];
            }
            return strResult;
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="str">75位加密字符串</param>
        /// <returns>原始数据</returns>
        public static string StrDecode(string str)
        {
            str = str.Trim();
            // Only the 75-letter length that StrEncode produces is accepted; any other length
            // returns an empty string, while any exception inside the try returns "-1".
            if (str.Length != 75) return string.Empty;
            try
            {
                string[] desc = { "A", "F", "G", "X", "S", "V", "K", "U", "B", "T" };
                string strTemp = string.Empty;
                string strGetPer = string.Empty;
                for (int i = 0; i < str.Length; i = i + 3)
                {
                    int index1 = 0;
                    int index2 = 0;
                    int index3 = 0;
                    // A letter not in the table leaves its index at 0 rather than failing.
                    for (int j = 0; j < desc.Length; j++)
                    {
                        if (str[i].ToString() == desc[j])
                        {
                            index1 = j;
                            break;
                        }
                    }
                    for (int j = 0; j < desc.Length; j++)
                    {
                        if (str[i + 1].ToString() == desc[j])
                        {
                            index2 = j;
                            break;
                        }
                    }
                    for (int j = 0; j < desc.Length; j++)
                    {
                        if (str[i + 2].ToString() == desc[j])
                        {
                            index3 = j;
                            break;
                        }
                    }
                    strGetPer = index1.ToString() + index2.ToString() + index3.ToString();
                    // Stripping leading zeros turns "022" back into 22; a triple whose digits are
                    // all zero becomes an empty string, int.Parse throws, and the method returns
                    // "-1".
                    strGetPer = strGetPer.TrimStart('0');
                    strTemp += (char)int.Parse(strGetPer);
                }
                string strResult = string.Empty;
                for (int i = 0; i < strTemp.Length; i++)
                {
                    // Reverses the encoder's shift with the same formula; strTemp.Length is 25
                    // here, just as str.Length was in StrEncode.
                    strResult += (char)(strTemp[i] - (2 * i - strTemp.Length - 6));
                }
                string strOrginlen;
                // Indexes 22 and 23 hold the zero-padded original length, so "03" becomes 3 and
                // Substring(2, 3) returns the data after the two leading filler digits.
                strOrginlen = strResult.Substring(22, 2);
                strOrginlen = strOrginlen.TrimStart('0');
                return strResult.Substring(2, int.Parse(strOrginlen));
            }
            catch
            {
                return "-1";
            }
        }
    }
}
