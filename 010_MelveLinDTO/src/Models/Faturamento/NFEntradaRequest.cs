/*
 * Carries the flat options of an entry-invoice request: three required ints, the invoice number,
 * series, transaction and counter, and bool switches. It lines up with the opening members of
 * ConsolidaCgiRequest and TotalizaCgiRequest. It has no nested key or validation answers, and it
 * adds AbaNfComplementar.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class NFEntradaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public int Teste { get; set; }
        /// <summary>
        /// NumeroNF, SerieNF, TipoTransacaoNF and ContadorNF together identify the invoice. Series
        /// and transaction are strings, so they can be null or empty.
        /// </summary>
        public int NumeroNF { get; set; }
        public string SerieNF { get; set; }
        public string TipoTransacaoNF { get; set; }
        public int ContadorNF { get; set; }
        public bool ImprimirNF { get; set; }
        public bool FreteCodTributItens { get; set; }
        public bool ImprimeNFImportados { get; set; }
        public bool UsarEstesVlrsICMSRet { get; set; }
        public bool CalculaICMSRetARessarcir { get; set; }
        public bool UsarEstesVlrsICMSNormal { get; set; }
        public bool UsarEstesVlrsPisCofins { get; set; }
        public bool UsarEsteVlrFreteRateio { get; set; }
        public bool UsarEstesVlrsICMSOutros { get; set; }
        public bool UsarBasePisCofinsInformada { get; set; }
        public bool UsarEstesVlrsICMSRetRecol { get; set; }
        public bool UsarCustoMedio { get; set; }
        public bool EstpecasSt { get; set; }
        public bool SomaFretePFIcmret { get; set; }
        public bool PedeCodTributacao { get; set; }
        public int TipoDesconto { get; set; }
        /// <summary>
        /// An int, so a margin of 12.5 cannot be held here.
        /// </summary>
        public int MargemLucro { get; set; }
        public bool NotaDevolvida { get; set; }
        public bool Conferencia { get; set; }
        public decimal TotMercadoriaDevolvida { get; set; }
        public double AliqICMSDiferRev { get; set; }
        public bool UsaRateioFrete { get; set; }
        public bool NCMXml { get; set; }
        public bool AbaNfComplementar { get; set; }
    }
}
