/*
 * Search parameters that extend BuscaSelRegistro with Empresa, Revenda and PoliticaPreco mapped to
 * column names; only PoliticaPreco is not marked required.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPoliticaPrecoSelRegistro : BuscaSelRegistro
    {

        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("POLITICA_PRECO")]
        public int PoliticaPreco { get; set; }
    }
}
