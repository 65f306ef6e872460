/*
 * JSON shapes exchanged with the vehicle registry service, bound by Newtonsoft through the
 * camelCase names in JsonProperty. Several classes carry returned documents as Base64 text (entry
 * term, ATPV, CRV, security code, generic file); two are search filters for new and used stock;
 * one is a stock record; others hold a municipality, a cancellation, a Detran link and buyer data
 * for a stock exit. Every property is nullable, so a field the service leaves out reads as null.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaMunicipioRetorno
    {
        /// <summary>
        /// The municipality id is text, so any leading zeros in the code are kept.
        /// </summary>
        [JsonProperty("id")]
        public string? Id { get; set; }

        [JsonProperty("nome")]
        public string? Nome { get; set; }

        [JsonProperty("uf")]
        public string? Uf { get; set; }
    }

    public class InformacoesTermo
    {
        /// <summary>
        /// Nullable int: a missing term number reads as null, not 0.
        /// </summary>
        [JsonProperty("numeroTermoEntradaEstoque")]
        public int? NumeroTermoEntradaEstoque { get; set; }

        /// <summary>
        /// Base64 text of the PDF; Convert.FromBase64String turns it back into file bytes.
        /// </summary>
        [JsonProperty("pdfBase64")]
        public string? PdfBase64 { get; set; }
    }

    public class InformacoesDocumento
    {
        /// <summary>
        /// Generic document: an identifier and the file itself as Base64.
        /// </summary>
        [JsonProperty("documento")]
        public string? Documento { get; set; }

        [JsonProperty("arquivoBase64")]
        public string? ArquivoBase64 { get; set; }
    }

    /// <summary>
    /// Cancellation type code and its description, both as text.
    /// </summary>
    public class InformacoesCancelamento
    {
        [JsonProperty("tipoCancelamento")]
        public string? TipoCancelamento { get; set; }

        [JsonProperty("descCancelamento")]
        public string? DescCancelamento { get; set; }
    }

    public class InformacoesPDFAtpv
    {
        /// <summary>
        /// The ATPV comes back as a number plus both its PDF and XML, each Base64-encoded.
        /// </summary>
        [JsonProperty("numeroAtpv")]
        public string? NumeroAtpv { get; set; }

        [JsonProperty("pdfAtpvBase64")]
        public string? PdfAtpvBase64 { get; set; }

        [JsonProperty("xmlAtpvBase64")]
        public string? XmlAtpvBase64 { get; set; }
    }

    /// <summary>
    /// The CRV PDF and, separately, the security-code PDF, each Base64.
    /// </summary>
    public class InformacoesCRV
    {
        [JsonProperty("pdfBase64")]
        public string? PdfBase64 { get; set; }

        [JsonProperty("pdfCodigoSegurancaCrvBase64")]
        public string? PdfCodigoSegurancaCrvBase64 { get; set; }
    }
    /// <summary>
    /// Same JSON name as the CRV type's PDF field, but without the security-code PDF.
    /// </summary>
    public class InformacoesCRVDataStock
    {
        [JsonProperty("pdfBase64")]
        public string? PdfBase64 { get; set; }
    }

    /// <summary>
    /// Holds only one URL returned by the service.
    /// </summary>
    public class InformacoesDetranNet
    {
        [JsonProperty("urlDetran")]
        public string? UrlDetran { get; set; }
    }

    public class InFormacoesCodigoDeSeguranca
    {
        [JsonProperty("numeroCrv")]
        public string? NumeroCrv { get; set; }

        [JsonProperty("pdfCodigoSegurancaCrvBase64")]
        public string? PdfCodigoSegurancaCrvBase64 { get; set; }
    }

    /// <summary>
    /// Every field, including number, postal code and phone, is text, so leading zeros and
    /// formatting survive the round trip.
    /// </summary>
    public class InformacoesSaidaDeEstoque
    {
        [JsonProperty("nome")]
        public string? Nome { get; set; }

        [JsonProperty("documento")]
        public string? Documento { get; set; }

        [JsonProperty("tipoDocumento")]
        public string? TipoDocumento { get; set; }

        [JsonProperty("email")]
        public string? Email { get; set; }

        [JsonProperty("telefone")]
        public string? Telefone { get; set; }

        [JsonProperty("cep")]
        public string? Cep { get; set; }

        [JsonProperty("tipoVia")]
        public string? TipoVia { get; set; }

        [JsonProperty("logradouro")]
        public string? Logradouro { get; set; }

        [JsonProperty("numero")]
        public string? Numero { get; set; }

        [JsonProperty("bairro")]
        public string? Bairro { get; set; }

        [JsonProperty("municipio")]
        public string? Municipio { get; set; }

        [JsonProperty("uf")]
        public string? Uf { get; set; }

        [JsonProperty("complemento")]
        public string? Complemento { get; set; }

        [JsonProperty("codigoMunicipioVenda")]
        public string? CodigoMunicipioVenda { get; set; }
    }

    /// <summary>
    /// Filter for new-stock searches keyed by chassis; each date range is a start and end pair, and
    /// with Newtonsoft's default settings an unset bound is written as null.
    /// </summary>
    public class PesquisaEstoqueZero
    {
        [JsonProperty("chassi")]
        public string? Chassi { get; set; }

        [JsonProperty("estadoEstoque")]
        public string? EstadoEstoque { get; set; }

        [JsonProperty("dataEntradaInicial")]
        public DateTime? DataEntradaInicial { get; set; }

        [JsonProperty("dataEntradaFinal")]
        public DateTime? DataEntradaFinal { get; set; }

        [JsonProperty("dataSaidaInicial")]
        public DateTime? DataSaidaInicial { get; set; }

        [JsonProperty("dataSaidaFinal")]
        public DateTime? DataSaidaFinal { get; set; }
    }

    /// <summary>
    /// Used-stock filter: finds the vehicle by plate, CRV type and number or Renavam instead of
    /// chassis, with the same date-range pairs.
    /// </summary>
    public class PesquisaEstoqueUsado
    {
        [JsonProperty("placa")]
        public string? Placa { get; set; }

        [JsonProperty("estadoEstoque")]
        public string? EstadoEstoque { get; set; }

        [JsonProperty("tipoCrv")]
        public string? TipoCrv { get; set; }

        [JsonProperty("numeroCrv")]
        public string? NumeroCrv { get; set; }

        [JsonProperty("renavam")]
        public string? Renavam { get; set; }

        [JsonProperty("dataEntradaInicial")]
        public DateTime? DataEntradaInicial { get; set; }

        [JsonProperty("dataEntradaFinal")]
        public DateTime? DataEntradaFinal { get; set; }

        [JsonProperty("dataSaidaInicial")]
        public DateTime? DataSaidaInicial { get; set; }

        [JsonProperty("dataSaidaFinal")]
        public DateTime? DataSaidaFinal { get; set; }
    }

    /// <summary>
    /// One stock record as returned; every date is kept as a raw string, so parsing is left to the
    /// caller, and Id is the only numeric field.
    /// </summary>
    public class MostrarEstoque
    {
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("estado")]
        public string? Estado { get; set; }

        [JsonProperty("codigoSegurancaCrv")]
        public string? CodigoSegurancaCrv { get; set; }

        [JsonProperty("numeroCrv")]
        public string? NumeroCrv { get; set; }

        [JsonProperty("chassi")]
        public string? Chassi { get; set; }

        [JsonProperty("placa")]
        public string? Placa { get; set; }

        [JsonProperty("tipoCrv")]
        public string? TipoCrv { get; set; }

        [JsonProperty("dataEntrada")]
        public string? DataEntrada { get; set; }

        [JsonProperty("dataHoraEnvioNotaFiscalEntrada")]
        public string? DataHoraEnvioNotaFiscalEntrada { get; set; }

        [JsonProperty("dataCancelamentoEntrada")]
        public string? DataCancelamentoEntrada { get; set; }

        [JsonProperty("dataHoraCancelamentoSaidaEstoque")]
        public string? DataHoraCancelamentoSaidaEstoque { get; set; }

        [JsonProperty("dataSaida")]
        public string? DataSaida { get; set; }

        [JsonProperty("dataHoraEnvioNotaFiscalSaida")]
        public string? DataHoraEnvioNotaFiscalSaida { get; set; }

        [JsonProperty("renavam")]
        public string? Renavam { get; set; }

        [JsonProperty("motivoSaida")]
        public string? MotivoSaida { get; set; }

        [JsonProperty("situacao")]
        public string? Situacao { get; set; }

        [JsonProperty("dataEnvioAtpv")]
        public string? DataEnvioAtpv { get; set; }

        [JsonProperty("situacaoAprovacao")]
        public string? SituacaoAprovacao { get; set; }

        [JsonProperty("inacabadoPrimeiroEstoque")]
        public string? InacabadoPrimeiroEstoque { get; set; }
    }
}
