using System;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// A single instalment or title of a payment. Valor is double while the paid and receivable
    /// amounts are nullable decimal.
    /// </summary>
    public class DetalhePagamentoModel
    {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Proposta { get; set; }
            public int NumeroPagamento { get; set; }
            public int RevendaTitulo { get; set; }
            public Int64 Titulo { get; set; }
            public string Duplicata { get; set; }
            public int Cliente { get; set; }
            public string Tipo { get; set; }
            public string Status { get; set; }
            public DateTime DataVencimento { get; set; }
            public double Valor { get; set; }
            /// <summary>
            /// Operacao is decimal here but int in PagamentoPropostaModel, so copying between the
            /// two needs a cast.
            /// </summary>
            public decimal Operacao { get; set; }
            public char Flag { get; set; }
            public decimal? ValorPago { get; set; }
            public decimal? ValorAReceber { get; set; }
            public char PagarReceber { get; set; }
            public char? SituacaoAvaliacao { get; set; }
            public decimal? NotaCompraUsado { get; set; }
            public string Placa { get; set; }

    }
}
