/*
 * Defines group records keyed by EMPRESA, REVENDA and GRUPO with a description of up to 40
 * characters, plus a selection request filtered by Empresa and Revenda.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinGrupoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("GRUPO")]
        public int Grupo { get; set; }

        /// <summary>
        /// MinimumLength 0 lets StringLength accept an empty string, but Required still rejects
        /// empty strings by default.
        /// </summary>
        [Required]
        [Column("DES_GRUPO")]
        [StringLength(40, MinimumLength = 0)]
        public string DesGrupo { get; set; }
    }

    public class SelRegistroFinGrupoModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
