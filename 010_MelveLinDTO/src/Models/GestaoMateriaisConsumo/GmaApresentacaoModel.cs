/*
 * Adds the DESCRICAO and QTD_APRESENTACAO columns to the APRESENTACAO key inherited from
 * GmaApresentacaoBaseModel, mapping each property to its column name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaApresentacaoModel : GmaApresentacaoBaseModel
    {
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("QTD_APRESENTACAO")]
        public int QtdApresentacao { get; set; }
    }
}
