/*
 * Builds an E02 record from a fixed-width line: a seven-character part code kept as untrimmed text
 * and a seven-digit quantity. The line needs at least 17 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores;

public class ScaSegmentoE02Model
{
    public string Fixo { get; set; } = "E02";  
    [ Range(0, 9999999, ErrorMessage="Campo pode ter no máximo de 7 digitos")]
    public string Peca { get; set; }  
    [ Range(0, 9999999, ErrorMessage="Campo pode ter no máximo de 7 digitos")]
    public int Qtde { get; set; } 
    
    public ScaSegmentoE02Model(string linhaArq)
    {
        Fixo = linhaArq.Substring(00, 03);
        Peca = linhaArq.Substring(03, 07);
        Qtde = Convert.ToInt32(linhaArq.Substring(10, 07));
    }

}
