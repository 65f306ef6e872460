/*
 * Groups three small shapes: a required code-and-abbreviation pair, a set of boolean switches, and
 * an unvalidated code-and-description pair.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class ListaObservacaoPadrao
    {
        /// <summary>
        /// Required cannot fail on an int, which is never null, so only abreviada is effectively
        /// checked.
        /// </summary>
        [Required]
        public int observacaoPadrao { get; set; }
        [Required]
        public string abreviada { get; set; }
    }
    public class ListInputs
    {
        public bool perAcrescimoPartilha { get; set; }
        public bool simplesRemessaLANRERIA { get; set; }
        public bool simplesRemessaRENNOTIA { get; set; }
        public bool simplesRemessaVW { get; set; }
        public bool simplesRemessaDrabetix { get; set; }
        public bool simplesRemessaRecall { get; set; }
    }
    public class ListaCodigoFiscal
    {
        public int codFiscalOperacao { get; set; }
        public string desCodFiscalOperacao { get; set; }
    }

}
