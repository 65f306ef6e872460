/*
 * Carries the inputs of a consolidation call for an entry invoice in flat form: the invoice key,
 * nested validation answers, plain bool switches, and the answers to earlier questions. Empresa,
 * Revenda and Usuario are the only members marked [Required]. Every other member may be left out
 * and keeps the language default: false, 0 or null. The answers are nullable chars, so an
 * unanswered question can stay null, separate from any letter.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsolidaCgiRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        
        /// <summary>
        /// Nested key of the invoice being consolidated. It stays null unless the caller sets it,
        /// and no attribute here requires it.
        /// </summary>
        public FatMovimentoCapaBaseModel IdentificaNotaEntrada { get; set; }
        /// <summary>
        /// The nested answers use the CGI variant, ValidaTotalizaCgiRequest, not
        /// ValidaTotalizaRequest.
        /// </summary>
        public ValidaTotalizaCgiRequest PerguntasValidacao { get; set; }
        public int Teste { get; set; }
        public int NumeroNF { get; set; }
        public string SerieNF { get; set; }
        public string TipoTransacaoNF { get; set; }
        public int ContadorNF { get; set; }
        public bool ImprimirNF { get; set; }
        /// <summary>
        /// Null and a letter are distinct states here, unlike the bool flags that follow, which
        /// cannot express "not answered".
        /// </summary>
        public char? RespostaChaveNFeDiferente { get; set; }
        public char? RespostaImprimirNF { get; set; }
        public char? RespostaUsarMesmoNumeroNF { get; set; }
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
        /// <summary>
        /// TipoDesconto and MargemLucro are ints here. ConsolidaRequest instead holds the discount
        /// type as a 'G'/'I' char and MargemLucro as double?, so a margin of 12.5 has no exact form
        /// in this type.
        /// </summary>
        public int TipoDesconto { get; set; }
        public int MargemLucro { get; set; }
        public bool NotaDevolvida { get; set; }
        public bool Conferencia { get; set; }
        public decimal TotMercadoriaDevolvida { get; set; }
        public double AliqICMSDiferRev { get; set; }
        public bool UsaRateioFrete { get; set; }
        public string ScaLocalOperacao { get; set; }
        /// <summary>
        /// The Despesa identifiers are strings here, while ConsolidaRequest types DespesaNumero,
        /// DespesaContador and DespesaCliente as nullable numbers.
        /// </summary>
        public string DespesaCliente{ get; set; }
        public string DespesaNumero { get; set; }
        public string DespesaSerie { get; set; }
        public string DespesaTransacao { get; set; }
        public string DespesaContador { get; set; }
        public string NomeCliente { get; set; }
        public string DespesaOrigem { get; set; }
        public string DespesaDtaDocumento { get; set; }
        public bool EhConhecTransp { get; set; }
        public bool ClienteCws { get; set; }
        public char? RespostaUsarEstesVlrsICMSRet { get; set; }
        public bool CustoMedio { get; set; }
        public bool NCMXml { get; set; }
        public bool FretePorFora { get; set; }
        public bool Devolucao { get; set; }
        public int? FatOperacaoOrigem { get; set; }
        public long? NrContato { get; set; }
        public string Caixa { get; set; }
        public bool NotaImportada { get; set; }
        public char? RespostaItensSemNCM { get; set; }
    }
}
