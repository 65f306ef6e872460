/*
 * Holds one SQL text together with a nullable timestamp and a sequence identifier.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class ConsultaMonitorSqlDetalheModel
    {
        public DateTime? data { get; set; }

        public string sql { get; set; }

        public string IdSeq { get; set; }
    }
}
