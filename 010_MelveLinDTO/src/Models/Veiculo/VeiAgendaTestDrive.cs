/*
 * Holds test-drive scheduling shapes. VeiAgendaTestDriveModel carries one booking.
 * VeiAgendaTestDriveFAA repeats its Empresa, Revenda, Chassi and DtaAgendamento next to a long
 * Ficha. VeiAgendaTestDriveParametro carries two required settings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAgendaTestDriveModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string Chassi { get; set; }

        public DateTime DtaAgendamento { get; set; }

        public int Vendedor { get; set; }

        public char Situacao { get; set; }

        public int? Cliente { get; set; }

        public int? Contato { get; set; }

        public DateTime? DtaReagendamento { get; set; }

        public string Observacao { get; set; }

        public string ObservacaoAgendamento { get; set; }

        public DateTime? DtaRealizacao { get; set; }

        public int? CarteiraHabilitacao { get; set; }
    }

    public class VeiAgendaTestDriveFAA
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string Chassi { get; set; }

        public DateTime DtaAgendamento { get; set; }

        public long Ficha { get; set; }
    }

    public class VeiAgendaTestDriveParametro
    {
        /// <summary>
        /// Both properties are value types, so [Required] never sees null. An unset
        /// DuracaoTestDrive is 0 and an unset TempoAtendimento is DateTime.MinValue, and both pass
        /// validation.
        /// </summary>
        [Required]
        public int DuracaoTestDrive { get; set; }
        [Required]
        public DateTime TempoAtendimento { get; set; }
    }
}
