/*
 * Identifies a contact by Empresa, Revenda and Contato, together with the client for invoice
 * issue. Required cannot fail on these value types.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class AlterarClienteNfModel
    {
        [Required]
        public int ClienteEmissaoNf { get; set; }
        
        [Required]
        public int Empresa { get; set; }
        
        [Required]
        public int Revenda { get; set; }
        
        [Required]
        public long Contato { get; set; }

    }
}
