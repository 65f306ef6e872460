/*
 * Returns an invoice header to import: department, ICMS, IPI, ISS and withheld amounts, freight
 * and insurance, discounts, access key, transport mode, totals, dates, identifiers, coupon data,
 * char flags for how taxes are summed, and origin company and branch.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ObterNotaImportaResponseModel
    {
        /// <summary>
        /// Department, transport mode, modality, dates, number, customer and coupon value are
        /// non-nullable, so they always carry a value, even if it is 0 or DateTime.MinValue.
        /// </summary>
        public int Departamento { get; set; }
        /// <summary>
        /// Most amounts are decimal?, so null can be told apart from zero.
        /// </summary>
        public decimal? DiferencaIcmsReduzido { get; set; }
        public decimal? TotCustoMedioSemIcmsret { get; set; }
        public decimal? ValIcmsOperPropria { get; set; }
        public int? Fatura { get; set; }
        public decimal? ValBaseIcmRetido { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        public decimal? ValIcmsFretePf { get; set; }
        public decimal? ValFretePf { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValIss { get; set; }
        public decimal? ValBaseIss { get; set; }
        public decimal? ValdescontoMo { get; set; }
        public decimal? ValOutrosIcms { get; set; }
        public decimal? ValIsento { get; set; }
        public decimal? ValBaseIcms { get; set; }
        public decimal? TotIpi { get; set; }
        public decimal? ValBaseIpi { get; set; }
        public string NfeChaveAcesso { get; set; }
        public int? Fonte { get; set; }
        public int ViaTransporte { get; set; }
        public int? Fatoperacao { get; set; }
        public char Modalidade { get; set; }
        public decimal? TotMercadoria { get; set; }
        public DateTime DtaDocumento { get; set; }
        public DateTime DtaEntradaSaida { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int Cliente { get; set; }
        public decimal? Valdesconto { get; set; }
        public string TipoTransacao { get; set; }
        public decimal? ValIcms { get; set; }
        /// <summary>
        /// These char? flags set how taxes are summed; null means the flag was not supplied.
        /// </summary>
        public char? SomaIcmsRetido { get; set; }
        public char? SomaPisCofins { get; set; }
        public char? NotaReferenteCupom { get; set; }
        /// <summary>
        /// The coupon number is nullable but ValCupom is not, so a missing coupon still gives a
        /// value of 0.
        /// </summary>
        public long? NumeroCupom { get; set; }
        public decimal ValCupom { get; set; }
        public char? CalcularIpi { get; set; }
        public char? SomaIpiBaseIcms { get; set; }
        public char? SomaIcmretCusto { get; set; }
        public decimal? BaseIcmsAuxOutros { get; set; }
        public decimal? ValorIcmsAuxOutros { get; set; }
        /// <summary>
        /// Nullable, so an invoice with no origin returns null here rather than 0.
        /// </summary>
        public int? EmpresaOrigem { get; set; }
        public int? RevendaOrigem { get; set; }
    }
}
