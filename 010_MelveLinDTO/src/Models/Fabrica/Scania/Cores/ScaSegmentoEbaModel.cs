/*
 * Parses an EBA vehicle model line at fixed offsets into model description fields, and also sets
 * the inherited Modelo. Every text field is trimmed, and the line must be at least 217 characters
 * long.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores;
public class ScaSegmentoEbaModel : VeiModeloScaniaBaseModel
{
    public string Fixo { get; set; } = "EBA";  
    [ MaxLength(20, ErrorMessage="Campo pode ter no máximo de 20 caracteres")]
    public string DesMarcaScania { get; set; }  
    [ MaxLength(50, ErrorMessage="Campo pode ter no máximo de 50 caracteres")]
    public string ModResumidoScania { get; set; }  
    [ MaxLength(50, ErrorMessage="Campo pode ter no máximo de 50 caracteres")]
    public string DesModelo { get; set; }  
    [ MaxLength(20, ErrorMessage="Campo pode ter no máximo de 20 caracteres")]
    public string PotScania { get; set; }  
    [ MaxLength(10, ErrorMessage="Campo pode ter no máximo de 10 caracteres")]
    public string TracaoScania { get; set; }  
    [ MaxLength(9, ErrorMessage="Campo pode ter no máximo de 9 caracteres")]
    public string Cmkg { get; set; }  
    [ Range(0, 999999999, ErrorMessage="Campo pode ter no máximo de 9 digitos")]
    public int PesoBruto { get; set; }  
    [ MaxLength(20, ErrorMessage="Campo pode ter no máximo de 20 caracteres")]
    public string DesChassiScania { get; set; }  
    [ MaxLength(20, ErrorMessage="Campo pode ter no máximo de 20 caracteres")]
    public string ClasModeloScania { get; set; }  


    public ScaSegmentoEbaModel(string linhaArq)
    {
        Fixo = linhaArq.Substring(00, 03);
        // Modelo is declared on VeiModeloScaniaBaseModel. The six characters are trimmed, so "ABC
        // " is stored as "ABC".
        Modelo = linhaArq.Substring(03, 06).Trim();
        // Each text field is read at exactly its MaxLength width and then trimmed, so stored
        // values may be shorter than the width but never longer than the limit.
        DesMarcaScania = linhaArq.Substring(09, 20).Trim();
        ModResumidoScania = linhaArq.Substring(29, 50).Trim();
        DesModelo = linhaArq.Substring(79, 50).Trim();
        PotScania = linhaArq.Substring(129, 20).Trim();
        TracaoScania = linhaArq.Substring(149, 10).Trim();
        Cmkg = linhaArq.Substring(159, 9).Trim();
        // The slice holds at most nine digits, e.g. "000018000" parses to 18000. The maximum,
        // 999999999, still fits in an int, but a blank slice throws FormatException.
        PesoBruto = int.Parse(linhaArq.Substring(168, 9));
        DesChassiScania = linhaArq.Substring(177, 20).Trim();
        ClasModeloScania = linhaArq.Substring(197, 20).Trim();
    }
}
