/*
 * Request that names a dealer and the invoice type to integrate. Required rejects a null or empty
 * TipoNotaFiscalIntegrar.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class NotaFiscalDadosModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public string TipoNotaFiscalIntegrar { get; set; }
    }
}
