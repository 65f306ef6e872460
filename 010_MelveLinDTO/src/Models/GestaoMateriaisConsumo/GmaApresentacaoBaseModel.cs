/*
 * Holds only the APRESENTACAO key column that GmaApresentacaoModel builds on.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaApresentacaoBaseModel
    {
        [Column("APRESENTACAO")]
        public string Apresentacao { get; set; }
    }
}
