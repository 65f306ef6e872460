/*
 * Returns the outcome of invoice emission: a numeric status, a message, processing text, an
 * optional count and the list of emitted notes.
 */
using System.Collections.Generic;
using MelveLin.DTO.Model;

namespace MelveLin.DTO.Results
{
    public class EmiteNotaFiscalEcommerceResult
    {
        public int status { get; set; }
        public string mensagem { get; set; }
        public string processamento { get; set; }
        /// <summary>
        /// Nullable, so "no count given" stays distinct from a count of 0.
        /// </summary>
        public int? quantidade { get; set; }
        public IList<EmiteNotaFiscalEcommerceModel> notas { get; set; }
    }
}
