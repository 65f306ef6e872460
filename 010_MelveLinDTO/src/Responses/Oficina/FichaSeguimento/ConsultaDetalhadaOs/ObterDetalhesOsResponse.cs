/*
 * Full OS detail: header data and sequences of requests, parts, contacts and questionnaires. The
 * services are nested as a ListarServicosOsResponse, which carries its own total.
 */
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaOs;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaOs
{
    public class ObterDetalhesOsResponse
    {
        public DadosOrdemServicoModel DadosOrdemServico { get; set; }
        public IEnumerable<DadosSolicitacaoModel> Solicitacoes { get; set; }
        public IEnumerable<DadosPecaModel> Pecas { get; set; }
        public ListarServicosOsResponse Servicos { get; set; }
        public IEnumerable<DadosContatoModel> Contatos { get; set; }
        public IEnumerable<DadosQuestionarioModel> Questionarios { get; set; }

        /// <summary>
        /// Empty constructor that leaves every property null.
        /// </summary>
        public ObterDetalhesOsResponse()
        {
        }
    }
}
