/*
 * Holds the filters for an entry-invoice search; apart from the Required Empresa and Revenda,
 * every filter is nullable and may be left unset.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class ProcurarNotaFiscalEntradaRequest
    {
        /// <summary>
        /// Required never fails on a non-nullable int; an omitted Empresa or Revenda arrives as 0.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public long? Fornecedor { get; set; }
        public char? SelecionarIndustrializacao { get; set; }
        public char? SelecionarDesagregado { get; set; }
        public int? TipoNFFrete { get; set; }
        public long? NroInicial { get; set; }
        public long? NroFinal { get; set; }
        public System.DateTime? DataInicial { get; set; }
        public System.DateTime? DataFinal { get; set; }
    }
}
