/*
 * Holds Empresa and Revenda, bounded by digit count, plus the optional NroOs and NroRr filters of
 * a Fechamento request.
 */
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaFechamentoRequest
    {
        [Required(ErrorMessage = "O Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo Empresa pode ter no máximo 6 digitos")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O Revenda é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo Revenda pode ter no máximo 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Nullable, so omitting NroOs leaves it null and Range skips it.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo NroOs pode ter no máximo 7 digitos")]
        public int? NroOs { get; set; }

        /// <summary>
        /// Null passes; a 12-character value fails.
        /// </summary>
        [StringLength(11, ErrorMessage = "Campo NroRR pode ter no máximo 11 caracteres")]
        public string NroRr { get; set; }
    }
}
