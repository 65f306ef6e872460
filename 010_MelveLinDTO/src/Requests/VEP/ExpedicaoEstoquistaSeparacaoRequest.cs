/*
 * Names a romaneio on top of DadosIdentificacaoAtendimentoModel; here Login and Senha are
 * optional, unlike in ExpedicaoRequest.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.VEP
{
    public class ExpedicaoEstoquistaSeparacaoRequest : DadosIdentificacaoAtendimentoModel
    {
        [Required]
        public long Romaneio { get; set; }
        public string Login { get; set; }
        public string Senha { get; set; }
    }
}
