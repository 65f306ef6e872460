/*
 * Four shapes around schedule entries: a row with custom error messages, a display row with name
 * and section, a request carrying the old and new mechanic and dates, and a display row keyed by
 * request and line numbers. None of them refers to another, and only validation attributes
 * constrain their values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiProgramacaoOficinaModel 
    {
        [Required(ErrorMessage = "Código da Empresa não informado!")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "Código da Revenda não informado!")]
        public int Revenda { get; set; }

        [Required(ErrorMessage = "Código do Mecâniconão informado!")]
        public int Mecanico { get; set; }

        /// <summary>
        /// Named DataAgendamento here, whereas the other schedule models use DtaAgendamento.
        /// </summary>
        [Required(ErrorMessage = "Data do Agendamento não informada!")]
        public DateTime DataAgendamento { get; set; }

        [Required(ErrorMessage = "Tempo não informado!")]
        public double Tempo { get; set; }

        /// <summary>
        /// Situacao and Tipo are strings here, while OfiProgramacaoOficinaCompletoModel holds them
        /// as single chars, so converting between the two means picking one character.
        /// </summary>
        [Required(ErrorMessage = "Situação não informada!")]
        public string Situacao { get; set; }

        [Required(ErrorMessage = "Tip não informado!")]
        public string Tipo { get; set; }

        public DateTime? DataEncerramento { get; set; }

        public long? Contato { get; set; }

        public int? MotivoCancelamentoAgenda { get; set; }
    }

    public class DadosProgramacaoOficina
    {
        [Required]
        public DateTime DtaAgendamento { get; set; }
        [Required]
        [MaxLength(40)]
        public string Nome { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesSecao { get; set; }
    }

    /// <summary>
    /// Pairs the current Mecanico and DtaAgendamento with NovoMecanico, NovaDtaAgendamento and
    /// NovaDtaEncerramento; none is nullable, so any left unset reads 0 or DateTime.MinValue.
    /// </summary>
    public class AtualizaDatasEMecanicoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int NovoMecanico { get; set; }
        public DateTime DtaAgendamento { get; set; }
        public DateTime NovaDtaAgendamento { get; set; }
        public DateTime NovaDtaEncerramento { get; set; }
    }

    public class DadosProgramacaoOficinaContato
    {
        public int? NroLancamento { get; set; }
        public int? NroSolicitacao { get; set; }
        [Required]
        public DateTime DtaAgendamento { get; set; }
        [MaxLength(15)]
        public string MaodeObra { get; set; }
        [MaxLength(3)]
        public string DetalhamentoEngenharia { get; set; }
        [MaxLength(8)]
        public string AdicionalServico { get; set; }
        [Required]
        [MaxLength(7)]
        public string ModeloServico { get; set; }
        [Required]
        public double Quantidade { get; set; }
        [Required]
        [MaxLength(40)]
        public string Nome { get; set; }
    }
}
