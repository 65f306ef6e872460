/*
 * Holds only IdRetornoGarantiaItensPec, which is required and must lie from 0 through 9999999999,
 * the ten-digit limit its message names.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaRetornoGarantiaItensPecBaseModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA_ITENS_PEC")]
        public long IdRetornoGarantiaItensPec { get; set; }

    }
}
