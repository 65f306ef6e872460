/*
 * Input for inserting a workshop parameter row. It holds a company, a description of at most 50
 * characters and a one-character active flag, each marked required and mapped to its column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    public class InsereMobChecklistMntParametrosOficina
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(50)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required]
        [Column("ATIVO")]
        public char Ativo { get; set; }
    }
}
