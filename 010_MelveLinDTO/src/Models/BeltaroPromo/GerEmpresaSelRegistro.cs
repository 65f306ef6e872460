/*
 * Extends BuscaSelRegistro with a MultiplaEscolha flag and a Usuario number, both marked Required.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.BeltaroPromo
{
    public class GerEmpresaSelRegistro : BuscaSelRegistro
    {
        [Required]
        public bool MultiplaEscolha { get; set; }
        [Required]
        public int Usuario { get; set; }
    }
}
