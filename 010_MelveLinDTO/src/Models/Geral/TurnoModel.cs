/*
 * Maps HORA_INICIO, HORA_FIM and DATA_ATUAL from one row. The DATA_ATUAL column lands in
 * HoraAtualBanco, whose name differs from the column.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class TurnoModel
    {
        [Column("HORA_INICIO")]
        public DateTime HoraInicio { get; set; }

        [Column("HORA_FIM")]
        public DateTime HoraFim { get; set; }

        [Column("DATA_ATUAL")]
        public DateTime HoraAtualBanco { get; set; }
    }
}
