/*
 * Response with conversion-sheet data plus a services block and a parts block. Each block pairs
 * its list with a nullable total.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaMovHistConversao;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaMovHistConversao
{
    public class ObterDetalhesMovHistConversaoResponse
    {
        public DadosFichaConversaoModel DadosFichaConversao { get; set; }
        public DadosServicosModel DadosServicos { get; set; }
        public DadosPecasModel DadosPecas { get; set; }

        public ObterDetalhesMovHistConversaoResponse()
        {
        }
    }

    /// <summary>
    /// Declared in this namespace, so it is a different type from the same-named class in
    /// ConsultaDetalhadaNf even though both have the same shape; moving values between them needs
    /// mapping.
    /// </summary>
    public class DadosServicosModel
    {
        public IEnumerable<DadosServicoModel> Servicos { get; set; }

        /// <summary>
        /// Stored as given, not summed from Servicos.
        /// </summary>
        public decimal? ValorTotal { get; set; }
    }

    public class DadosPecasModel
    {
        public IEnumerable<DadosPecaModel> Pecas { get; set; }

        public decimal? ValorTotal { get; set; }
    }
}
