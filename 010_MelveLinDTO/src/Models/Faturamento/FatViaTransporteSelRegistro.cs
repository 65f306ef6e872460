/*
 * Extends BuscaSelRegistro with a required MultiplaEscolha flag; as a bool, false still passes
 * [Required].
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatViaTransporteSelRegistro : BuscaSelRegistro
    {
        [Required]
        public bool MultiplaEscolha { get; set; }
    }
}
