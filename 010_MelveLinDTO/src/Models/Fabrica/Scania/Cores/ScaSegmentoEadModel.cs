/*
 * Parses an EAD line in which each data field is immediately followed by a two-digit code, read
 * into CodigoErro1 to CodigoErro7 in order. The constructor slices at fixed offsets and needs at
 * least 73 characters. Empresa and Revenda are not on the line and stay 0 until assigned.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores;

public class ScaSegmentoEadModel
{
    public string Fixo { get; set; } = "EAD";  
    [ MaxLength(15)]
    public string Segmento { get; set; }  
    [ Range(0, 99999, ErrorMessage="Campo pode ter no máximo de 5 digitos")]
    public int CodConc { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro1 { get; set; }  
    [ Range(0, 999999, ErrorMessage="Campo pode ter no máximo de 6 digitos")]
    public int ScaPedido { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro2 { get; set; }  
    public char CaracteristicaPedido { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro3 { get; set; }  
    public char ViaTransporte { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro4 { get; set; }  
    [ Range(0, 9999, ErrorMessage="Campo pode ter no máximo de 4 digitos")]
    public int Transportadora { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro5 { get; set; }  
    [ MaxLength(15)]
    public string NroOs { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro6 { get; set; }  
    [ MaxLength(21)]
    public string ChassiMotor { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro7 { get; set; }  

    [NotMapped]
    public int Empresa { get; set; }
    [NotMapped]
    public int Revenda { get; set; }


    /// <summary>
    /// Every CodigoErro slice is two characters parsed with int.Parse, so a blank code throws
    /// FormatException instead of becoming zero.
    /// </summary>
    public ScaSegmentoEadModel(string linhaArq)
    {
        Fixo = linhaArq.Substring(00, 03);
        // Text fields keep their padding because none of them are trimmed.
        Segmento = linhaArq.Substring(03, 15);
        CodConc = int.Parse(linhaArq.Substring(18, 5));
        CodigoErro1 = int.Parse(linhaArq.Substring(23, 02));
        ScaPedido = int.Parse(linhaArq.Substring(25, 6));
        CodigoErro2 = int.Parse(linhaArq.Substring(31, 02));
        // char.Parse on a one-character slice returns that character, including a space.
        CaracteristicaPedido = char.Parse(linhaArq.Substring(33, 1));
        CodigoErro3 = int.Parse(linhaArq.Substring(34, 02));
        ViaTransporte = char.Parse(linhaArq.Substring(36, 1));
        CodigoErro4 = int.Parse(linhaArq.Substring(37, 02));
        // A four-digit field, e.g. "0123", parses to 123.
        Transportadora = int.Parse(linhaArq.Substring(39, 4));
        CodigoErro5 = int.Parse(linhaArq.Substring(43, 02));
        NroOs = linhaArq.Substring(45, 15);
        CodigoErro6 = int.Parse(linhaArq.Substring(60, 02));
        // Only nine characters are read, though the attribute permits up to 21.
        ChassiMotor = linhaArq.Substring(62, 09);
        CodigoErro7 = int.Parse(linhaArq.Substring(71, 02));
    }
}
