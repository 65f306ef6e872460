/*
 * Describes a financial renegotiation in one request. FinRenegociacaoFinanceiraRequest ties
 * together the titles being renegotiated, one block of shared terms and the list of resulting
 * titles, plus Usuario, Empresa and Revenda. FinTituloRenegociadoModel reuses the key fields of
 * FinTituloChaveModel, which DesfazRenegociacaoRequest also inherits to identify its title.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.DTO.Requests.Financeiro
{
    /// <summary>
    /// A title taken into the renegotiation: the inherited key fields plus value, status and
    /// optional routing codes. ValorTitulo is the only non-nullable number here, so an omitted one
    /// reads as 0.
    /// </summary>
    public class FinTituloRenegociadoModel : FinTituloChaveModel
    {
        public decimal  ValorTitulo       { get; set; }
        public string   Status            { get; set; }
        public int?     Origem            { get; set; }
        public int?     Departamento      { get; set; }
        public int?     Banco             { get; set; }
        public decimal? ValorPagamento    { get; set; }
        public int?     Caixa             { get; set; }
        public int?     Grupo             { get; set; }
        public int?     Transacao         { get; set; }
        public decimal? SaldoTitulo       { get; set; }
    }

    /// <summary>
    /// Per-instalment values: Duplicata, DataEmissao, DataVencimento and ValorParcela. The DateTime
    /// fields are non-nullable and default to DateTime.MinValue when omitted.
    /// </summary>
    public class NovosValoresRenegociacaoModel
    {
        public string    Duplicata          { get; set; }
        public DateTime  DataEmissao        { get; set; }
        public DateTime  DataVencimento     { get; set; }
        public decimal   ValorParcela       { get; set; }
    }

    /// <summary>
    /// Shared terms of the renegotiation. ClientePagamento, Parcelas and NumeroDias are plain ints
    /// that read as 0 when omitted, while the nullable routing codes stay null.
    /// </summary>
    public class DadosRenegociacaoModel
    {
        public int      ClientePagamento  { get; set; }
        public int      Parcelas          { get; set; }
        public int      NumeroDias        { get; set; }
        public int?     OrigemTitulo      { get; set; }
        public int?     Banco             { get; set; }
        public int?     Caixa             { get; set; }
        public int?     Grupo             { get; set; }
        public int?     Transacao         { get; set; }
        public string   Historico         { get; set; }
        public int?     Departamento      { get; set; }
        /// <summary>
        /// Desconto and Acrescimo are nullable, so an adjustment that is not sent is null and
        /// distinct from an explicit 0.
        /// </summary>
        public decimal? Desconto          { get; set; }
        public decimal? Acrescimo         { get; set; }
    }

    /// <summary>
    /// Top-level request. Neither list nor DadosRenegociacao has an initializer, so each stays null
    /// until the caller fills it.
    /// </summary>
    public class FinRenegociacaoFinanceiraRequest
    {
        public List<FinTituloRenegociadoModel>      TitulosRenegociados       { get; set; }
        public DadosRenegociacaoModel               DadosRenegociacao         { get; set; }
        /// <summary>
        /// Typed as a list of FinTituloModel, not NovosValoresRenegociacaoModel.
        /// </summary>
        public List<FinTituloModel>                 NovosValoresRenegociacao  { get; set; }
        public int                                  Usuario                   { get; set; }
        public int                                  Empresa                   { get; set; }
        public int                                  Revenda                   { get; set; }
    }
}
