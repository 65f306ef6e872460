/*
 * Selects an OS by Empresa, Revenda and NroOs, plus the service filter for the sub-order report.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RelOrdemServicoSubOrdemRequest
    {
        [Required(ErrorMessage = "Informe o campo Empresa")]
        public int Empresa { get; set; }
        [Required(ErrorMessage = "Informe o campo Revenda")]
        public int Revenda { get; set; }
        [Required(ErrorMessage = "Informe o campo NroOs")]
        public int NroOs { get; set; }

        /// <summary>
        /// Per its message, 0 prints all services and 1 only new ones, and no Range bounds the
        /// value.
        /// </summary>
        [Required(ErrorMessage = "Informe o Tipo de impressão - 0 = Todos os Serviços ou 1 = Serviços Novos")]
        public int TipoRelSubOrdemIndex { get; set; }
    }
}
