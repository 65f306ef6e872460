/*
 * Defines a key check request and its result. The request carries a CNPJ, the key text, a date
 * kept as a string and a branch count; the result carries a product list and a day count.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Seguranca
{
    public class ChaveValidaRequest
    {
        public string CNPJ { get; set; }
        public string Chave { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// Starts at 0 when the caller does not set it.
        /// </summary>
        public int NumeroFiliais { get; set; } = 0;
    }

    public class ChaveValidaModel
    {
        public List<string> Produtos { get; set; }
        public int NumeroDias { get; set; }
    }
}
