/*
 * Static helpers for RSA and DES encryption. Each string overload turns UTF-8 text into bytes,
 * calls the byte overload and Base64-encodes the result, and decryption reverses this by
 * Base64-decoding first and returning UTF-8 text. RSA keys travel as XML strings of the form
 * RSAGenerateKey produces, and DES needs the same key and IV on both sides.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class EncryptHelper
{
    #region RSA
    /*
        1. 利用RSA产生公钥和私钥
        2. 利用公钥和私钥进行加密和解密
        为了方便网络传输我们利用BASE64把字符串和字节进行相互转换
    */
    /// <summary>
    /// 产生公钥和密钥
    /// </summary>
    /// <param name="privateKey">密钥内容</param>
    /// <param name="publicKey">公钥内容</param>
    public static void RSAGenerateKey(ref string privateKey, ref string publicKey)
    {
        // Uses the provider's default key size; the true flag also exports the private parameters,
        // so privateKey can both encrypt and decrypt while publicKey can only encrypt.
        RSACryptoServiceProvider c = new RSACryptoServiceProvider();
        privateKey = c.ToXmlString(true);
        publicKey = c.ToXmlString(false);
    }

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="data">内容</param>
    /// <param name="publicKey">公钥</param>
    /// <returns></returns>
    public static string RSAEncrypt(string data, string publicKey)
    {
        byte[] PlainText = Encoding.UTF8.GetBytes(data);
        //开始加密
        byte[] CipherBytes = RSAEncrypt(PlainText, publicKey);
        string CipherText = Convert.ToBase64String(CipherBytes);
        return CipherText;
    }

    public static byte[] RSAEncrypt(byte[] data, string publicKey)
    {
        RSACryptoServiceProvider r1 = new RSACryptoServiceProvider();
        r1.FromXmlString(publicKey);
        // false selects PKCS#1 v1.5 padding, which limits input to the key size in bytes minus 11,
        // e.g. 117 bytes for a 1024-bit key; longer data throws.
        byte[] ret = r1.Encrypt(data, false);
        return ret;
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="data"></param>
    /// <param name="privateKey"></param>
    /// <returns></returns>
    public static string RSADecrypt(string data, string privateKey)
    {
        // 开始解密
        byte[] PlainBytes =RSADecrypt(Convert.FromBase64String(data), privateKey);
        string PlainText = Encoding.UTF8.GetString(PlainBytes);
        return PlainText;
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="data"></param>
    /// <param name="privateKey"></param>
    /// <returns></returns>
    public static byte[] RSADecrypt(byte[] data, string privateKey)
    {
        RSACryptoServiceProvider r2 = new RSACryptoServiceProvider();
        r2.FromXmlString(privateKey);
        // Needs a key string that includes the private parameters, and the same padding mode that
        // was used to encrypt.
        byte[] ret = r2.Decrypt(data, false);
        return ret;
    }
    #endregion

    #region DES
    /// <summary>
    /// Output is Base64 so it can travel as text; DESDecrypt with the same key and IV recovers the
    /// original string.
    /// </summary>
    public static string DESEncrypt(string data, byte[] desrgbKey, byte[] desrgbIV)
    {
        //得到加密后字节数组
        byte[] encryptBytes =DESEncrypt(Encoding.UTF8.GetBytes(data), desrgbKey,desrgbIV);
        //返回加密后字符串，默认utf-8编码
        return Convert.ToBase64String(encryptBytes);
    }
    // des加密
    public static byte[] DESEncrypt(byte[] data, byte[] desrgbKey, byte[] desrgbIV)
    {
        // DES加密服务
        DESCryptoServiceProvider d = new DESCryptoServiceProvider();

        // 从内存中开始输入，然后用加密流把数放到加密流中加密
        MemoryStream stream = new MemoryStream();
        //输出加密数据流
        CryptoStream cryptoStream = new CryptoStream(stream, d.CreateEncryptor(desrgbKey, desrgbIV), CryptoStreamMode.Write);
        //放到缓冲区里加密
        cryptoStream.Write(data, 0, data.Length);
        //将缓冲区中的数据全部加密
        cryptoStream.FlushFinalBlock();
        // Read only after FlushFinalBlock, because the padded last block is written there; with an
        // 8-byte key and IV, 5 input bytes give 8 output bytes and 8 give 16.
        return stream.ToArray();
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string DESDecrypt(string data, byte[] desrgbKey, byte[] desrgbIV)
    {
        //调用解密方法
        byte[] decryptByte = DESDecrypt(Convert.FromBase64String(data), desrgbKey, desrgbIV);
        //返回解密后字符串，默认utf-8编码
        string decryptStr = Encoding.UTF8.GetString(decryptByte);
        return decryptStr;
    }

    // des解密
    public static byte[] DESDecrypt(byte[] data, byte[] desrgbKey, byte[] desrgbIV)
    {
        // DES加密服务
        DESCryptoServiceProvider d = new DESCryptoServiceProvider();
        // 从内存中开始输入，然后用解密流把数放到解密流中解密
        MemoryStream stream = new MemoryStream();
        // 设置Mode为CBC模式
        d.Mode = CipherMode.CBC;
        // 输出解密数据流
        CryptoStream cryptoStream = new CryptoStream(stream, d.CreateDecryptor(desrgbKey, desrgbIV), CryptoStreamMode.Write);
        // 放到缓冲区里解密
        cryptoStream.Write(data, 0, data.Length);
        // 将缓冲区中的数据全部解密
        cryptoStream.FlushFinalBlock();
        // Setting CBC matches the provider default that DESEncrypt relies on; a wrong key, wrong
        // IV or corrupted data usually makes FlushFinalBlock throw on bad padding.
        return stream.ToArray();
    }
    #endregion
}
