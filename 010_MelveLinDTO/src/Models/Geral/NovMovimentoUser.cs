/*
 * Wraps one user name of zero to forty characters; null also passes validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class NovMovimentoUser
    {
        [StringLength(40, MinimumLength = 0)]
        public string? nome { get; set; }
    }
}
