/*
 * Rows for a proposal's return grid, each with client, sequence, return type and status, income,
 * expense and return amounts, and invoice number and series; a second class pairs a description
 * with a value.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.Veiculo
{
    public class PropostaVeiRetornoFIModel
    {
        public int Cliente { get; set; }

        public string NomeCliente { get; set; }

        public int Sequencia { get; set; }

        public string TipoRetorno { get; set; }

        public decimal Receitas { get; set; }

        public decimal Despesas { get; set; }

        public decimal Retorno { get; set; }

        public string Situacao { get; set; }

        public long NotaFiscal { get; set; }

        public string SerieFiscal { get; set; }
    }

    public class ReceitaDespesaPropostaFIModel
    {
        public string Descricao { get; set; }

        public decimal Valor { get; set; }
    }
}
