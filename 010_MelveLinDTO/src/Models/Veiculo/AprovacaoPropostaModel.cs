/*
 * Groups two nested data types inside an otherwise empty outer class, so callers name them as
 * AprovacaoPropostaModel.EnviarParaAprovacaoModel and
 * AprovacaoPropostaModel.DadosNegociacaoPropostaModel.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AprovacaoPropostaModel
    {
        public class EnviarParaAprovacaoModel
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Usuario { get; set; }
            /// <summary>
            /// Proposta is an int here, while some other request types in this namespace use long.
            /// </summary>
            public int Proposta { get; set; }
            public int Cliente { get; set; }
            public int Contato { get; set; }
        }

        public class DadosNegociacaoPropostaModel
        {
            public string Veiculo { get; set; }
            public int Proposta { get; set; }
            public int Negociacao { get; set; }
            public decimal ValVenda { get; set; }
            public decimal TotPagamentos  { get; set; }
            public decimal ValFinanciado { get; set; }
            public decimal ValParcelas { get; set; }
            public int QtdParcelas { get; set; }
            /// <summary>
            /// AprFinanciamento is a plain char that defaults to '\0' when unset, while
            /// DtaEnvioAnalise and PropostaFib are nullable, so an absent value stays null.
            /// </summary>
            public char AprFinanciamento { get; set; }
            public DateTime? DtaEnvioAnalise { get; set; }
            public int? PropostaFib { get; set; }
        }
    }
}
