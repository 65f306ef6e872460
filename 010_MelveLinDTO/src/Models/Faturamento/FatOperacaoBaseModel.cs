/*
 * Holds the Empresa, Revenda and Operacao key that identifies an operation. FatOperacaoModel
 * extends it, and the update models take it as the original key.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatOperacaoBaseModel
    {
        [Required(ErrorMessage = "Favor informar a empresa.")]
        public Int32 Empresa { get; set; }

        [Required(ErrorMessage = "Favor informar a revenda.")]
        public Int32 Revenda { get; set; }

        [Required(ErrorMessage = "Favor informar o número da Operação.")]
        public Int32 Operacao { get; set; }

    }
}
