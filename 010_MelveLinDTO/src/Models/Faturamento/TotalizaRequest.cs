/*
 * Carries the inputs of a totalization call in the request form it shares with ConsolidaRequest:
 * Ckb options as nullable chars, nullable numbers and a discount-type letter. Data annotations
 * require Empresa, Revenda, Usuario and RgpTipoDesconto. The letter is also limited to G or I.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class TotalizaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }

        public FatMovimentoCapaBaseModel IdentificaNotaEntrada { get; set; }
        public bool ModuloFabrica { get; set; }
        public ValidaTotalizaRequest PerguntasValidacao { get; set; }
        public bool ImprimirNota { get; set; }
        public bool ImprimeNFImportados { get; set; }
        public char? CkbFretePorFora { get; set; }
        public char? CkbEhConhecTransp { get; set; }
        public char? CkbFreteCodTributItens { get; set; }
        public char? CkbUsarEstesVlrsICMSRet { get; set; }
        public char? CkbCalculaICMSRetARessarcir { get; set; }
        public char? CkbUsarEstesVlrsICMSNormal { get; set; }
        public char? CkbUsarEstesVlrsPisCofins { get; set; }
        public char? CkbUsarEstesVlrsICMSOutros { get; set; }
        public char? CkbUsarBasePisCofinsInformada { get; set; }
        public char? CkbUsarEstesVlrsICMSRetRecol { get; set; }
        public char? CkbCustoMedio { get; set; }
        public char? CkbAjusteEstorno { get; set; }
        public char? CkbUsarEsteVlrFrete { get; set; }
        public char? CkbUsaRateioFrete { get; set; }
        public char? CkbVerMovimento { get; set; }
        public char? CkbFechaMovIterna { get; set; }
        public char? CkbConferencia { get; set; }
        /// <summary>
        /// ChbUsarEstesVlrsICMSRet, CkbUsarEstesVlrsICMSRet and RespostaUsarEstesVlrsICMSRet are
        /// three separate properties, and nothing in this type links them.
        /// </summary>
        public char? ChbUsarEstesVlrsICMSRet { get; set; }
        /// <summary>
        /// The pattern is matched against the whole text of the char. 'G' and 'I' pass, and any
        /// other character, such as 'i', fails with the message shown.
        /// </summary>
        [Required]
        [RegularExpression("[GI]", ErrorMessage = "G -> Geral  I -> Item a Item")]
        public char RgpTipoDesconto { get; set; }
        public long? DespesaNumero { get; set; }
        public string DespesaSerie { get; set; }
        public string DespesaTransacao { get; set; }
        /// <summary>
        /// This is long? here but int? in ConsolidaRequest, so only this type can hold counters
        /// above the int range.
        /// </summary>
        public long? DespesaContador { get; set; }
        public string DespesaOrigem { get; set; }
        public string DespesaDtaDocumento { get; set; }
        public long? DespesaCliente { get; set; }
        public string NomeCliente { get; set; }
        public double? MargemLucro { get; set; }
        public decimal? TotMercadoriaDevolvida { get; set; }
        public double? AliqICMSDiferRev { get; set; }
        public char? NotaDevolvida { get; set; }
        public char? NCMXml { get; set; }
        /// <summary>
        /// Non-nullable, so it holds '\0' when the caller leaves it out.
        /// </summary>
        public char RespostaUsarEstesVlrsICMSRet { get; set; }        
        public string ScaLocalOperacao { get; set; }
        public char? ClienteCws { get; set; }
    }
}
