/*
 * Invoice detail response with invoice data, services and parts blocks that each carry a nullable
 * total, and a sequence of vehicles.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaNf;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaNf
{
    public class ObterDetalhesNfResponse
    {
        public DadosNotaFiscalModel DadosNotaFiscal { get; set; }
        public DadosServicosModel DadosServicos { get; set; }
        public DadosPecasModel DadosPecas { get; set; }
        public IEnumerable<ListarVeiculosModel> Veiculos { get; set; }

        public ObterDetalhesNfResponse()
        {
        }
    }

    /// <summary>
    /// A distinct type from the same-named class in ConsultaDetalhadaMovHistConversao despite the
    /// identical shape; the two can't be assigned to each other without mapping.
    /// </summary>
    public class DadosServicosModel
    {
        /// <summary>
        /// DadosServicoModel resolves through the ConsultaDetalhadaNf models using directive.
        /// </summary>
        public IEnumerable<DadosServicoModel> Servicos { get; set; }

        public decimal? ValorTotal { get; set; }
    }

    public class DadosPecasModel
    {
        public IEnumerable<DadosPecaModel> Pecas { get; set; }

        /// <summary>
        /// Stored as given; nothing here sums it from Pecas.
        /// </summary>
        public decimal? ValorTotal { get; set; }
    }
}
