/*
 * Carries Empresa, Revenda and Usuario, which are marked Required, plus optional note variables,
 * CodtributacaoItem, the item total and NroOs.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ObterInputVisiveisItemNotaRequest
    {
        /// <summary>
        /// Required on a non-nullable int never fails, because an absent value is left at 0.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        public VariaveisDinamicasItemNota? VariaveisDinamicas { get; set; }

        public int? CodtributacaoItem { get; set; }
        public decimal ValTotalNotaItem { get; set; }
        public int? NroOs { get; set; }

    }
}
