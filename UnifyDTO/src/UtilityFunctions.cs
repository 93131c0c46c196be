using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections.Generic;

namespace UnifyDTO
{
    /// <summary>
    /// All members are static, and the private constructor keeps instances from being created.
    /// </summary>
    public sealed class UtilityFunctions
    {
        /// <summary>
        /// Both fields are public, static and writable, so a change made through either one is seen
        /// by every caller in the process.
        /// </summary>
        public static bool ENCODE_RESPONSE = true;
        public static string strEncodeResponse = "encoding='yes'";

        // Static class. Disable default constructor so the class cannot be instantiated
        // by the programmer
        private UtilityFunctions()
        {

        }
        /// <summary>
        /// Gets the IP Address.
        /// </summary>
        /// <returns></returns>
        public static string getIPAddress()
        {
            // Get the hosting machine's name.
            string hostname = Dns.GetHostName();

            // Now get the host entry based on the machine's name.
            // This information will provides us with domain name, dns name and corresponding ip address.
            IPHostEntry hostinfo = Dns.GetHostByName(hostname);

            // We're interested in the IP address. So get it out of the host entry structure.
            // At this time, we do not know which address in the list we would want ( assuming that there may be multiple ones )
            // Hence we return the first address for our purpose.
            IPAddress[] ipaddresses = hostinfo.AddressList;
            // Only the first entry of the host's address list is returned. A machine with several
            // addresses may return one that is not the one clients reach.
            return ipaddresses[0].ToString();
        }

        /// <summary>
        /// Lefts the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="length">The length.</param>
        /// <returns></returns>
        public static string Left(string param, int length)
        {
            // Left, Right and Mid pass their arguments straight to Substring. A length or index
            // outside the string throws ArgumentOutOfRangeException, and a null param throws
            // NullReferenceException.
            return param.Substring(0, length);

        }

        /// <summary>
        /// Rights the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="length">The length.</param>
        /// <returns></returns>
        public static string Right(string param, int length)
        {
            // Create the string, assign it into the string variable.
            return param.Substring(param.Length - length, length);
        }


        /// <summary>
        /// Mids the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="length">The length.</param>
        /// <returns></returns>
        public static string Mid(string param, int startIndex, int length)
        {
            return param.Substring(startIndex, length);
        }

        /// <summary>
        /// Mids the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns></returns>
        public static string Mid(string param, int startIndex)
        {
            return param.Substring(startIndex);
        }

        /// <summary>
        /// To the STR.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static string ToStr(object obj)
        {
            if (obj == null)
            {
                return String.Empty;
            }
            else
            {
                // Null becomes an empty string and anything else is trimmed, so callers can test
                // Length without a null check.
                return obj.ToString().Trim();
            }
        }

        /// <summary>
        /// To the long.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static long ToLong(object obj)
        {
            // Everything after the first dot is cut off before parsing, so "12.9" gives 12 and the
            // value is not rounded.
            String val = UtilityFunctions.ToStr(obj);
            int indx = val.IndexOf(".");
            // A leading dot gives an index of 0, which falls through to long.Parse on the whole
            // string and throws, for example on ".5".
            if (indx > 0)
            {
                if (val.Length > 0)
                    return long.Parse(val.Substring(0, indx));
                else
                    return 0;

            }
            else
            {
                // Non-numeric or overflowing text throws here, unlike ToInt, which returns 0.
                if (val.Length > 0)
                    return long.Parse(val);
                else
                    return 0;
            }

        }

        /// <summary>
        /// To the int.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static int ToInt(object obj)
        {
            int intOut = 0;
            String strVal = UtilityFunctions.ToStr(obj);
            // TryParse below always overwrites intOut, so this branch does not change the result.
            // "NULL" gives 0 only because it fails to parse.
            if (obj != null && obj.ToString() == "NULL")
            {
                intOut = 0;
            }
            // Text that fails to parse, including "3.5" and values beyond int range, gives 0.
            int.TryParse(strVal, out intOut);

            return intOut;
        }

        /// <summary>
        /// To the parse int.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static int ToParseInt(object obj)
        {
            String strVal = UtilityFunctions.ToStr(obj);
            try
            {
                // Every parse failure, overflow included, is swallowed and turned into 0.
                if (strVal.Length > 0)
                    return int.Parse(strVal);
                else
                    return 0;
            }
            catch (Exception ex)
            {
                return 0;
            }

        }

        /// <summary>
        /// To the short date.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public static string ToShortDate(object obj)
        {
            String val = UtilityFunctions.ToStr(obj);

            // ToStr never returns null, so only the length test matters here.
            if (val != null && val.Length > 0)
            {
                try
                {
                    // DateTime.Parse and the "d" format both follow the current culture, so
                    // "03/04/2020" reads and prints differently under en-US and en-GB.
                    DateTime dt = DateTime.Parse(val);
                    return (dt.ToString("d"));
                }
                catch
                {

                }
            }

            return String.Empty;
        }


        /// <summary>
        /// SQLs the STR.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns></returns>
        public static string SqlStr(string val)
        {
            if (val != null && val.Length > 0)
            {
                // Quotes are doubled before trimming, so the result suits a single-quoted SQL
                // literal. For example, O'Brien becomes O''Brien.
                val = val.Replace("'", "''");
                return val.Trim();
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// SQLs the date.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="val">The value.</param>
        /// <returns></returns>
        public static string SqlDate(string field, string val)
        {
            String dt = UtilityFunctions.ToShortDate(val);
            if (dt.Length > 0)
            {
                // The date is built with the culture's short-date format. A value that does not
                // parse gives "field=NULL" and no error.
                return field + "='" + dt + "'";
            }
            else
            {
                return field + "=NULL";
            }
        }

        /// <summary>
        /// SQLs the int.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns></returns>
        public static string SqlInt(string val)
        {
            string result;
            // A null val throws here, and text that is not a plain number gives "0".
            if (val.Length > 0 && Regex.IsMatch(val.Trim(), @"^[+-]?\d+(\.\d+)?$"))
            {
                result = val.Trim();
            }
            else
            {
                result = "0";
            }
            return result;
        }

        /// <summary>
        /// To the money.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns></returns>
        public static string ToMoney(string val)
        {
            if (val != null && val.Length > 0)
            {
                try
                {
                    double dVal = double.Parse(val);
                    // The "c" format uses the current culture's currency symbol and decimal
                    // places.
                    return (dVal.ToString("c"));
                }
                catch
                {

                }
            }
            return String.Empty;
        }

        /// <summary>
        /// To the double.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns></returns>
        public static double ToDouble(object val)
        {
            String str = UtilityFunctions.ToStr(val);
            double result = 0.0;
            if (str != null && str.Length > 0)
            {
                try
                {
                    result = Double.Parse(str);
                }
                catch
                {

                }
            }
            return result;

        }

        /// <summary>
        /// Decs the format.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <param name="decimalPlaces">The decimal places.</param>
        /// <returns></returns>
        public static String DecFormat(double val, int decimalPlaces)
        {
            // The format string is "0." padded with zeros, so 2 places gives "0.00" and 12.345
            // prints as "12.35". With 0 places the format is "0." and no decimals are shown.
            String format = ("0.").PadRight(decimalPlaces + 2, '0');
            return val.ToString(format);
        }

        /// <summary>
        /// Decs the format.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <param name="decimalPlaces">The decimal places.</param>
        /// <returns></returns>
        public static String DecFormat(string val, int decimalPlaces)
        {
            if (val != null && val.Length > 0)
            {
                String format = ("0.").PadRight(decimalPlaces + 2, '0');

                try
                {
                    double dVal = double.Parse(val);
                    return dVal.ToString(format);
                }
                catch
                {

                }
            }
            return String.Empty;
        }


        /// <summary>
        /// Parses the time.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns></returns>
        public static string ParseTime(string val)
        {
            if (val != null && val.Length > 0)
            {
                // A non-empty value with no space makes IndexOf return -1, and Substring then
                // throws. For "10:30 AM" the result is "10:30".
                return val.Substring(0, val.IndexOf(" ")).Trim();
            }
            return String.Empty;
        }

        /// <summary>
        /// Parses the AM PM.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns></returns>
        public static string ParseAMPM(string val)
        {
            if (val != null && val.Length > 0)
            {
                // Takes everything from the first space on, trimmed, so "10:30 AM" gives "AM". A
                // value with no space throws.
                return val.Substring(val.IndexOf(" ")).Trim();
            }
            return String.Empty;
        }

        /// <summary>
        /// Gets the name of the month.
        /// </summary>
        /// <param name="monthNumber">The month number.</param>
        /// <returns></returns>
        public static string GetMonthName(int monthNumber)
        {
            switch (monthNumber)
            {
                case 1:
                    return "Jan";
                case 2:
                    return "Feb";
                case 3:
                    return "Mar";
                case 4:
                    return "Apr";
                case 5:
                    return "May";
                case 6:
                    return "Jun";
                case 7:
                    return "Jul";
                case 8:
                    return "Aug";
                case 9:
                    return "Sep";
                case 10:
                    return "Oct";
                case 11:
                    return "Nov";
                case 12:
                    return "Dec";
                default:
                    // Any month number outside 1 to 12 returns null, not an empty string.
                    return null;

            }

        }

        /// <summary>
        /// Checks the email syntax.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns></returns>
        public static string CheckEmailSyntax(string  emailAddress)
        {
            ///// Check for email syntax
        

            Regex RxName1 = new Regex(@"^(.+)@(.+)$");

            string strName = "";

            string strDomain = "";

            // The pattern is greedy, so with several @ signs the split happens at the last one. A
            // null address throws ArgumentNullException.
            Match m1 = RxName1.Match(emailAddress);

            // Split into user name and domain
            if (m1.Success)
            {
                strName = m1.Groups[1].Captures[0].Value;

                strDomain = m1.Groups[2].Captures[0].Value;

            }

            else
                return "INVALID_EMAIL";

            // The local part is one or more dot-separated atoms or quoted strings. Atoms exclude
            // whitespace, brackets, quotes and similar characters.
            Regex RxName2 = new Regex(@"^([^\s\(\)<>@,;:\\\""\.\[\]]+|(""[^""]*""))(\.([^\s\(\)<>@,;:\\\""\.\[\]]+|(""[^""]*"")))*$");

            if (RxName2.IsMatch(strName) == false)

                return "INVALID_USERNAME";
            //if domain = IP addess

            Regex RxDomain1 = new Regex(@"^\[(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})\]$");

            Match m2 = RxDomain1.Match(strDomain);

            if (m2.Success)
            {                // Check IP address parts
                for (int i = 1; i < m2.Groups.Count; i++)
                {

                    if ((Convert.ToInt32(m2.Groups[i].Captures[0].Value)) > 255)
                        return "INVALID_DOMAIN";
                }
                return "VALID_EMAIL";
            }

            // if not IP address

            Regex RxDomain2 = new Regex(@"[^\s\(\)<>@,;:\\\\""\.\[\]]+");

            // Requires the domain to be dot-separated labels with no empty label, so "a..com" and
            // ".com" fail here.
            Regex RxDomain3 = new Regex(@"^[^\s\(\)<>@,;:\\\""\.\[\]]+(\.[^\s\(\)<>@,;:\\\""\.\[\]]+)*$");

            //if there is alteast 1 charter on both sides of @

            if (RxDomain3.IsMatch(strDomain) == false)

                return "INVALID_DOMAIN";

            MatchCollection DomainCollection = RxDomain2.Matches(strDomain);

            int count = DomainCollection.Count;

            //if domain is a subdomain like (test.mydomain)    

            if (count > 0)

            {

                // The last label must be at least 2 characters long and not numeric, so
                // "host.123" is rejected.
                if (DomainCollection[count - 1].Value.Length < 2 || IsInt(DomainCollection[count - 1].Value))

                    return "INVALID_DOMAIN";

            }

            //if domain = mydomain.com then after splitting it two values will be there 

            if (count < 2)
                return "INVALID_DOMAIN";

            // Each return value is a fixed status string, so callers must compare against these
            // exact texts.
            return "VALID_EMAIL";

        }

        /// <summary>
        /// Determines whether the specified string is int.
        /// </summary>
        /// <param name="s">The string.</param>
        /// <returns>
        ///   <c>true</c> if the specified string is int; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsInt(string s)
        {
            double d;

            // NumberStyles.Integer accepts sign and surrounding whitespace but no decimal point.
            // Parsing into a double means very long digit strings still count as integers.
            return double.TryParse(s.Trim(), NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out d);
        }


        /// <summary>
        /// Gets the M DDY Y.
        /// </summary>
        /// <param name="p_datetime">The p_datetime.</param>
        /// <returns></returns>
        public static string getMMddYY(DateTime p_datetime)
        {
            // Always returns an empty string, whatever date is passed.
            return "";

        }


        // Function to check for a valid date/time
        /// <summary>
        /// Determines whether [is valid date] [the specified p_datetime].
        /// </summary>
        /// <param name="p_datetime">The p_datetime.</param>
        /// <returns></returns>
        public static bool isValidDate(DateTime p_datetime)
        {
            // DateTime.ToString never returns an empty string, so this method always returns true.
            if (p_datetime.ToString().Length == 0)
            {
                return false;
            }
            return (true);
        }

        /// <summary>
        /// Determines whether the specified expression is numeric.
        /// </summary>
        /// <param name="Expression">The expression.</param>
        /// <returns>
        ///   <c>true</c> if the specified expression is numeric; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsNumeric(object Expression)
        {
            bool isNum;
            double retNum;
            try
            {
                // NumberStyles.Any with invariant info accepts currency symbols, thousands
                // separators and exponents, so "$1,000" counts as numeric.
                isNum = Double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);

            }
            catch
            {
                isNum = false;
            }
            return isNum;
        }

        /// <summary>
        /// Determines whether [is valid integer] [the specified p_int].
        /// </summary>
        /// <param name="p_int">The p_int.</param>
        /// <returns>
        ///   <c>true</c> if [is valid integer] [the specified p_int]; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean isValidInteger(string p_int)
        {
            bool l_result = false;
            int l_int;
            try
            {
                // Any exception counts as invalid, including overflow and null input.
                l_int = Int32.Parse(p_int);
                l_result = true;
            }
            catch
            {
            }
            return (l_result);
        }

        /// <summary>
        /// Gets the int.
        /// </summary>
        /// <param name="p_int">The p_int.</param>
        /// <returns></returns>
        public static int getInt(string p_int)
        {
            int l_int = 0;
            try
            {
                // Only FormatException is caught, so overflow or null input still throws to the
                // caller.
                l_int = Int32.Parse(p_int);
            }
            catch (FormatException eFE)
            {
                Console.WriteLine(eFE.Message.ToString());
            }
            return (l_int);
        }

        /// <summary>
        /// Determines whether [is valid double] [the specified p_double].
        /// </summary>
        /// <param name="p_double">The p_double.</param>
        /// <returns>
        ///   <c>true</c> if [is valid double] [the specified p_double]; otherwise, <c>false</c>.
        /// </returns>
        public static Boolean isValidDouble(string p_double)
        {
            bool l_result = false;
            double l_dbl;

            try
            {
                // Only format errors are caught, so null input throws ArgumentNullException out of
                // this method.
                l_dbl = Double.Parse(p_double);
                l_result = true;

            }
            catch (FormatException eFE)
            {
                Console.WriteLine(eFE.Message.ToString());
            }
            return (l_result);
        }


        /// <summary>
        /// Gets the double.
        /// </summary>
        /// <param name="p_double">The p_double.</param>
        /// <returns></returns>
        public static Double getDouble(string p_double)
        {
            double l_dbl = 0;
            try
            {
                l_dbl = Double.Parse(p_double);
            }
            catch (FormatException eFE)
            {
                Console.WriteLine(eFE.Message.ToString());
            }
            return (l_dbl);
        }


        /// <summary>
        /// Base64s the encode.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static String base64Encode(string data)
        {
            try
            {
                byte[] encData_byte = new byte[data.Length];
                // The text is converted to UTF-8 bytes before Base64, and base64Decode reverses
                // this. The encData_byte array is never used.
                String encodedData = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(data));
                return encodedData;
            }
            catch (Exception ex)
            {
                // The inner message is appended with no separator, and the original stack trace is
                // lost.
                throw new Exception("Error in base64Encode" + ex.Message);
            }
        }


        /// <summary>
        /// Base64s the decode.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static String base64Decode(string data)
        {
            try
            {
                System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                System.Text.Decoder utf8Decode = encoder.GetDecoder();

                byte[] todecode_byte = Convert.FromBase64String(data);
                int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                char[] decoded_char = new char[charCount];
                // A fresh UTF-8 decoder holds no state from earlier calls, so counting and then
                // decoding the same buffer gives the full text.
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                String result = new String(decoded_char);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Error in base64Decode" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the encoded data.
        /// </summary>
        /// <param name="strValue">The string value.</param>
        /// <param name="boolEncode">if set to <c>true</c> [bool encode].</param>
        /// <returns></returns>
        public static String getEncodedData(string strValue, bool boolEncode)
        {
            try
            {

                // When encoding is on, Base64 is applied first and HTML encoding second.
                // getDecodedData must undo them in reverse order.
                if (boolEncode)
                {
                    strValue = base64Encode(strValue.ToString());
                    strValue = System.Web.HttpUtility.HtmlEncode(strValue.ToString());
                }
                else
                {
                    strValue = System.Web.HttpUtility.HtmlEncode(strValue.ToString());

                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in getEncodedData" + ex.Message);
            }
            return strValue;

        }


        /// <summary>
        /// Gets the decoded data.
        /// </summary>
        /// <param name="strValue">The string value.</param>
        /// <param name="boolDecode">if set to <c>true</c> [bool decode].</param>
        /// <returns></returns>
        public static String getDecodedData(string strValue, bool boolDecode)
        {
            try
            {


                if (boolDecode)
                {
                    // The reverse of the encode path: Base64 is decoded first, then HTML entities.
                    // The extra decode pass also undoes double-encoded entities.
                    strValue = base64Decode(strValue);
                    strValue = System.Web.HttpUtility.HtmlDecode(strValue.ToString());
                    // CRLF pairs are removed only on the Base64 path. Lone \n or \r characters are
                    // kept.
                    strValue = System.Web.HttpUtility.HtmlDecode(strValue.ToString()).Replace("\r\n", "");
                }
                else
                {
                    strValue = System.Web.HttpUtility.HtmlDecode(strValue.ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error in getDecodedData" + ex.Message);
            }
            return strValue;
        }

        /// <summary>
        /// Converts the weightin oz.
        /// </summary>
        /// <param name="strweightLbs">The strweight LBS.</param>
        /// <returns></returns>
        public static String ConvertWeightinOZ(string strweightLbs)
        {
            String strConvertedWeightInOunces = "";
            try
            {
                if (strweightLbs.ToString().Trim() != "")
                {
                    // One pound is 16 ounces. For example, "2.5" becomes 40, which is formatted as
                    // "40.0".
                    strConvertedWeightInOunces = Convert.ToString((Convert.ToDouble(strweightLbs.ToString()) * 16));
                    // The product goes through a culture-formatted string and is parsed back, so
                    // the decimal separator must match the current culture.
                    strConvertedWeightInOunces = UtilityFunctions.DecFormat(Convert.ToDouble(strConvertedWeightInOunces.ToString()), 1);
                 
                }
                else
                {
                    strConvertedWeightInOunces = "0";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strConvertedWeightInOunces;
        }

        /// <summary>
        /// Converts the weightin oz from KGS.
        /// </summary>
        /// <param name="strweight_KGS">The strweight_ KGS.</param>
        /// <returns></returns>
        public static String ConvertWeightinOZFromKGS(string strweight_KGS)
        {
            String strConvertedWeightInOunces = "";
            try
            {
                if (strweight_KGS.ToString().Trim() != "")
                {
                    // One kilogram is taken as 35.274 ounces. For example, "1" gives "35.3" after
                    // rounding to one decimal place.
                    strConvertedWeightInOunces = Convert.ToString((Convert.ToDouble(strweight_KGS.ToString()) * 35.274));
                    strConvertedWeightInOunces = UtilityFunctions.DecFormat(Convert.ToDouble(strConvertedWeightInOunces.ToString()), 1);
                   
                }
                else
                {
                    strConvertedWeightInOunces = "0";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strConvertedWeightInOunces;
        }


        /// <summary>
        /// Gets the desimal qty supported.
        /// </summary>
        /// <param name="storeType">Type of the store.</param>
        /// <returns></returns>
        public static bool GetDesimalQtySupported(int storeType)
        {
            bool isSupported = false;
            try
            {
                switch (storeType)
                {

                    // Store types not listed here, negative values included, return false.
                    case 3: //Quickbooks Pro
                    case 5: //Quickbooks Premier
                    case 9: //Quickbooks POSPro
                    case 10: //Quickbooks POSPremier
                    case 18:
                    case 20:
                    case 30:
                    case 45:
                        isSupported = true;
                        break;

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return isSupported;
        }

        /// <summary>
        /// To the boolean.
        /// </summary>
        /// <param name="p_Param">The p_ param.</param>
        /// <returns></returns>
        public static bool ToBoolean(object p_Param)
        {
            bool returnValue = false;
            if (p_Param == null)
            {
                return false;
            }
            // Only "true" or "false" text, in any case, gives a result. "1", "yes" and unparsable
            // text give false.
            bool.TryParse(p_Param.ToString(), out returnValue);
            return returnValue;
        }

        /// <summary>
        /// Replaces the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="replaceTo">The replace to.</param>
        /// <returns></returns>
        public static string Replace(string input, string pattern, string replaceTo)
        {
            string result = "";
            if (input == null)
            {
                result = "";
            }
            else
            {
                // The pattern is a regular expression, not literal text, so characters such as .
                // or ( must be escaped by the caller.
                result = Regex.Replace(input, pattern, replaceTo);
                result = result.Trim();
            }
            return result;
        }

        /// <summary>
        /// Dates the in.
        /// </summary>
        /// <param name="Datestring">The datestring.</param>
        /// <param name="DateToReplace">The date to replace.</param>
        /// <returns></returns>
        public static DateTime DateIn(string Datestring, string DateToReplace)
        {
            // Input that fails validation is replaced by DateToReplace, which is converted with no
            // check. A bad fallback value throws.
            if (!validateDate(Datestring))
            {
                Datestring = DateToReplace;
            }

            return Convert.ToDateTime(Datestring);
        }

       
       
        /// <summary>
        /// Validates the date.
        /// </summary>
        /// <param name="datestring">The datestring.</param>
        /// <returns></returns>
        public static bool validateDate(string datestring)
        {
            bool retVal;
            if (datestring != null && datestring.Length > 0)
            {
                // Any string containing "0001" is treated as invalid, which covers
                // DateTime.MinValue's year and any other text with those digits.
                if (datestring.IndexOf("0001") == -1)
                {
                    try
                    {
                        Convert.ToDateTime(datestring);
                        retVal = true;
                    }
                    catch
                    {
                        retVal = false;
                    }
                }
                else
                {
                    retVal = false;
                }
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        public static bool GetImageUploadSupported(int storeType)
        {
            bool status = false;
            try
            {
                switch (storeType)
                {

                    //1- "QuickBooks" ,  3- "Quickbooks Pro" , 5- "Quickbooks Premier" ,
                    //9- "QuickBooks POSPro" , 10- "Quickbooks POSPremier" , 12- "Quickbooks Enterprise"
                    //StoreTypeName 

                    case 1:
                    // Store types not listed here return false.
                    case 2:
                    case 3:
                    case 4:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 12:
                    case 14:
                    case 15:
                    case 17:
                    case 18:
                    case 20:
                    case 24:
                    case 28:
                    case 31:
                    case 32:
                    case 35:
                    case 36:
                    case 38:
                    case 39:
                    case 42:
                    case 45:
                        status = true;
                        break;
                }
            }//End try
            catch (Exception ex)
            {
                throw ex;
            }

            return status;
        }
        public static bool GetImageUploadSupportedQB(int QBVersion)
        {
            bool status = false;
            try
            {
                // Only versions 3 and 6 are treated as supporting image upload.
                if(QBVersion == 3 || QBVersion == 6)
                {
                    status = true;
                }
                
            }//End try
            catch (Exception ex)
            {
                throw ex;
            }

            return status;
        }



        /// <summary>
        /// Check for CostPrice Supported StoreTypes
        /// </summary>
        /// <param name="storeType"></param>
        /// <returns></returns>
        public static bool IsSupportedCostPrice(int storeType)
        {
            bool status = false;
            try
            {
                switch (storeType)
                {
                    // This list is shorter than both IsSupportedCostPriceWithItem overloads, which
                    // add types 22 and 32 or 12 and 22. Keep them aligned on purpose.
                    case 4:
                    case 10:
                    case 15:
                    case 20:
                    case 21:

                    case 45:
                        status = true;
                        break;
                }
            }//End try
            catch (Exception ex)
            {
                throw ex;
            }

            return status;
        }

        /// <summary>
        /// When the sync flag is off, the method returns false before the store type is checked.
        /// </summary>
        public static bool IsSupportedCostPriceWithItem(int storeType, bool IsEnableSynchCostPrice)
        {
            if (IsEnableSynchCostPrice == false)
            {
                return false;
            }
            bool status = false;
            try
            {
                switch (storeType)
                {
                    case 4:
                    case 10:
                    case 15:
                    case 20:
                    case 21:
                    case 22:
                    case 32:
                    
                    case 45:
                        status = true;
                        break;
                }
            }//End try
            catch (Exception ex)
            {
                throw ex;
            }

            return status;
        }
        /// <summary>
        /// Check for CostPrice and item Varaint Supported StoreTypes
        /// </summary>
        /// <param name="storeType"></param>
        /// <returns></returns>
        public static bool IsSupportedCostPriceWithItem(int storeType)
        {
            bool status = false;
            try
            {
                switch (storeType)
                {
                    case 4:
                    case 10:
                    // Unlike the two-argument overload, this list includes 12 but not 32.
                    case 12:
                    case 15:
                    case 20:
                    case 21:
                    case 22:
                    case 45:
                        status = true;
                        break;
                }
            }//End try
            catch (Exception ex)
            {
                throw ex;
            }

            return status;
        }

        /// <summary>
        /// Formats the proper case.
        /// </summary>
        /// <param name="str">The STR.</param>
        /// <returns></returns>
        public static string FormatProperCase(string str)
        {
            // A null str throws here, before the empty check runs.
            str = str.Trim();

            try
            {
                if (String.IsNullOrEmpty(str))
                {
                    return str = string.Empty;
                }
                else
                {
                    if (str.Length < 2)
                    {
                        return str.ToUpper();
                    }
                    else
                    {
                        // Splits on single spaces, so runs of spaces give empty words, which the
                        // length check skips.
                        string[] words = str.Split(' ');
                        int wordIndex = 0;
                        foreach (string word in words)
                        {
                            int index = 0;
                            string newWord = string.Empty;
                            foreach (char ch in word)
                            {
                                newWord += (index == 0 ? char.ToUpper(ch) : char.ToLower(ch)).ToString();
                                index++;
                            }

                            if (word.Trim().Length > 0)
                            {
                                // Only this word's own position is changed, so substrings of
                                // other words are left alone.
                                words[wordIndex] = newWord;
                            }
                            wordIndex++;
                        }
                        str = string.Join(" ", words);

                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return str;
        }

        /// <summary>
        /// Cyrillics to latin english.
        /// </summary>
        /// <param name="str">The STR.</param>
        /// <returns></returns>
        public static String CyrillicToLatinEnglish(string str)
        {
            try
            {
                str = str.Replace("Ю", "JU");
                // Replace calls run in order, so a later entry for the same letter finds nothing
                // left to change. For example, Ю always becomes JU, never YU.
                str = str.Replace("Ю", "YU");
                str = str.Replace("Я", "JA");
                str = str.Replace("Э", "JE");
                str = str.Replace("Ё", "Jo");
                str = str.Replace("Ё", "Yo");
                str = str.Replace("Ж", "ZH");
                str = str.Replace("Ч", "CH");
                // Щ is mapped before Ш, so SHH is not produced as SH plus H.
                str = str.Replace("Щ", "SHH");
                str = str.Replace("Ш", "SH");
                str = str.Replace("А", "A");
                str = str.Replace("Б", "B");
                str = str.Replace("В", "V");
                str = str.Replace("В", "W");
                str = str.Replace("Г", "G");
                str = str.Replace("Д", "D");
                str = str.Replace("Е", "E");
                str = str.Replace("Ё", "ö");
                str = str.Replace("З", "Z");
                str = str.Replace("И", "I");
                str = str.Replace("Й", "J");
                str = str.Replace("К", "K");
                str = str.Replace("Л", "L");
                str = str.Replace("М", "M");
                str = str.Replace("Н", "N");
                str = str.Replace("О", "O");
                str = str.Replace("П", "P");
                str = str.Replace("Р", "R");
                str = str.Replace("С", "S");
                str = str.Replace("Т", "T");
                str = str.Replace("У", "U");
                str = str.Replace("Ф", "F");
                str = str.Replace("Х", "H");
                str = str.Replace("Х", "X");
                str = str.Replace("Ц", "C");
                str = str.Replace("Ъ", "''");
                str = str.Replace("Ы", "Y");
                str = str.Replace("Ь", "'");
                str = str.Replace("№", "#");

                str = str.Replace("Ю", "JU");
                str = str.Replace("Ю", "YU");
                str = str.Replace("Я", "JA");
                str = str.Replace("Э", "JE");
                str = str.Replace("ё", "jo");
                str = str.Replace("ё", "yo");
                str = str.Replace("ж", "zh");
                str = str.Replace("ч", "ch");
                str = str.Replace("щ", "shh");
                str = str.Replace("ш", "sh");
                str = str.Replace("э", "je");
                str = str.Replace("ю", "ju");
                str = str.Replace("я", "ja");
                str = str.Replace("а", "a");
                str = str.Replace("б", "b");
                str = str.Replace("в", "v");
                str = str.Replace("в", "w");
                str = str.Replace("г", "g");
                str = str.Replace("д", "d");
                str = str.Replace("е", "e");
                str = str.Replace("ё", "ö");
                str = str.Replace("з", "z");
                str = str.Replace("и", "i");
                str = str.Replace("й", "j");
                str = str.Replace("к", "k");
                str = str.Replace("л", "l");
                str = str.Replace("м", "m");
                str = str.Replace("н", "n");
                str = str.Replace("о", "o");
                str = str.Replace("п", "p");
                str = str.Replace("р", "r");
                str = str.Replace("с", "s");
                str = str.Replace("т", "t");
                str = str.Replace("у", "u");
                str = str.Replace("ф", "f");
                str = str.Replace("х", "h");
                str = str.Replace("х", "x");
                str = str.Replace("ц", "c");
                str = str.Replace("ъ", "''");
                str = str.Replace("ы", "y");
                str = str.Replace("ь", "'");
                str = str.Replace("№", "#");


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return str;
        }


        /// <summary>
        /// Merges the specified first.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        public static void Merge<TKey, TValue>(IDictionary<TKey, TValue> first,
                     IDictionary<TKey, TValue> second)
        {
            if (second == null)
                return;
            // Assigning first here changes only the local parameter, so with a null first the
            // merged entries never reach the caller.
            if (first == null)
                first = new Dictionary<TKey, TValue>();


            // Keys already present in first are kept, and only missing keys are copied from
            // second.
            foreach (KeyValuePair<TKey, TValue> item in second)
                if (!first.ContainsKey(item.Key))
                    first.Add(item.Key, item.Value);
        }

        /// <summary>
        /// Determines whether [is support multi currency] [the specified baseversion].
        /// </summary>
        /// <param name="baseversion">The baseversion.</param>
        /// <returns></returns>
        public static bool IsSupportMultiCurrency(int baseversion) {
            // Only base versions 1, 3, 5 and 7 report multi-currency support.
            if (baseversion == 7 || baseversion == 1 || baseversion == 5 || baseversion == 3)
            {
               

                return true;

            }
            else
            {
                return false;
            }
        
        }

        /// <summary>
        /// To the equal.
        /// </summary>
        /// <param name="firstText">The first text.</param>
        /// <param name="secondText">The second text.</param>
        /// <returns></returns>
        public static bool ToEqual(string firstText, string secondText)
        {
            try
            {

                // Either side being null returns false, even when both are null.
                if (firstText != null && secondText != null)
                {
                    firstText = firstText.Trim();
                    secondText = secondText.Trim();
                    // Comparison is ordinal and ignores case after trimming, so " ABC" equals
                    // "abc".
                    if (string.Equals(firstText, secondText, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            { }
           
            return false;

        }
    }
}
