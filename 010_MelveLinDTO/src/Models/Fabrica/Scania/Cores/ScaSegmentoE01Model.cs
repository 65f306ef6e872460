/*
 * Builds an E01 record from one fixed-width line by cutting its numeric and text fields at fixed
 * offsets. The line must be at least 29 characters long or Substring throws.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores;

public class ScaSegmentoE01Model
{
    public string Fixo { get; set; } = "E01";  
    [ Range(0, 99999, ErrorMessage="Campo pode ter no máximo de 5 digitos")]
    public int CodConc { get; set; }  
    [ Range(0, 999999, ErrorMessage="Campo pode ter no máximo de 6 digitos")]
    public int Pedido { get; set; }  
    [ Range(0, 9999, ErrorMessage="Campo pode ter no máximo de 4 digitos")]
    public string Ano { get; set; }  
    [ MaxLength(10)]
    public string Data { get; set; }   
    [ Range(0, 99, ErrorMessage="Campo pode ter no máximo de 2 digitos")]
    public int Caracteristica { get; set; }   
    [ MaxLength(1)]
    public string TipoEntrada { get; set; } 
    
    public ScaSegmentoE01Model(string linhaArq)
    {
        Fixo = linhaArq.Substring(00, 03);
        CodConc = int.Parse(linhaArq.Substring(03, 05));
        Pedido = Convert.ToInt32(linhaArq.Substring(08, 06));
        // Kept as text, so leading zeros in the four characters survive.
        Ano = linhaArq.Substring(14, 04);
        // Two, two and four characters joined by slashes give a ten-character value such as
        // "AA/BB/CCCC", which fits MaxLength(10).
        Data = linhaArq.Substring(18, 02) + "/" + linhaArq.Substring(20, 02) + "/" + linhaArq.Substring(22, 04);
        Caracteristica = Convert.ToInt32(linhaArq.Substring(26, 02));
        TipoEntrada = linhaArq.Substring(28, 1);
    }

}
