/*
 * Carries a contact record's contact form, client and department codes, with Column attributes
 * naming the upper-case database columns each property maps to.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class CacContatoGeralModel
    {
        [Required, Column("FORMA_CONTATO")]
        public int FormaContato { get; set; }
        [Required, Column("CLIENTE")]
        public int Cliente { get; set; }
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }
    }
}
