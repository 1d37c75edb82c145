/*
 * Pulls device facts out of response text and classifies request URLs, driven by a list of
 * VendorSDKEntity rows and a vendor name given at construction. For each row, ParseGenericRequest
 * picks the prefix, pattern and suffix for a model name, firmware or host name. It runs them
 * through the static ParseByPrefixAndSuffix, and the first row that gives a non-empty result wins.
 * Each CheckIf...RegexMatch method tests one regex field of every row through IsRegexMatch and
 * reports whether any row matches. Both fields are set only in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using log4net;
using System.Reflection;

namespace Renrelor.DAL.Common
{
    public class IPDriver
    {
        private static readonly log4net.ILog m_logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// May be null. ParseGenericRequest then returns an empty string, while each CheckIf...
        /// method hits a NullReferenceException inside its try, logs it and returns false.
        /// </summary>
        private List<VendorSDKEntity> m_VendorSDKEntitys;

        private string m_VendorName;

        public string VendorName
        {
            get { return m_VendorName; }
        }

        /// <summary>
        /// Keeps the caller's list object itself, so rows the caller later adds or removes are seen
        /// by every later call.
        /// </summary>
        public IPDriver(List<VendorSDKEntity> vendorSDKEntitys, string vendorName)
        {
            m_VendorSDKEntitys = vendorSDKEntitys;
            m_VendorName = vendorName;
        }

        /// <summary>
        /// Null and empty both become String.Empty, so ParseByPrefixAndSuffix never receives a null
        /// prefix, pattern or suffix.
        /// </summary>
        private string ConvertNullToStringEmpty(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                return str;
            }
            return String.Empty;
        }

        /// <summary>
        /// Searches strInput with the regex prefix + pattern. The suffix is not part of the search
        /// and only trims the matched text. The loop returns on its first group, which is group 0,
        /// the whole match, so capture groups in the pattern do not narrow the result. Every match
        /// of the prefix, then of the suffix, is removed, and an empty suffix removes nothing.
        /// Example: prefix "Model=", pattern "[^;]*;", suffix ";" and input "Model=X1;ver=2" match
        /// "Model=X1;", which becomes "X1;" and then "X1". Prefix and suffix are regexes too.
        /// </summary>
        public static string ParseByPrefixAndSuffix(string strPrefix, string strPattern, string strSuffix, string strInput)
        {
            try
            {
                Regex r = new Regex(strPrefix + strPattern);
                Match m = r.Match(strInput);
                if (m.Success)
                {
                    foreach (Group g in m.Groups)
                    {
                        return Regex.Replace(Regex.Replace(g.Value, strPrefix, ""), strSuffix, "");
                    }
                }
                else
                    m_logger.DebugFormat("ParseByPrefix - Could not match {0}", strPrefix + strPattern);
            }
            catch(ArgumentException ex)
            {
                // An invalid regex or a null input raises an ArgumentException
                // (ArgumentNullException derives from it). It lands here, and the method returns
                // an empty string.
                m_logger.Error("Error on regular expression " + strPattern, ex);
            }

            return String.Empty;
        }

        /// <summary>
        /// Looks the parsed model text up in a fixed table of code strings. Text with no entry
        /// comes back unchanged, so "7", which is not listed, returns "7".
        /// </summary>
        private string ConvertMessoaModelName(string modelName)
        {
            switch (modelName)
            {
                case "1":
                    return "NCB855";                  
                case "2":
                    return "NCR875";
                case "3":
                    return "NDR890";                  
                case "11":
                    return "NCB855PRO";
                case "12":
                    return "NDF820";
                case "16":
                    return "NDF821";                  
                case "17":
                    return "NDF831";                   
                case "18":
                    return "NCR870";                  
                case "19":
                    return "NDF821_C1";                      
                case "20":
                    return "NDF820_C1";
                case "21":
                    return "NDR891";
                case "22":
                    return "NCR875PRO";
                case "23":
                    return "NCR875PRO_C1";
                case "24":
                    return "NCB855PRO_C1";
                case "25":
                    return "NDF821_C2";
                case "26":
                    return "NCB858";
                case "27":
                    return "NCR878";
                case "28":
                    return "NDF826";
                case "29":
                    return "NDR896";
                case "30":
                    return "NCC800";
                case "31":
                    return "NDM830";
                case "32":
                    return "NDF831_C1";                  
                case "33":
                    return "NDR891_C1";                  
                case "34":
                    return "NCR870_C1";                  
                case "35":
                    return "NDF821E";                  
                case "36":
                    return "NDF831E";                  
                case "37":
                    return "NDR891E";                  
                case "38":
                    return "NDF820E";                  
                case "39":
                    return "NCR870E";                   
                case "40":
                    return "NCB855E";                  
                case "41":
                    return "NCR875E";                  
                case "42":
                    return "NDF821_C3";                    
                case "43":
                    return "NDF821_C4";                    
                case "44":
                    return "NCC800E";                                  
                case "45":
                    return "NDF820PRO";
                case "46":
                    return "NDF821PRO";
                case "47":
                    return "NDF831PRO";
                case "48":
                    return "NDR891PRO";                  
                case "49":
                    return "NDM830E";                  
                case "50":
                    return "NCR870PRO";                   
                default:
                    return modelName;
            }
        }

        /// <summary>
        /// Tries the rows in list order and returns the first non-empty parse. A null or empty
        /// list, or no row that matches, gives an empty string. An SDKOption other than the three
        /// handled returns an empty string at the first row.
        /// </summary>
        public string ParseGenericRequest(string strResponse, Enums.SDKOption sdkOption)
        {
            if (m_VendorSDKEntitys != null)
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    string strPrefix, strSuffix, strPattern;

                    switch (sdkOption)
                    {
                        case Enums.SDKOption.ModelName:
                            strPrefix = ConvertNullToStringEmpty(vendorSDKEntity.ModelNamePrefix);
                            strSuffix = ConvertNullToStringEmpty(vendorSDKEntity.ModelNameSuffix);
                            strPattern = ConvertNullToStringEmpty(vendorSDKEntity.ModelNameResponse);
                            break;
                        case Enums.SDKOption.Firmware:
                            strPrefix = ConvertNullToStringEmpty(vendorSDKEntity.FirmwarePrefix);
                            strSuffix = ConvertNullToStringEmpty(vendorSDKEntity.FirmwareSuffix);
                            strPattern = ConvertNullToStringEmpty(vendorSDKEntity.FirmwareResponse);
                            break;
                        case Enums.SDKOption.HostName:
                            strPrefix = ConvertNullToStringEmpty(vendorSDKEntity.HostnamePrefix);
                            strSuffix = ConvertNullToStringEmpty(vendorSDKEntity.HostnameSuffix);
                            strPattern = ConvertNullToStringEmpty(vendorSDKEntity.HostnameResponse);
                            break;

                        default:
                            return String.Empty;
                    }
                    // Apostrophes are stripped before matching; repeating this for each row
                    // changes nothing after the first pass. strResponse must not be null once a
                    // row is reached, since Replace on null throws a NullReferenceException that
                    // this method does not catch.
                    strResponse = strResponse.Replace("'", "");

                    string strResult = ParseByPrefixAndSuffix(strPrefix, strPattern, strSuffix, strResponse);

                    if (!String.IsNullOrEmpty(strResult))
                    {
                        // Only model names go through the code table, and only when the
                        // upper-cased vendor name equals this literal. Firmware and host names,
                        // and other vendors, return the parse as it is.
                        if ((sdkOption == Enums.SDKOption.ModelName) && (m_VendorName.ToUpper() == "MESSOA"))
                        {
                            return ConvertMessoaModelName(strResult);
                        }

                        return strResult;
                    }
                }

            }
            return String.Empty;
        }

        /// <summary>
        /// A null or empty regex counts as no match and builds no Regex. The URL is upper-cased and
        /// the regex is case-insensitive, so case never decides the result. A null URL with a
        /// non-empty regex, or an invalid regex, throws, and the CheckIf... callers catch that.
        /// </summary>
        public bool IsRegexMatch(string HTTP_URL, string strRegex)
        {
            if (!string.IsNullOrEmpty(strRegex) && (new Regex(strRegex, RegexOptions.IgnoreCase).Match(HTTP_URL.ToUpper()).Success))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true on the first row whose Restart regex matches; IsRegexMatch skips rows with
        /// an empty Restart. An exception from any row, such as an invalid regex, ends the loop, so
        /// later rows are not tried and the result is false.
        /// </summary>
        public bool CheckIfDeviceRestartRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.Restart))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfDeviceRestartRegexMatch Exception:", ex);
            }
            return false;
        }

        /// <summary>
        /// Same loop as CheckIfDeviceRestartRegexMatch, over each row's FactoryDefault regex. The
        /// methods below differ only in the field they test.
        /// </summary>
        public bool CheckIfFactoryDefaultRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.FactoryDefault))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfFactoryDefaultRegexMatch Exception:", ex);
            }
            return false;
        }

        public bool CheckIfUserNameRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.UserName))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfUserNameRegexMatch Exception:", ex);
            }
            return false;
        }

        public bool CheckIfPrivacyMaskRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.PrivacyMask))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfPrivacyMaskRegexMatch Exception:", ex);
            }
            return false;
        }

        public bool CheckIfResolutionUpdateRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.ResolutionUpdate))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfResolutionUpdateRegexMatch Exception:", ex);
            }
            return false;
        }

        public bool CheckIfBitrateUpdateRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.BitrateUpdate))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfBitrateUpdateRegexMatch Exception:", ex);
            }
            return false;
        }

        public bool CheckIfFpsUpdateRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.FpsUpdate))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfFpsUpdateRegexMatch Exception:", ex);
            }
            return false;
        }

        public bool CheckIfPTZCommandsRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.PTZCommands))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfPTZCommandsRegexMatch Exception:", ex);
            }
            return false;
        }

        public bool CheckIfFirmwareUpdateRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.FirmwareUpdate))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfFirmwareUpdateRegexMatch Exception:", ex);
            }
            return false;
        }
        /// <summary>
        /// Tests ConfigurationCommands the same way. A URL can match several of these checks at
        /// once, since each method runs its own regexes independently.
        /// </summary>
        public bool CheckIfConfigurationCommandsRegexMatch(string HTTP_URL)
        {
            try
            {
                foreach (VendorSDKEntity vendorSDKEntity in m_VendorSDKEntitys)
                {
                    if (IsRegexMatch(HTTP_URL, vendorSDKEntity.ConfigurationCommands))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("CheckIfConfigurationCommandsRegexMatch Exception:", ex);
            }
            return false;
        }        
    }
}
