/*
 * Only Empresa carries [Required], and a non-nullable int always meets it, even at 0. Selecionados
 * and TipoDesconsiderar may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroVeiSituacaoRequest
    {
        [Required]
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
        public string TipoDesconsiderar { get; set; }

    }
}
