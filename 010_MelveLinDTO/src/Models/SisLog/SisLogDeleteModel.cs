/*
 * Describes a log deletion in three parts. A filter selects logs by Empresa, Revenda, process,
 * severity and log date. Each SQL command is kept with its parameter object and affected-row
 * count, and a response groups those commands with start and end times and the user code.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.SisLog
{
    public class SisLogDeleteModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public EnumListaProcessos Processo { get; set; }
        public EnumListaSeveridades Severidade { get; set; }
        public DateTime DataLogs { get; set; }
    }

    public class SisLogDeleteRequest
    {
        public string Sql { get; set; }
        public object Parametros { get; set; }
        public int RegistrosAfetados { get; set; }
    }
    public class SisLogDeleteResponse
    {
        public DateTime HoraInicio { get; set; }
        public DateTime HoraFinal { get; set; }
        public int Usuario { get; set; }
        public List<SisLogDeleteRequest> Comandos { get; set; }
    }
}
