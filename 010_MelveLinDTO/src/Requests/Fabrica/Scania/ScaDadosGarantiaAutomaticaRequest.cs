/*
 * Carries Empresa, Revenda, Contato and NroOs, each with a lower bound of 1, plus the optional
 * GerarApenasRrPms flag.
 */
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaDadosGarantiaAutomaticaRequest
    {
        /// <summary>
        /// Every range in this class starts at 1, so a field left unset keeps 0 and fails its range
        /// check.
        /// </summary>
        [Required(ErrorMessage = "O Empresa é obrigatório.")]
        [Range(1, 999999, ErrorMessage = "Campo Empresa deve ser maior que 0 e pode ter no máximo 6 digitos")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O Revenda é obrigatório.")]
        [Range(1, 99, ErrorMessage = "Campo Revenda deve ser maior que 0 e pode ter no máximo 2 digitos")]
        public int Revenda { get; set; }

        [Range(1, 9999999999, ErrorMessage = "Campo NroOs deve ser maior que 0 e pode ter no máximo 10 digitos")]
        public long Contato { get; set; }

        [Range(1, 9999999, ErrorMessage = "Campo NroOs deve ser maior que 0 e pode ter no máximo 7 digitos")]
        public int NroOs { get; set; }

        /// <summary>
        /// Null or empty passes; otherwise the value must be exactly S (PMS RRs only) or N (PMS and
        /// Garantia RRs), per the message.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "S - Sim, gera apenas as RRs de PMS  N - Não, gera RR de PMS e Garantia")]
        [StringLength(1, MinimumLength = 0)]
        public string GerarApenasRrPms { get; set; }
    }
}
