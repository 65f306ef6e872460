/*
 * Adds a required user and MostrarSomenteAtivos flag to DefinicaoDeMetasBaseModel, with no seller
 * or date.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class RequestVendedoresPesquisaModel : DefinicaoDeMetasBaseModel
    {
        [Required]
        public int Usuario { get; set; }

        [Required]
        public bool MostrarSomenteAtivos { get; set; }
    }
}
