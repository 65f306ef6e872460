using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// The branch of a bank simulation: CodigoFilial "empresa.revenda" (e.g. "3.12") and the
    /// dealership's brand (GER_REVENDA.MARCA).
    /// </summary>
    public class BancoVWFilial
    {
        public string CodigoFilial { get; set; }
        public string Bandeira { get; set; }
    }

    /// <summary>
    /// The status part of a bank answer: the error code (7059 when the call itself failed) and
    /// its messages.
    /// </summary>
    public class BancoVWResposta
    {
        public int Erro { get; set; }
        public List<string> Mensagens { get; set; }
    }

    /// <summary>
    /// The quote (VEI_FORMACAO) or proposal negotiation (VEI_NEGOCIACAO) a simulation is sent
    /// from, as BancoVWModulo.GravarSimulacao reads it (column aliases).
    /// </summary>
    public class GravarSimulacaoConsulta
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Sequencia { get; set; }
        public int? Proposta { get; set; }
        public int? Negociacao { get; set; }
        public string Fisjur { get; set; }
        public string ClienteCpfCnpj { get; set; }
        public string NovoUsado { get; set; }
        public int? AnoModelo { get; set; }
        public int? AnoFabricacao { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public double? SaldoFinanciar { get; set; }
        public decimal? ValEntrada { get; set; }
        public decimal? PerEntrada { get; set; }
        public double? TaxaFinanc { get; set; }
        public int? Prazo { get; set; }
        public decimal? ValParcelas { get; set; }
        public DateTime DtaSimulacao { get; set; }
        public string IdBancovw { get; set; }
        public int? CodFinanceiraBancovw { get; set; }
        public int? CodRegionalBancovw { get; set; }
        public string NumeroDn { get; set; }
    }

    /// <summary>
    /// The plus rule of the financing company (FAT_FINANCEIRA.REGRA_PLUS, VAL_PLUS).
    /// </summary>
    public class CarregaSimulacaoConsulta
    {
        public char? RegraPlus { get; set; }
        public decimal ValPlus { get; set; }
    }
}
