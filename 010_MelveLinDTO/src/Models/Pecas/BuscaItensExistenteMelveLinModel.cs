/*
 * Request model: the Empresa and Revenda keys plus ItensSelecionado, a single string of selected
 * items; every property is Required and column-mapped.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class BuscaItensExistenteMelveLinModel
    {
        [Required, Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Column("REVENDA")]
        public int Revenda { get; set; }

        [Required, Column("ItensSelecionado")]
        public string ItensSelecionado { get; set; }

    }
}
