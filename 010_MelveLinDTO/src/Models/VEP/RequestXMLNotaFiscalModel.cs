/*
 * Identifies one invoice by number, series and transaction type within a company and dealer, and
 * adds a string naming the XML encoding.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class RequestXMLNotaFiscalModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// The series may have up to 5 characters and the transaction type up to 3 when validated.
        /// </summary>
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }
        [MaxLength(3)]
        public string TipoTransacao { get; set; }
        public string EncodingXml { get; set; }
    }
}
