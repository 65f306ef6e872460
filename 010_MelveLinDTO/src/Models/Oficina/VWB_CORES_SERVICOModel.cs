/*
 * Holds a service colour as three int channels with an id; Red, Green and Blue have no range
 * limits.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class VWB_CORES_SERVICOModel
    {
        [Required]
        public int Id { get; set; }
        public string? Descricao { get; set; }
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
    }
}
