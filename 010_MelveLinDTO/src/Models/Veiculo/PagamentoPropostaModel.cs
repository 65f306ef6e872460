using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// A payment line of a proposal, with its breakdown held in DetalhePagamento.
    /// </summary>
    public class PagamentoPropostaModel
    {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Proposta { get; set; }
            public int Cliente { get; set; }
            public int? Recibo { get; set; }
            public int Operacao { get; set; }
            public int NrPagamento { get; set; }
            public int Condicao { get; set; }
            public string Descricao { get; set; }
            public string Identificacao { get; set; }
            public string Tipo { get; set; }
            public int RevendaTitulo { get; set; }
            public Int64 Titulo { get; set; }
            public string Duplicata { get; set; }
            public char AF { get; set; }
            public DateTime DataVenc { get; set; }
            /// <summary>
            /// The amounts here are double, while the proposal totals are decimal. Comparing or
            /// summing across the two needs a conversion and may lose exactness.
            /// </summary>
            public double Valor { get; set; }
            public double ValPago { get; set; }
            public double ValReceber { get; set; }
            public string FlagPre { get; set; }
            public string Status { get; set; }
            public char Flag { get; set; }
            /// <summary>
            /// Stays null until it is filled in.
            /// </summary>
            public List<DetalhePagamentoModel> DetalhePagamento { get; set; }
    }
}
