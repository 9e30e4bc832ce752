public class EncryManager : SingletonBehaviour<EncryManager>
{
    byte[] des_key = null;

    int index_rsa_public;
    int index_rsa_private;
    int index_des;

    string rsa_public_key = "<RSAKeyValue><Modulus>mju6TOOS2sF6RYI1AtK5uhdqKzGPoY8IMK8vgPQ6d6OFl3BIG2FhKAvZvO9F1LtlnOotdIK0L1AwZdzq0vngIhmtTlmcWoila6gt/af3KYd5RAyZ0iqi7lG5MvHkyYaxYk1BfrJfS8BlkX7a/WceE13kzQjZBLYHg+gqOymTfTk=</Modulus><Exponent>EQ==</Exponent></RSAKeyValue>";

    string server_private_key = "RSA_PRIVATE_KEY_PLACEHOLDER";

    public string Encrypt(string data,EncryType type)
    {
        if (type == EncryType.None || type == EncryType.RSA) {
            return EncryptHelper.RSAEncrypt(data, rsa_public_key);
        }
        return EncryptHelper.DESEncrypt(data,des_key,des_key) ;
    }
    
    public string Decrypt(string data, EncryType type = EncryType.DES)
    {
        if (type == EncryType.None || type == EncryType.RSA)
        {
            return EncryptHelper.RSADecrypt(data, server_private_key);
        }

        return EncryptHelper.DESDecrypt(data, des_key, des_key);
    }

    public void SetDesKey(string key) {
        des_key = System.Text.UTF8Encoding.UTF8.GetBytes(key);
    }
}
