/*
 * Adds an approving user and an NroOs value to OfiRelatorioVisitaBaseModel; Required on an int
 * still accepts 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiRelatorioVisitaParamAprovarModel : OfiRelatorioVisitaBaseModel
    {
        [Required]
        public int UsuAprovacao { get; set; }

        public int NroOs { get; set; }
    }
}
