/*
 * Holds NF-e data for one movement. FatMovimentoNfeCapaBaseModel gathers an invoice's key together
 * with its XML and header details. FatMovimentoNfeBaseModel carries the key plus stored documents,
 * and its two subclasses add XmlNfe with different nullability.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoNfeCapaBaseModel
    {
        /// <summary>
        /// NumeroNotaFiscal, Contato and Contador carry Range limits while Empresa and Revenda
        /// carry none, so any int passes validation for those two.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        [Range(0, 999999999999)]
        public long NumeroNotaFiscal { get; set; }
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }
        [Range(0, 9999999999)]
        public long Contato { get; set; }
        public string TipoTransacao { get; set; }
        [Range(0, 99999)]
        public int Contador { get; set; }
        public byte[] XmlNfe { get; set; }
        public long? Operacao { get; set; }
        public DateTime? DtaSaidaEntrada { get; set; }
        public int? Cliente { get; set; }
        public string CodigoItem { get; set; }
        public int? Usuario { get; set; }
        public int? Condicao { get; set; }
        public int? FatOperacao { get; set; }
        public string ChaveNfe { get; set; }
    }
    /// <summary>
    /// This base has no XmlNfe property, so code typed against it cannot read the main XML. It has
    /// to use FatMovimentoNfeModel or FatMovimentoNfeBelrorixModel instead.
    /// </summary>
    public class FatMovimentoNfeBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public string DigVal { get; set; }
        public Byte[]? XmlNfse { get; set; }
        public Byte[]? XmlNfeDpec { get; set; }
        public string NfceUrlDanfe { get; set; }
        public Byte[]? NfceDanfe { get; set; }
        public Byte[]? NfseEnvio { get; set; }
    }

    /// <summary>
    /// XmlNfe is nullable here but not on FatMovimentoNfeBelrorixModel, which only differs by that
    /// annotation.
    /// </summary>
    public class FatMovimentoNfeModel: FatMovimentoNfeBaseModel
    {
        public Byte[]? XmlNfe { get; set; }
    }

    public class FatMovimentoNfeBelrorixModel : FatMovimentoNfeBaseModel
    {
        public Byte[] XmlNfe { get; set; }
    }
}
