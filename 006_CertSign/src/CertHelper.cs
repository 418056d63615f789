/*
 * Uses a SafeEngine COM control to do one of two things with the given password: sign the given
 * text, or make a random value and seal it for another certificate. It also turns the control's
 * numeric error codes into readable Chinese text. SignData and GetRandomData follow the same path:
 * open a session, read the own certificate, read one detail from it, do their own operation, then
 * clear the session in a finally block. The control reports failure only through its ErrorCode
 * property. So every call is followed by a check that stops at the first nonzero code and passes
 * it to GetErrCode. Results go back as string-keyed dictionaries, which Program serializes to
 * JSON.
 */
using System.Collections.Generic;
using SAFEENGINECOMLib;

namespace CertSign
{
    /// <summary>
    /// All members are static and each call builds its own control object, so the class holds no
    /// state between calls.
    /// </summary>
    public class CertHelper
    {
        /// <summary>
        /// 数字签名
        /// </summary>
        /// <param name="password">锁密码</param>
        /// <param name="orgData">原文</param>
        /// <param name="signMethod">签名方式，0：不做摘要并且进行base64编码，1：不做摘要不做编码，2：摘要后做编码</param>
        /// <returns></returns>
        public static Dictionary<string, string> SignData(string password, string orgData, short signMethod)
        {
            string retCert = string.Empty;//证书
            string serialNumber = string.Empty;//证书序列号(Serial Number)
            // errMsg stays empty on the success path and is still added under "errMsg", so both
            // outcomes carry that key and only its content tells them apart; signValue,
            // certificate and seqNo appear only on success.
            string errMsg = string.Empty;//错误信息
            string retSign = "";//数字签名值
            // Each call gets its own control instance, whose session the finally block below
            // clears.
            SAFEENGINECOMLib.SafeEngineCtlClass oEngine = new SafeEngineCtlClass();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                // Opens the device session with the caller's password; the return value is not
                // used, and success is judged only by ErrorCode on the next line.
                int iRet = oEngine.SEH_InitialSession(10, "com1", password, 0, 10, "com1", "");
                // ErrorCode is read after every control call; any nonzero value ends the method
                // here, so later steps never run after a failed step and the dictionary holds just
                // errMsg.
                if (oEngine.ErrorCode != 0)
                {
                    errMsg = GetErrCode(oEngine.ErrorCode);
                    dic.Add("errMsg", errMsg);
                    return dic;
                }

                // The certificate text read here is returned under "certificate" and is also the
                // input to SEH_GetCertDetail next, so that call depends on this one succeeding.
                retCert = oEngine.SEH_GetSelfCertificate(10, "com1", password);
                if (oEngine.ErrorCode != 0)
                {
                    errMsg = GetErrCode(oEngine.ErrorCode);
                    dic.Add("errMsg", errMsg);
                    return dic;
                }

                // Selector 2 asks the control for one detail of the certificate; the value is kept
                // as serialNumber and returned under "seqNo".
                serialNumber = oEngine.SEH_GetCertDetail(retCert, 2);
                if (oEngine.ErrorCode != 0)
                {
                    errMsg = GetErrCode(oEngine.ErrorCode);
                    dic.Add("errMsg", errMsg);
                    return dic;
                }

                // SEH_SignData is given only the text and signMethod, and runs only after the
                // session, certificate and detail steps have passed; signMethod goes through
                // unchanged, with the meanings listed in the doc comment.
                retSign = oEngine.SEH_SignData(orgData, signMethod);
                if (oEngine.ErrorCode != 0)
                {
                    // A signing failure is reported like the earlier ones; the certificate and
                    // serial already read are dropped, not returned.
                    errMsg = GetErrCode(oEngine.ErrorCode);
                    dic.Add("errMsg", errMsg);
                    return dic;
                }

                // Dictionary.Add throws on a repeated key, which cannot happen here because every
                // failure branch returns before this point.
                dic.Add("seqNo", serialNumber);
                dic.Add("certificate", retCert);
                dic.Add("errMsg", errMsg);
                dic.Add("signValue", retSign);

                return dic;
            }
            finally
            {
                // Runs on every exit, including the early error returns and exceptions thrown by
                // the control, and also when SEH_InitialSession itself failed.
                oEngine.SEH_ClearSession();
            }
        }

        /// <summary>
        /// 获取随机数
        /// </summary>
        /// <param name="password"></param>
        /// <param name="zbrCertificate"></param>
        /// <returns></returns>
        public static Dictionary<string, object> GetRandomData(string password, string zbrCertificate)
        {
            string retRandomPwd = string.Empty;//随机数
            string retEncryPwd = string.Empty;//数字信封
            string retCert = string.Empty;//证书
            string serialNumber = string.Empty;//证书序列号(Serial Number)
            string errMsg = string.Empty;//错误信息
            SAFEENGINECOMLib.SafeEngineCtlClass oEngine = new SafeEngineCtlClass();

            // Values are object because the success path stores the bool isSuccess beside strings;
            // JavaScriptSerializer then writes it as a JSON boolean.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            try
            {
                // Same session opening as in SignData, with the same device arguments and the
                // given password.
                int iRet = oEngine.SEH_InitialSession(10, "com1", password, 0, 10, "com1", "");
                if (oEngine.ErrorCode != 0)
                {
                    errMsg = GetErrCode(oEngine.ErrorCode);
                    // Failures put the error text under "randomPwd", not "errMsg", and add no
                    // "isSuccess" key, so callers must test isSuccess rather than the presence of
                    // randomPwd to tell a random value from an error message.
                    dic.Add("randomPwd", errMsg);
                    return dic;
                }

                // The own certificate and its detail are read only to be returned under
                // "certificate" and "seqNo"; the envelope below uses zbrCertificate instead.
                retCert = oEngine.SEH_GetSelfCertificate(10, "com1", password);
                if (oEngine.ErrorCode != 0)
                {
                    errMsg = GetErrCode(oEngine.ErrorCode);
                    dic.Add("randomPwd", errMsg);
                    return dic;
                }

                serialNumber = oEngine.SEH_GetCertDetail(retCert, 2);
                if (oEngine.ErrorCode != 0)
                {
                    errMsg = GetErrCode(oEngine.ErrorCode);
                    dic.Add("randomPwd", errMsg);
                    return dic;
                }

                // The string returned here is both handed back as randomPwd and used as the
                // plaintext sealed in the next step, so the two must come from the same call.
                retRandomPwd = oEngine.SEH_GenRandomBytes();
                if (oEngine.ErrorCode != 0)
                {
                    errMsg = GetErrCode(oEngine.ErrorCode);
                    dic.Add("randomPwd", errMsg);
                    return dic;
                }

                // This seals the random value with the certificate passed in by the caller, so
                // only the holder of that certificate's private key can open "encryptPwd".
                retEncryPwd = oEngine.SEH_Envelope(1, retRandomPwd, zbrCertificate);
                // If sealing fails, retRandomPwd is already set but is discarded; only the error
                // text is returned under randomPwd.
                if (oEngine.ErrorCode != 0)
                {
                    errMsg = GetErrCode(oEngine.ErrorCode);
                    dic.Add("randomPwd", errMsg);
                    return dic;
                }

                // On success the plain random value and its sealed form are returned side by side
                // with the own certificate data; errMsg is empty and isSuccess is true.
                dic.Add("randomPwd", retRandomPwd);
                dic.Add("encryptPwd", retEncryPwd);
                dic.Add("seqNo", serialNumber);
                dic.Add("certificate", retCert);
                dic.Add("errMsg", errMsg);
                dic.Add("isSuccess", true);

                return dic;
            }
            finally
            {
                // Runs on every exit, including the five early error returns and any exception
                // from the control.
                oEngine.SEH_ClearSession();
            }
        }

        #region 错误处理
        /// <summary>
        /// 根据错误号获取错误描述
        /// </summary>
        /// <param name="errcode">错误号</param>
        /// <returns></returns>
        public static string GetErrCode(int errcode)
        {
            // tmpVal stays empty when no case matches, and that empty value is what selects the
            // unknown-code text at the end.
            string tmpVal = "";
            int viewErrorCode;
            // Codes outside both ranges are switched on as given, so a value that already equals
            // one of the case constants also matches.
            viewErrorCode = errcode;
            // The device reports the codes shown in the messages below; map them onto the labels.
            if (errcode >= -2113667072 && errcode <= -2113667018)
            {
                // Shifts the first range so its lowest code lands on the 0x4300 case: offset =
                // errcode + 2113667072 runs from 0 to 54, giving cases 0x4300 to 0x4336. Example:
                // -2113667069 gives offset 3, case 0x4303, the private-key password message, whose
                // label shows the same -2113667069.
                viewErrorCode = unchecked((int)(0x80000000)) + 0x4300 + (errcode + 2113667072);
            }
            else if (errcode >= -2113666824 && errcode <= -2113666818)
            {
                // Same shift for the second range: offsets 0 to 6 map to cases 0x44d8 to 0x44de;
                // for example -2113666821 gives offset 3, case 0x44db, the login-error message.
                viewErrorCode = unchecked((int)(0x80000000)) + 0x44d8 + (errcode + 2113666824);
            }
            // Case labels are written as unchecked((int)0x80000000) plus an offset because the
            // literal 0x80000000 is a uint above int.MaxValue, and the constant cast would not
            // compile outside unchecked; adding a small positive offset to int.MinValue cannot
            // overflow.
            switch (viewErrorCode)
            {
                // First case of the first range; the cases then run without gaps through 0x4336,
                // one per offset.
                case unchecked((int)(0x80000000)) + 0x4300:
                    {
                        tmpVal = "装载动态库错误(-2113667072)";  //装载动态库错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4301:
                    {
                        tmpVal = "内存分配错误(-2113667071)";  //内存分配错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4302:
                    {
                        tmpVal = "读私钥设备错误(-2113667070)";  //读私钥设备错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4303:
                    {
                        tmpVal = "私钥密码错误(-2113667069)";  //私钥密码错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4304:
                    {
                        tmpVal = "读证书链设备错误(-2113667068)";  //读证书链设备错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4305:
                    {
                        tmpVal = "证书链密码错误(-2113667067)";  //证书链密码错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4306:
                    {
                        tmpVal = "读证书设备错误(-2113667066)";  //读证书设备错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4307:
                    {
                        tmpVal = "证书密码错误(-2113667065)";  //证书密码错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4308:
                    {
                        tmpVal = "私钥超时(-2113667064)";  //私钥超时
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4309:
                    {
                        tmpVal = "缓冲区太小(-2113667063)";  //缓冲区太小
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x430a:
                    {
                        tmpVal = "初始化环境错误(-2113667062)";  //初始化环境错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x430b:
                    {
                        tmpVal = "清除环境错误(-2113667061)";  //清除环境错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x430c:
                    {
                        tmpVal = "数字签名错误(-2113667060)";  //数字签名错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x430d:
                    {
                        tmpVal = "验证签名错误(-2113667059)";  //验证签名错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x430e:
                    {
                        tmpVal = "摘要错误(-2113667058)";  //摘要错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x430f:
                    {
                        tmpVal = "证书格式错误(-2113667057)";  //证书格式错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4310:
                    {
                        tmpVal = "数字信封错误(-2113667056)";  //数字信封错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4311:
                    {
                        tmpVal = "从LDAP获取证书错误(-2113667055)";  //从LDAP获取证书错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4312:
                    {
                        tmpVal = "证书已过期(-2113667054)";  //证书已过期
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4313:
                    {
                        tmpVal = "获取证书链错误(-2113667053)";  //获取证书链错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4314:
                    {
                        tmpVal = "证书链格式错误(-2113667052)";  //证书链格式错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4315:
                    {
                        tmpVal = "验证证书链错误(-2113667051)";  //验证证书链错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4316:
                    {
                        tmpVal = "证书已废除(-2113667050)";  //证书已废除
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4317:
                    {
                        tmpVal = "CRL格式错误(-2113667049)";  //CRL格式错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4318:
                    {
                        tmpVal = "连接OCSP服务器错误(-2113667048)";  //连接OCSP服务器错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4319:
                    {
                        tmpVal = "OCSP请求编码错误(-2113667047)";  //OCSP请求编码错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x431a:
                    {
                        tmpVal = "OCSP回包错误(-2113667046)";  //OCSP回包错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x431b:
                    {
                        tmpVal = "OCSP回包格式错误(-2113667045)";  //OCSP回包格式错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x431c:
                    {
                        tmpVal = "OCSP回包过期(-2113667044)";  //OCSP回包过期
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x431d:
                    {
                        tmpVal = "OCSP回包验证签名错误(-2113667043)";  //OCSP回包验证签名错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x431e:
                    {
                        tmpVal = "证书状态未知(-2113667042)";  //证书状态未知
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x431f:
                    {
                        tmpVal = "对称加解密错误(-2113667041)";  //对称加解密错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4320:
                    {
                        tmpVal = "获取证书信息错误(-2113667040)";  //获取证书信息错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4321:
                    {
                        tmpVal = "获取证书细目错误(-2113667039)";  //获取证书细目错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4322:
                    {
                        tmpVal = "获取证书唯一标识错误(-2113667038)";  //获取证书唯一标识错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4323:
                    {
                        tmpVal = "获取证书扩展项错误(-2113667037)";  //获取证书扩展项错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4324:
                    {
                        tmpVal = "PEM编码错误(-2113667036)";  //PEM编码错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4325:
                    {
                        tmpVal = "PEM解码错误(-2113667035)";  //PEM解码错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4326:
                    {
                        tmpVal = "产生随机数错误(-2113667034)";  //产生随机数错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4327:
                    {
                        tmpVal = "PKCS12参数错误(-2113667033)";  //PKCS12参数错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4328:
                    {
                        tmpVal = "私钥格式错误(-2113667032)";  //私钥格式错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4329:
                    {
                        tmpVal = "公私钥不匹配(-2113667031)";  //公私钥不匹配
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x432a:
                    {
                        tmpVal = "PKCS12编码错误(-2113667030)";  //PKCS12编码错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x432b:
                    {
                        tmpVal = "PKCS12格式错误(-2113667029)";  //PKCS12格式错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x432c:
                    {
                        tmpVal = "PKCS12解码错误(-2113667028)";  //PKCS12解码错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x432d:
                    {
                        tmpVal = "非对称加解密错误(-2113667027)";  //非对称加解密错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x432e:
                    {
                        tmpVal = "OID格式错误(-2113667026)";  //OID格式错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x432f:
                    {
                        tmpVal = "LDAP地址格式错误(-2113667025)";  //LDAP地址格式错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4330:
                    {
                        tmpVal = "LDAP地址错误(-2113667024)";  //LDAP地址错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4331:
                    {
                        tmpVal = "连接LDAP服务器错误(-2113667023)";  //连接LDAP服务器错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4332:
                    {
                        tmpVal = "LDAP绑定错误(-2113667022)";  //LDAP绑定错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4333:
                    {
                        tmpVal = "没有OID对应的扩展项(-2113667021)";  //没有OID对应的扩展项
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4334:
                    {
                        tmpVal = "获取证书级别错误(-2113667020)";  //获取证书级别错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x4335:
                    {
                        tmpVal = "读取配置文件错误(-2113667019)";  //读取配置文件错误
                        break;
                    }
                // 0x4336 is offset 54, the top of the first range (-2113667018); a new case above
                // it would not be reached unless the range check at the top is widened too.
                case unchecked((int)(0x80000000)) + 0x4336:
                    {
                        tmpVal = "私钥未载入(-2113667018)";  //私钥未载入
                        break;
                    }
                // Start of the second range; its seven cases 0x44d8 to 0x44de match the seven
                // codes -2113666824 to -2113666818.
                case unchecked((int)(0x80000000)) + 0x44d8:
                    {
                        tmpVal = "无效的登录凭证(-2113666824)";  //无效的登录凭证
                        break;
                    }
                // Unlike the others, this message spans several lines and lists steps for the user
                // to try; it still gets the common prefix below.
                case unchecked((int)(0x80000000)) + 0x44d9:
                    {
                        tmpVal = "参数错误(-2113666823)\r\n请尝试以下措施：\r\n1.vista操作系统请尝试以管理员身份运行IE浏览器；\r\n2.运行IE8.0浏览器请以兼容模式运行(工具--兼容性视图）；\r\n3.关闭防病毒以及诸如360安全卫士等软件后重新尝试；\r\n4.将https://www.tender-portal.example/网址加入信任站点。\r\n\r\n    具体请查看网上招投标专区-网上操作说明";  //参数错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x44da:
                    {
                        tmpVal = "不是服务器证书(-2113666822)";  //不是服务器证书
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x44db:
                    {
                        tmpVal = "登录错误(-2113666821)";  //登录错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x44dc:
                    {
                        tmpVal = "证书验证方式错误(-2113666820)";  //证书验证方式错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x44dd:
                    {
                        tmpVal = "随机数验证错误(-2113666819)";  //随机数验证错误
                        break;
                    }
                case unchecked((int)(0x80000000)) + 0x44de:
                    {
                        // Last case of the second range (offset 6); there is no default, so any
                        // other value leaves tmpVal empty.
                        tmpVal = "与单点登录客户端代理通信(-2113666818)";  //与单点登录客户端代理通信
                        break;
                    }
            }

            // An unmatched code, including 0, yields the unknown-code text rather than an empty
            // string, so every path returns a non-empty message.
            if (tmpVal == "")
            {
                tmpVal = "数字证书验证错误，错误代码未知！";
            }
            else
            {
                // Known codes get the same prefix as the unknown case, so every returned string
                // starts with 数字证书验证错误.
                tmpVal = "数字证书验证错误：" + tmpVal;
            }

            return tmpVal;
        }
        #endregion
    }
}
