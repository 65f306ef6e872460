/*
 * Request keyed by IdRetornoGarantia, from 0 to 9999999999, plus TipoCustoPeca; Required rejects a
 * null, empty or whitespace TipoCustoPeca, and MaxLength(3) rejects four or more characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania;

public class ScaRetornoGarantiaItensBuscaTotaisRequest
{
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    [Column("ID_RETORNO_GARANTIA")]
    public long IdRetornoGarantia { get; set; }
    /////////////////////////////////////////////////////////////////
    [Required]
    [MaxLength(3)]
    [Column("TIPO_CUSTO_PECA")]
    public string TipoCustoPeca { get; set; }
}
