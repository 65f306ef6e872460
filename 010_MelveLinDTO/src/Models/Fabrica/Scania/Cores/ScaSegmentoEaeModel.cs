/*
 * Parses an EAE line where each value is followed by a two-digit code, read into CodigoErro1 to
 * CodigoErro5. Offsets are fixed and the line must be at least 54 characters long. Empresa and
 * Revenda are not filled here.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores;
public class ScaSegmentoEaeModel
{
    public string Fixo { get; set; } = "EAE";  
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
    [ MaxLength(7)]
    public string ItemEstoquePub { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro3 { get; set; }  
    [ MaxLength(7)]
    public string Quantidade { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro4 { get; set; }  
    public char Pendencia { get; set; }  
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int CodigoErro5 { get; set; }  

    [NotMapped]
    public int Empresa { get; set; }
    [NotMapped]
    public int Revenda { get; set; }


    public ScaSegmentoEaeModel(string linhaArq)
    {
        Fixo = linhaArq.Substring(00, 03);
        Segmento = linhaArq.Substring(03, 15);
        CodConc = int.Parse(linhaArq.Substring(18, 05));
        CodigoErro1 = int.Parse(linhaArq.Substring(23, 02));
        ScaPedido = int.Parse(linhaArq.Substring(25, 06));
        CodigoErro2 = int.Parse(linhaArq.Substring(31, 02));
        // Trimmed, so a padded code such as "123" followed by four spaces is stored as "123".
        ItemEstoquePub = linhaArq.Substring(33, 7).Trim();
        CodigoErro3 = int.Parse(linhaArq.Substring(40, 02));
        // Kept as the raw seven characters, neither parsed nor trimmed. Leading zeros and spaces
        // remain, and a non-numeric quantity does not stop construction.
        Quantidade = linhaArq.Substring(42, 07);
        CodigoErro4 = int.Parse(linhaArq.Substring(49, 02));
        Pendencia = char.Parse(linhaArq.Substring(51, 1));
        // int.Parse throws FormatException on a blank code, so an empty code column fails the
        // whole line.
        CodigoErro5 = int.Parse(linhaArq.Substring(52, 02));
    }



}
