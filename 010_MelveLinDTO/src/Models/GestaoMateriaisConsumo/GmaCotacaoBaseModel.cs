/*
 * Holds only the integer COTACAO column, which GmaCotacaoModel extends.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    public class GmaCotacaoBaseModel
    {
        [Column("COTACAO")]
        public int Cotacao { get; set; }
    }
}
