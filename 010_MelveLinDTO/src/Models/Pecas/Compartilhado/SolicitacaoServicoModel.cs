/*
 * Adds a service request code of at most nine characters to the attendance identification.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class SolicitacaoServicoModel : DadosIdentificacaoAtendimentoModel
    {
        [MaxLength(9)]
        public string SolicitacaoServico { get; set; }
    }
}
