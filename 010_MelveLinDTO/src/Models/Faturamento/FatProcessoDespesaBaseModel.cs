/*
 * Holds the three fields that locate an expense process: Empresa (0 to 999,999), Revenda (0 to 99)
 * and NroProcesso (0 to 9,999,999), each mapped to its database column and rejected by validation
 * when negative or out of range.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

public class FatProcessoDespesaBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }
    
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }
    
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("NRO_PROCESSO")]
    public int NroProcesso { get; set; }

}
