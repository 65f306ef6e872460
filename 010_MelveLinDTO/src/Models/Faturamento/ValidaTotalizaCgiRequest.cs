/*
 * Carries the validation answers nested in the CGI requests, with Empresa, Revenda and Usuario
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ValidaTotalizaCgiRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public long? Contato { get; set; }
        /// <summary>
        /// PerguntaImprimirNota is a string and PerguntaRateioPecasSubstTribut a nullable char, the
        /// reverse of ValidaTotalizaRequest.
        /// </summary>
        public string PerguntaImprimirNota { get; set; }
        public char? PerguntaRateioPecasSubstTribut { get; set; }
        public char? RespostaChaveNFeDiferente { get; set; }
        public char? RespostaUsarMesmoNumeroNF { get; set; }
        public char? TipoIndustrializacao { get; set; }
    }
}
