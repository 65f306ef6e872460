/*
 * Maps columns HISTORICO_COMPLEMENTAR and DESCRICAO through Column attributes; the first is marked
 * Required, the second is a nullable string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Contabilidade
{
    public class CTBHistoricoComplementarModel
    {
        [Required]
        [Column("HISTORICO_COMPLEMENTAR")]
        public int HistoricoComplementar { get; set; }

        [Column("DESCRICAO")]
        public string? Descricao { get; set; }
    }
}
