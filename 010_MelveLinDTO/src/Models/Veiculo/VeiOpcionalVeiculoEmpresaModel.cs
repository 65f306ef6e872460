/*
 * Holds an optional's public code up to 6 characters, a description up to 40 and a model up to 20,
 * all required; the empty constructor sets nothing.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionalVeiculoEmpresaModel
    {
        public VeiOpcionalVeiculoEmpresaModel()
        {
        }

        [Required]
        [MaxLength(6)]
        public string OpcionalPub { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesOpcional { get; set; }
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
    }
}
