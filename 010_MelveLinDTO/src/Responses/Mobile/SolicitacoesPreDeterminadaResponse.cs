/*
 * Repeats the three strings of SolicitacaoResponse and adds a child list of SolicitacaoResponse,
 * which starts as null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class SolicitacoesPreDeterminadaResponse
    {
        public string DescricaoSolicitacao { get; set; }
        public string TipoClassificacao { get; set; }
        public string CodigoTipoServico { get; set; }
        public List<SolicitacaoResponse> Solicitacoes { get; set; }
    }
}
