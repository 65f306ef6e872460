/*
 * A truck body-type entry: a long code and a required description with no length limit.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCaminhoesTipoCarroceriaModel
    {
        [Required]
        public long CaminhoesTipoCarroceria { get; set; }
        [Required]
        public string Descricao { get; set; }
    }
}
