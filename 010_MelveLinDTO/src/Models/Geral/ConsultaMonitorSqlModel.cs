/*
 * Holds a nullable timestamp, a sequence identifier and a user code as plain settable properties.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class ConsultaMonitorSqlModel
    {
        public DateTime? data { get; set; }

        public string idSeq { get; set; }

        public string codUser { get; set; }
    }
}
