/*
 * Carries the header data of one nota fiscal as a plain object, with no validation attributes and
 * no JSON name attributes. Fields typed as non-nullable char, decimal or DateTime default to '\0',
 * 0 and DateTime.MinValue when not set. The nullable ones stay null, so "not informed" can be told
 * apart from a zero value only for them.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatBelrorixNotaFiscalRequest
    {
        public int Cliente { get; set; }
        /// <summary>
        /// As a non-nullable char, an unset Status holds '\0', not a blank or null; ModalidadeNf
        /// behaves the same way.
        /// </summary>
        public char Status { get; set; }
        public string DesContato { get; set; }
        public char ModalidadeNf { get; set; }
        public char? NfeSituacao { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorTotalMercadoria { get; set; }
        public decimal ValorTotalBaseIcms { get; set; }
        public decimal ValorTotalIcms { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// NumeroNota is a string here, whereas the log models hold NumeroNF as long, so moving a
        /// number between them requires parsing.
        /// </summary>
        public string NumeroNota { get; set; }
        public string SerieNf { get; set; }
        public int ViaTransporte { get; set; }
        public string CodModeloNf { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// Both document dates are non-nullable and default to DateTime.MinValue when not set;
        /// DataProcessamento below is nullable instead.
        /// </summary>
        public DateTime DataEntradaSaida { get; set; }
        public DateTime DataDocumento { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public char? Cancelar { get; set; }
        public string ChaveNFe { get; set; }
        public char? FormaEnvio { get; set; }
        public int? Departamento { get; set; }
        public char? StatusEnvioDome { get; set; }
        public char? TipoProcessoDome { get; set; }
        public DateTime? NfeDtaHoraRecibo { get; set; }
        public string NfeJustificaCancel { get; set; }
        public int? Cstat { get; set; }
        public char? FinNFe { get; set; }
        public string NfeXMotivo { get; set; }
        public string NfProtocoloEmissao { get; set; }
        public string NfeReciboSefaz { get; set; }
        public string UfCliente { get; set; }
        public char? EhNotaConhec { get; set; }
        public decimal? ValorIsento { get; set; }
        public decimal? ValorTotalServicos { get; set; }
        public char? TipoNfDespesa { get; set; }
        public decimal? ValorTotalBaseISS { get; set; }
        public decimal? ValorTotalSS { get; set; }
        public decimal? InssBase { get; set; }
        public decimal? InssValor { get; set; }
        public decimal? RatBase { get; set; }
        public decimal? RatValor { get; set; }
        public decimal? SenarBase { get; set; }
        public decimal? SenarValor { get; set; }
        public int? OrigemPagamento { get; set; }
        public decimal? VPis { get; set; }
        public decimal? VCofins { get; set; }
        public int? Contador { get; set; }
        /// <summary>
        /// This is the only bool and the only property given an initial value, so a new instance
        /// starts with retorno false.
        /// </summary>
        public bool retorno { get; set; } = false;
    }
}
