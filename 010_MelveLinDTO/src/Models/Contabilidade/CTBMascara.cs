/*
 * Column attributes map the EMPRESA, REVENDA, GRUPO_CONTABIL and MASCARA columns to properties, so
 * property names can differ from column names.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Contabilidade
{
    public class CTBMascara
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("GRUPO_CONTABIL")]
        public string? GrupoContabil { get; set; }

        [Column("MASCARA")]
        public string? Mascara { get; set; }
    }
}
