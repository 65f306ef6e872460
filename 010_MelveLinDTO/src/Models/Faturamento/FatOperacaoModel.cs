/*
 * Adds the required operation date DtaOperacao to the key. As a non-nullable DateTime, it is never
 * null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatOperacaoModel : FatOperacaoBaseModel
    {
        [Required(ErrorMessage = "Favor informar a data da operação.")]
        public DateTime DtaOperacao { get; set; }
    }
}
