/*
 * Defines the filters and results for reading the mechanic schedule. ObterPogramacaoMecanicoModel
 * selects by company, dealership, date kind, date range and optional keys.
 * ObterServicosAgendadosRequest asks for one contact's booked services, and
 * ObterServicosAgendadosResponse returns them with the last service and delivery times.
 * HorarioMecanico holds a workshop timetable, and VerificaAgendamentoMecanicoPermitidoRequest asks
 * whether a contact may be booked on a date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterPogramacaoMecanicoModel
    {
        [Required(ErrorMessage = "Informe o campo Empresa")]
        public int Empresa {  get; set; } 

        [Required(ErrorMessage = "Informe o campo Revenda")]
        public int Revenda { get; set; }

        /// <summary>
        /// According to its validation message, 0 selects the contact date and any other value
        /// selects the scheduling date.
        /// </summary>
        [Required(ErrorMessage = "Informe o campo Tipo de data - 0 = Contato | diferente de 0 = Agendamento")]
        public int ItemIndex {  get; set; }

        /// <summary>
        /// Both bounds are nullable, so either one can be omitted.
        /// </summary>
        public DateTime? DtInicial {  get; set; }
        public DateTime? DtFinal { get; set; }

        /// <summary>
        /// Nullable flags, so an unset flag is distinct from an explicit false.
        /// </summary>
        public bool? Atendimento { get; set; }
        public bool? Orcamento { get; set; }
        public bool? Os { get; set; }
        public string? Placa { get; set; }
        /// <summary>
        /// NroOS, NroOrcamento and NroSolicitacao are text here, although they are ints in the
        /// scheduling models, and Contato is a nullable long.
        /// </summary>
        public string? NroOS { get; set; }
        public string? NroOrcamento { get; set; }
        public long? Contato { get; set; }
        public string? NroSolicitacao { get; set; } 
    }

    public class ObterServicosAgendadosRequest
    {
        [Required(ErrorMessage = "Informe o campo Empresa")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "Informe o campo Revenda")]
        public int Revenda { get; set; }
       
        [Required(ErrorMessage = "Informe o código do contato")]
        public long Contato { get; set; }

    }

    public class ObterServicosAgendadosResponse
    {
        /// <summary>
        /// Both dates are value types and hold DateTime.MinValue when never set. The list is
        /// nullable and can be absent.
        /// </summary>
        public DateTime DataHoraUltimoServico { get; set; }
        public DateTime DataHoraEntrega { get; set; }
        public List<ObterServicosAgendadosModel>? ServicosAgendados { get; set; }

    }

    public class ObterServicosAgendadosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public string? NomeMecanico { get; set; }
        public DateTime DtaAgendamento { get; set; }
        public DateTime DtaEncerramento { get; set; }
        public decimal Tempo { get; set; }
        public string? SecaoOficina { get; set; }
        public string? Situacao { get; set; }
        public string? Tipo { get; set; }
        public string? TipoServico {  get; set; }
        public long Contato { get; set; }
        public string? NroSolicitacao { get; set; }
        public int NroLancamento {  get; set; }
        public int NroOs { get; set; }
        public int NroLancamentoOs {  get; set; }
        public string? MaoDeObra { get; set; }
        public string? CorVw { get; set; }
    }

    public class HorarioMecanico
    {
        /// <summary>
        /// Range(0, 99) keeps the value to two digits, so 100 fails. The shift times below are
        /// non-nullable, while the interval times are nullable, unlike HorariosMecanicoModel, where
        /// all eight are required values.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int HorarioOficina { get; set; }        
        
        [Required]
        public DateTime InicioTurno1 { get; set; }
        
        [Required]
        public DateTime FinalTurno1 { get; set; }
        
        [Required]
        public DateTime InicioTurno2 { get; set; }
        
        [Required]
        public DateTime FinalTurno2 { get; set; }
        public DateTime? InicioIntervalo1 { get; set; }

        public DateTime? InicioIntervalo2 { get; set; }

        public DateTime? FinalIntervalo1 { get; set; }

        public DateTime? FinalIntervalo2 { get; set; }
    }

    public class VerificaAgendamentoMecanicoPermitidoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// Pairs one contact with the date to check, keyed by company and dealership.
        /// </summary>
        public DateTime DataAgendamento { get; set; }
    }
}
