/*
 * Adds Contato and Ordem to the inherited Empresa and Revenda; as value types, zero still
 * satisfies Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    public class RequestObterAfxIntegracaoModel : BaseIntegracaoModel
    {
        [Required]
        public long Contato { get; set; }

        [Required]
        public int Ordem { get; set; }
    }
}
