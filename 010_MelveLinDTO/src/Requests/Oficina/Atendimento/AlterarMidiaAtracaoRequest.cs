/*
 * Changes the attraction medium of a contact identified by Empresa, Revenda and Contato.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class AlterarMidiaAtracaoRequest
    {
        /// <summary>
        /// Required never fails on these non-nullable numbers, because an omitted value arrives as
        /// 0, not null.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public long Contato { get; set; }
        [Required]
        public int MidiaAtracao { get; set; }
    }
}
