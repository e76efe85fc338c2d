// Stand-in for the cipher library that hides the cloud save (HCPlayerProfile) and the remote
// configuration (RemoteConfigurationManager). By the project's rule it encodes and decodes
// nothing: Process() always throws NotSupportedException. EncryptionFactory is in the global
// namespace because RemoteConfigurationManager.cs names it without any using.
using System;
using System.Collections.Generic;
using ConfigurationEncryptor;

public static class EncryptionFactory
{
    public static Encryptor GetEncryptor(bool a, bool b) { return new Encryptor(); }
    public static Decryptor GetDecryptor(bool a, bool b) { return new Decryptor(); }
}

namespace ConfigurationEncryptor
{
    public class Encryptor
    {
        public void AddInputData(byte[] data) { }
        public byte[] Process() { throw new NotSupportedException("The save cipher is not part of this build."); }
    }

    public class Decryptor
    {
        public void SetInputData(byte[] data) { }
        public List<byte[]> Process() { throw new NotSupportedException("The save cipher is not part of this build."); }
    }
}
