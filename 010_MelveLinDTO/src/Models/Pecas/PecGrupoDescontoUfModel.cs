/*
 * Per-UF record for a discount group, identified by three [Key] properties: Empresa, GrupoDesconto
 * and Uf. PctIndicePublico may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecGrupoDescontoUfModel
    {
        [Key]
        public int Empresa { get; set; }
        [Key]
        public string GrupoDesconto { get; set; }
        [Key]
        public string Uf { get; set; }
        public decimal? PctIndicePublico { get; set; }
    }
}
