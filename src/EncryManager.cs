/// <summary>
/// Encrypts and decrypts strings for request payloads, choosing RSA or DES for each call from an
/// EncryType. RSA encryption uses the embedded public key, and RSA decryption uses the embedded
/// private key. The DES paths use whatever bytes SetDesKey last stored, passing them to
/// EncryptHelper as both the key and the IV. None is treated the same as RSA, so only DES reaches
/// the symmetric cipher.
/// </summary>
public class EncryManager : SingletonBehaviour<EncryManager>
{
    /// <summary>
    /// Stays null until SetDesKey runs, so DES calls made before then pass null to EncryptHelper.
    /// </summary>
    byte[] des_key = null;

    int index_rsa_public;
    int index_rsa_private;
    int index_des;

    string rsa_public_key = "<RSAKeyValue><Modulus>mju6TOOS2sF6RYI1AtK5uhdqKzGPoY8IMK8vgPQ6d6OFl3BIG2FhKAvZvO9F1LtlnOotdIK0L1AwZdzq0vngIhmtTlmcWoila6gt/af3KYd5RAyZ0iqi7lG5MvHkyYaxYk1BfrJfS8BlkX7a/WceE13kzQjZBLYHg+gqOymTfTk=</Modulus><Exponent>EQ==</Exponent></RSAKeyValue>";

    string server_private_key = "<RSAKeyValue><Modulus>uIuZlM4WWDnVtr+iA4KCg7uX3iUQmV49qQGFo5ZP/9mdzPHV9NV0KcpuiXyomOPRMfV6UXzSrTOIsXW/QLGtAELJxymys54kC8LrHELcw6djbPgHNAVFT/FuJRTbWhCgiw13KBEFc1rv8v80FG5PC66Lt5X2QYAMXAbsC9P3QQk=</Modulus><Exponent>AQAB</Exponent><P>4jAcg1HELqKXRlOEfGhD3efUebE5qlpXTGu21c9dSjODhlYcndEhFJ9OevgYfmHrKN8CzbcVCjU2R/lAD2F2NQ==</P><Q>0N5o6PdmWcEyj2XOdom0BxVj0DHD/JPaOIs+lnQYG78YU2v6+CP1QO9WCEQe1VPDDDWhaFDRePx++NH+J2ZqBQ==</Q><DP>cqxFqGYp+iLAYw0wnAoYbkZ8uH2baLyIidwKQ/fvqhDX26GIvJIsHVJu7XUepeRq3rvBph3t8tDrhi3dxm55CQ==</DP><DQ>ghUCYZUzOVMJmiVdoJXCeWbo8xELbpLmpbCTGkDTgvRQwiPN+hzq8bYdbqh+S34PS9ta2wz6aM9YhL7D+uXdwQ==</DQ><InverseQ>vTKKPv53yNyrx5rMd+lp3jjSWsOGx11+cWdFyrLOw1Iohokbwqv/aC9H/UNOp4dOA2e7HzBLRnwZkuOgWfsAIA==</InverseQ><D>DU4bS4w0NjYtP1i/oIsnR8Idp+l6MeSGg4nVjb7Hk8Wnx9/jshw1nNG4eHchXKyIJ5bwM7HRKqWdhFXd7RciRtQsBwhV9Ik57EbioQX/AqPIZKHtgHH6y/m7+haopNbdZXKP6llFC7/YjSUI8Mr7Ja8dM6tl7u9uADomoUxk3xE=</D></RSAKeyValue>";

    public string Encrypt(string data,EncryType type)
    {
        // None falls into the RSA branch, so a request marked EncryType.None still gets
        // RSA-encrypted when it comes through here.
        if (type == EncryType.None || type == EncryType.RSA) {
            return EncryptHelper.RSAEncrypt(data, rsa_public_key);
        }
        return EncryptHelper.DESEncrypt(data,des_key,des_key) ;
    }
    
    /// <summary>
    /// The default is DES, unlike Encrypt, which has no default; None still selects RSA here as
    /// well.
    /// </summary>
    public string Decrypt(string data, EncryType type = EncryType.DES)
    {
        if (type == EncryType.None || type == EncryType.RSA)
        {
            return EncryptHelper.RSADecrypt(data, server_private_key);
        }

        return EncryptHelper.DESDecrypt(data, des_key, des_key);
    }

    public void SetDesKey(string key) {
        // The key length is the UTF-8 byte count of the string: an 8-character ASCII string gives
        // 8 bytes, while non-ASCII characters take more than one byte each.
        des_key = System.Text.UTF8Encoding.UTF8.GetBytes(key);
    }
}
