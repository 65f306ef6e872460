/*
 * Account lookup row with lowercase property names: a required company and account number plus an
 * optional description.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCategoriaServicoSelRegistroModels
    {
        [Required]
        public int empresa { get; set; }

        [Required]
        public long conta { get; set; }
        public string des_conta { get; set; }
    }
}
