/*
 * Groups OS tracking data with item and service sequences taken from the
 * ConsultaDetalhadaHistPassConversao model namespace.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaHistPassConversao;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaHistPassConversao
{
    public class ObterDetalhesHistPassConversaoResponse
    {
        public DadosAcompanhamentoOsModel DadosAcompanhamentoOs { get; set; }
        public IEnumerable<ItemModel> Itens { get; set; }
        public IEnumerable<ServicoModel> Servicos { get; set; }

        /// <summary>
        /// Empty constructor; all properties start null, so callers must assign them or check them
        /// for null.
        /// </summary>
        public ObterDetalhesHistPassConversaoResponse()
        {
        }
    }
}
