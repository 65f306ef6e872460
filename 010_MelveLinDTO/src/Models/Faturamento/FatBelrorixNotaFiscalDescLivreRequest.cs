/*
 * Holds one free-description invoice line as a flat set of properties: identifying keys, item
 * data, stock and cost figures, municipality codes, and base, rate and value groups for ICMS,
 * INSS, RAT, SENAR, ISSQN, PIS and COFINS. The type has no methods and no validation attributes,
 * so it enforces no rule on any value it carries.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.Enums;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatBelrorixNotaFiscalDescLivreRequest
    {
        public int Cliente { get; set; }
        public string TipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string CodigoItem { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Quantidade and the rate properties are double while money amounts are decimal. C# has no
        /// implicit conversion between the two, so arithmetic that mixes them needs an explicit
        /// cast.
        /// </summary>
        public double Quantidade { get; set; }
        public decimal Valor { get; set; }
        /// <summary>
        /// Non-nullable numbers such as Valor read as 0 when left unset, while nullable ones such
        /// as Desconto stay null, so a missing discount can be told apart from a zero one.
        /// </summary>
        public decimal? Desconto { get; set; }
        public int CodigoTributacao { get; set; }
        public int Ordem { get; set; }
        public string UnidadeDeMedida { get; set; }
        public decimal? ValorIcms { get; set; }
        public decimal? BaseIcms { get; set; }
        public double? AliquotaIcms { get; set; }
        public string CodEanGtin { get; set; }
        public string CodEanTribGtin { get; set; }
        public int? OrigemMercadoria { get; set; }
        public int Categoria { get; set; }
        public int? TipoNF { get; set; }
        public string Marca { get; set; }
        public int Grupo { get; set; }
        public string GrupoDesconto { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }
        public decimal? ValorCustoMedio { get; set; }
        public decimal? EstoqueAtual { get; set; }
        public decimal? CustoEstoqueAtual { get; set; }
        public DateTime? DtaPrimEntrada { get; set; }
        public long? NCM { get; set; }
        public int? CodMunOrig { get; set; }
        public int? CodMunDest { get; set; }
        public char? Tipo { get; set; }
        public decimal? ValorIsento { get; set; }
        public char? TipoItem { get; set; }
        public decimal? InssBase { get; set; }
        public decimal? InssAliq { get; set; }
        public decimal? InssValor { get; set; }
        public decimal? RatBase { get; set; }
        public decimal? RatAliq { get; set; }
        public decimal? RatValor { get; set; }
        public decimal? SenarBase { get; set; }
        public decimal? SenarAliq { get; set; }
        public decimal? SenarValor { get; set; }
        /// <summary>
        /// Newtonsoft.Json matches JSON names to properties case-insensitively when reading, so
        /// these lower-case names also accept capitalized keys; written JSON keeps the exact
        /// spelling shown.
        /// </summary>
        public string cServico { get; set; }
        public decimal? vBcISSQN { get; set; }
        public decimal? vISSQN { get; set; }
        public long? cMunFG { get; set; }
        public double? vAliqISSQN { get; set; }
        public decimal ValorTotalServico { get; set; }
        public decimal? BasePis { get; set; }
        public decimal? ValorPis { get; set; }
        public double? AliquotaPis { get; set; }
        public decimal? BaseCofins { get; set; }
        public decimal? ValorCofins { get; set; }
        public double? AliquotaCofins { get; set; }
        public int? Contador { get; set; }
    }
}
