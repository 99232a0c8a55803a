/*
 * Declares key-usage bit flags whose values equal those of X509KeyUsageFlags, so a cast between
 * the two enums keeps each bit's meaning.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Net.Security;
using System.Windows.Forms;

namespace ValroVex.DigitalSign
{
    [ComVisible(true)]
    [Flags]
    internal enum KeyUsageFlags
    {
        DigitalSignature = 0x80,
        NonRepudiation = 0x40,
        KeyEncipherment = 0x20,
        DataEncipherment = 0x10,
        KeyAgreement = 0x8,
        KeyCertSign = 0x4,
        CrlSign = 0x2,
        EncipherOnly = 0x1,
        DecipherOnly = 0x8000
    }
}
