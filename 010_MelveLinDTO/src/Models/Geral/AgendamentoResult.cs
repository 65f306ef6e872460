/*
 * Carries one scheduling row read from the database, each property bound to its column by the
 * Column attribute; the chassis text is limited to 17 characters by MaxLength.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;

namespace MelveLin.DTO.Models.Geral
{
    public class AgendamentoResult
    {
        [Column("CHASSI")]
        [MaxLength(17)]
        public string Chassi { get; set; }

        [Column("LEMBRAR")]
        public int Lembrar { get; set; }

        [Column("DTA_AGENDAMENTO")]
        public DateTime? DtaAgendamento { get; set; }

        [Column("SITUACAO_AGENDAMENTO")]
        public char SituacaoAgendamento { get; set; }
    }
}
