/*
 * Holds values and a supplier for a requisition, like RequestAprovarModel. It has no Usuario, and
 * UsuarioAprovador is an optional int?, so it can be sent without an approver.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RequestSalvarModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int NroRequisicao { get; set; }
        public int? UsuarioAprovador { get; set; }
        [Required]
        public decimal ValorVenda { get; set; }
        [Required]
        public decimal ValorCusto { get; set; }
        [Required]
        public int Fornecedor { get; set; }
        public string? ObsAprovador { get; set; }
    }
}
