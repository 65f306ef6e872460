/*
 * Carries the validation answers nested in ConsolidaRequest and TotalizaRequest, with Empresa,
 * Revenda and Usuario required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ValidaTotalizaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public long? Contato { get; set; }
        public string PerguntaRateioPecasSubstTribut { get; set; }
        /// <summary>
        /// These two are non-nullable chars, so they hold '\0' when omitted, while the Resposta
        /// fields can be null.
        /// </summary>
        public char TipoIndustrializacao { get; set; }
        public char PerguntaImprimirNota { get; set; }
        public char? RespostaChaveNFeDiferente { get; set; }
        public char? RespostaImprimirNF { get; set; }
        public char? RespostaUsarMesmoNumeroNF { get; set; }
    }
}
