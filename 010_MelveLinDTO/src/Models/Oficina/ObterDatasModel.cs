/*
 * Column attributes name the upper-case source columns for two keys and two dates; the DateTime
 * fields cannot be null and default to DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterDatasModel
    {
        [Column("EMPRESA")]
        public int Empresa {get;set;}
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("DTA_PROMETIDA")]
        public DateTime DtaPrometida { get; set; }
        [Column("DTA_PREVISTA_INI_SERVICO")]
        public DateTime DtaPrevistaIniServico { get; set; }
    }
}
