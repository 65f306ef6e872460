/*
 * Extends FiltroPropostaFIModel with a proposal's client, seller, vehicle and sale details, each
 * person as an int code beside a name string. Situacao and TipoVenda are strings here, unlike the
 * char codes in ConsultaPropostaResult. PostRetornoFIModel and PostContaRetornoFIModel both embed
 * it.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class PropostaFIModel : FiltroPropostaFIModel
    {
        public int Cliente { get; set; }

        public string NomeCliente { get; set; }

        public string TipoVenda { get; set; }

        public string Veiculo { get; set; }

        public string Situacao { get; set; }

        public double Bonus { get; set; }

        public int RevendaOrigem { get; set; }

        public string Localizacao { get; set; }

        public string AceitaLancamento { get; set; }

        public int Vendedor { get; set; }

        public string NomeVendedor { get; set; }

        public string Modelo { get; set; }
    }
}
