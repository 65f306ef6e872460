/*
 * Defines plain data shapes built around invoice lines recorded for a stock item.
 * PecPecaDuasTributacoesModel holds one line: invoice identity, dates, ICMS rates, fiscal codes,
 * and note and balance quantities. The two subclasses inherit all of it and add per-line results.
 * BuscaNotasItemDisponiveis carries the search request. Only Empresa and Revenda carry Required,
 * and no type contains logic.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPecaDuasTributacoesModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }
        public long ItemEstoque { get; set; }
        public string ItemEstoquePublico { get; set; }
        public DateTime DataHoraEntradaSaida { get; set; }
        public string OperacaoEntradaSaida { get; set; }
        public string TipoOperacao { get; set; }
        public DateTime DataHoraDocumento { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public int OrdemItemNf { get; set; }
        public string CodigoFci { get; set; }
        public string NfeChaveAcesso { get; set; }
        public double AliquotaIcms { get; set; }
        public double AliquotaIcmsRetido { get; set; }
        public int CodigoTributacaoItem { get; set; }
        public int CodigoFiscalOperacao { get; set; }
        public double QuantidadeNota { get; set; }
        public double QuantidadeSaldo { get; set; }
        public string Status { get; set; }
    }

    public class BuscaNotasItemDisponiveis
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// ItemEstoque is int here but long in PecPecaDuasTributacoesModel, so copying a line's
        /// value into this request needs an explicit narrowing cast.
        /// </summary>
        public int ItemEstoque { get; set; }
        public double QuantidadeSolicitada { get; set; }
        public long Contato { get; set; }
        public bool RemovePrimeiroItem { get; set; }
        public double QuantidadePrimeiroItemLista { get; set; }
    }

    /// <summary>
    /// Adds only the amount to return, and inherits the Required checks on Empresa and Revenda
    /// along with every other line field.
    /// </summary>
    public class ItensQuantidadeParaDevolverPecPecaDuasTributacoes : PecPecaDuasTributacoesModel
    {
        public double QuantidadeParaDevolver { get; set; }
    }

    /// <summary>
    /// Adds the used quantity, a found flag and a line total on top of the inherited invoice line
    /// fields.
    /// </summary>
    public class ListaItensNotasEntrada : PecPecaDuasTributacoesModel
    {
        public double QuantidadeUtilizada { get; set; }
        public bool EncontrouNotaEntrada { get; set; }
        public double ValorTotalItem { get; set; }
    }
}
