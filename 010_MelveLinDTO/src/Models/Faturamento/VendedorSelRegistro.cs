/*
 * Extends BuscaSelRegistro with Empresa, Revenda and a required MultiplaEscolha bool, which passes
 * [Required] even when false.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class VendedorSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        [Required]
        public bool MultiplaEscolha { get; set; }
    }
}
