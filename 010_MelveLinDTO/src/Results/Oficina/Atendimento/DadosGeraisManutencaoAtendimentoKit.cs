/*
 * Input for kit maintenance on a service call: it extends IdentificadorBaseAtendimentoModel with a
 * required Contato and NroSolicitacao, a TipoServicoOS and an optional Kit.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class DadosGeraisManutencaoAtendimentoKit : IdentificadorBaseAtendimentoModel
    {
        [Required]
        public long Contato { get; set; }
        [Required]
        public int NroSolicitacao { get; set; }

        public string TipoServicoOS { get; set; }
        public int? Kit { get; set; }

    }
}
