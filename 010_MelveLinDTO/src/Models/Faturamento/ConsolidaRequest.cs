/*
 * Carries the inputs of a consolidation call for an entry invoice in the request form. Most
 * options are nullable chars prefixed Ckb instead of bools, numbers that may be absent are
 * nullable, and the discount type is a single validated letter. Data annotations require Empresa,
 * Revenda, Usuario and RgpTipoDesconto, and RgpTipoDesconto must also match its pattern.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsolidaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public FatMovimentoCapaBaseModel IdentificaNotaEntrada { get; set; }
        public bool ModuloFabrica { get; set; }
        /// <summary>
        /// The nested answers use ValidaTotalizaRequest, whose print question and industrialization
        /// type are plain chars.
        /// </summary>
        public ValidaTotalizaRequest PerguntasValidacao { get; set; }
        public bool ImprimirNota { get; set; }
        public bool ImprimeNFImportados { get; set; }
        /// <summary>
        /// Each Ckb option is a nullable char, so it can be null or any letter; this type fixes no
        /// letter set for them.
        /// </summary>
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
        /// RegularExpressionAttribute matches the whole text of the char, so only 'G' or 'I'
        /// passes, while 'g' or 'X' fails with the message shown. The pattern, not [Required], is
        /// what narrows the value.
        /// </summary>
        [Required]
        [RegularExpression("[GI]", ErrorMessage = "G -> Geral  I -> Item a Item")]
        public char RgpTipoDesconto { get; set; }
        public long? DespesaNumero { get; set; }
        public string DespesaSerie { get; set; }
        public string DespesaTransacao { get; set; }
        public int? DespesaContador { get; set; }
        public string DespesaOrigem { get; set; }
        public string DespesaDtaDocumento { get; set; }
        public long? DespesaCliente { get; set; }
        public string NomeCliente { get; set; }
        public double? MargemLucro { get; set; }
        public decimal? TotMercadoriaDevolvida { get; set; }
        public double? AliqICMSDiferRev { get; set; }
        public char? NotaDevolvida { get; set; }
        public char? NCMXml { get; set; }
        public string ScaLocalOperacao { get; set; }
        public char? ClienteCws { get; set; }
        /// <summary>
        /// Unlike its neighbours, this is a non-nullable char, so it always holds a value: '\0'
        /// when the caller leaves it out.
        /// </summary>
        public char RespostaUsarEstesVlrsICMSRet { get; set; }
        public bool Devolucao { get; set; }
        public int? FatOperacaoOrigem { get; set; }
        public long? NrContato { get; set; }
        public string Caixa { get; set; }
        public bool NotaImportada { get; set; }
        public char? RespostaChaveNFeDiferente { get; set; }
        public char? RespostaItensSemNCM { get; set; }
        /// <summary>
        /// These sit at the top level, while PerguntasValidacao carries its own
        /// PerguntaImprimirNota and RespostaImprimirNF; the two levels are separate properties.
        /// </summary>
        public char? PerguntaImprimirNota { get; set; }
        public char? RespostaImprimirNF { get; set; }
    }
}
