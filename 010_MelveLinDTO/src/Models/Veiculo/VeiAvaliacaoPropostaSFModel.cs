/*
 * Holds an evaluated vehicle's plate, description, manufacture year and value, all nullable and
 * each mapped by a Column attribute to its column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAvaliacaoPropostaSFModel
    {
        [Column("PLACA")]
        public string? Placa { get; set; }

        [Column("VEICULO")]
        public string? Veiculo { get; set; }

        [Column("ANO_FABRICACAO")]
        public int? AnoFabricacao { get; set; }

        [Column("VAL_AVALIACAO")]
        public double? ValAvaliacao { get; set; }
    }
}
