/*
 * Required rejects a null or blank CodAnomalia, which is capped at two characters; DesAnomalia is
 * optional, up to 20.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiRelacaoIncAux
    {
        [Required()]
        [MaxLength(2)]
        public string CodAnomalia { get; set; }

        [MaxLength(20)]
        public string DesAnomalia { get; set; }
    }
}
