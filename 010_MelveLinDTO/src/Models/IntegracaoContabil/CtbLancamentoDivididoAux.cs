/*
 * Carries a split posting amount with DataAnnotations rules. AnoMes, Empresa, Revenda and
 * ValDivisao are required, and the nullable fields are optional. ModalidadeOperacao and TipoItem
 * hold single characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.IntegracaoContabil
{
    public class CtbLancamentoDivididoAux
    {
        /// <summary>
        /// The leading zeros in the bounds do not change them: AnoMes accepts 0 to 999999, and only
        /// that numeric range is checked.
        /// </summary>
        [Required]
        [Range(000000, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int AnoMes { get; set; }
        public int? Categoria { get; set; }
        public int? CentroCusto { get; set; }
        [Required]
        [Range(000000, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        public int? Fonte { get; set; }
        public char? ModalidadeOperacao { get; set; }
        [Required]
        [Range(00, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        public int? RevendaDivisao { get; set; }
        public int? SecaoOficina { get; set; }
        public char? TipoItem { get; set; }
        [Required]
        public decimal ValDivisao { get; set; }
    }
}
