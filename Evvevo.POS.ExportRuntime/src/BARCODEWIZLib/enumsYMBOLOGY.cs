/*
 * Declares barcode symbologies as an embedded COM interop enum. The Guid and TypeIdentifier
 * attributes match it to the type library's enum by identity, so each member's numeric value has
 * to stay as listed.
 */
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace BARCODEWIZLib
{
    [Guid("3884DAC8-F7D9-4963-85CA-779428D93B53")]
    [TypeIdentifier("a60ca8e7-c49b-4074-a698-3dbd6a58a462", "BARCODEWIZLib.enumSYMBOLOGY")]
    public enum enumSYMBOLOGY
    {
        Code_39 = 0,
        Code_39_Extended = 1,
        Code_128_A = 2,
        Code_128_B = 3,
        Code_128_C = 4,
        Code_128_Auto = 5,
        EAN_128 = 6,
        Interleaved_2of5 = 7,
        Standard_2of5 = 8,
        Code_93 = 9,
        Code_11 = 10,
        Codabar = 11,
        MSI_Plessey = 12,
        UPC_A = 13,
        UPC_E = 14,
        EAN_13 = 15,
        EAN_8 = 16,
        IntelligentMail = 17,
        PostNet = 18,
        RoyalMail = 19,
        PDF417 = 20,
        DataMatrix = 21,
        /// <summary>
        /// ToWpfImage treats QR_Code specially and sizes the image to the control; every other
        /// member leaves the bitmap at its natural size.
        /// </summary>
        QR_Code = 22
    }
}
