/*
 * Pairs a user number with a name, each tied to a named database column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatUsuarioVendedorModel
    {
        [Column("USUARIO")]
        public int? Usuario { get; set; }

        [Column("Nome")]
        public string? Nome { get; set; }
    }
}
