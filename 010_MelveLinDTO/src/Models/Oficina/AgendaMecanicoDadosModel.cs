/*
 * Data shapes for schedule entries keyed by Empresa, Revenda, Mecanico and DtaAgendamento: a
 * key-only model, a full row, and two holders that bundle lists and working values. Both schedule
 * models use the same Range bounds on those four key fields, so key values that pass one pass the
 * other. No type here calls another; the auxiliary holder carries a list of full rows next to a
 * request object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Only this class maps its properties to upper-case column names through ColumnAttribute;
    /// Empresa accepts 0 through 999999, so 1000000 fails with the six-digit message.
    /// </summary>
    public class OfiProgramacaoOficinaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("MECANICO")]
        public int Mecanico { get; set; }
        [Required]
        [Column("DTA_AGENDAMENTO")]
        public DateTime DtaAgendamento { get; set; }

    }
    /// <summary>
    /// Mutable holder; Posicao, Duracao and HoraFim are nullable and can stay unset, while
    /// DuracaoTotal and Minutos default to 0.
    /// </summary>
    public class PercorreOrigemDestinoAux
    {
        public List<OfiProgramacaoOficinaCompletoModel> Origem { get; set; }
        public AgendamentoMecanicoRequest Request { get; set; }
        public int? Posicao { get; set; }
        public int DuracaoTotal { get; set; }
        public TimeSpan? Duracao { get; set; }
        public DateTime? HoraFim { get; set; }
        public int Minutos { get; set; }
        public string Sinal { get; set; }
    }
    /// <summary>
    /// Pairs a list of int values with a list of long values; both stay null until assigned.
    /// </summary>
    public class RetornaListasPreenchidasOrigem
    {
        public List<int> ListaOs { get; set; }
        public List<long> ListaContato { get; set; }
    }
    /// <summary>
    /// Same key bounds as the base model plus the remaining row fields; TipoServico,
    /// SituacaoSelrozo and Maodeobra are capped at 6, 2 and 15 characters, and a null string passes
    /// MaxLength.
    /// </summary>
    public class OfiProgramacaoOficinaCompletoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Mecanico { get; set; }
        [Required]
        public DateTime DtaAgendamento { get; set; }
        public DateTime? DtaInicio { get; set; }
        public int? SecaoOficina { get; set; }
        public int? Especialidade { get; set; }
        public int? Vendedor { get; set; }
        [Required]
        public double Tempo { get; set; }
        public DateTime? DtaEncerramento { get; set; }
        [Required]
        public char Situacao { get; set; }
        [Required]
        public char Tipo { get; set; }
        [MaxLength(6)]
        public string TipoServico { get; set; }
        public long? Contato { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamento { get; set; }
        public int? NroOs { get; set; }
        public int? NroLancamentoOs { get; set; }
        public int? MotivoCancelamentoAgenda { get; set; }
        public char? RevisarAgendamento { get; set; }
        public char? AgendamentoDividido { get; set; }
        [MaxLength(2)]
        public string SituacaoSelrozo { get; set; }
        [MaxLength(15)]
        public string Maodeobra { get; set; }
        public int? VendedorRecepcao { get; set; }
        public int? VendedorEntrega { get; set; }
        public DateTime? DtaParada { get; set; }
        public char? TipoRe { get; set; }
        public char? AdLqs { get; set; }
        public char? RevisaoExpressa { get; set; }
        public char? AgendamentoFlychat { get; set; }
        public char? ParceiroFlychat { get; set; }
        public int? IdBloco { get; set; }
    }
}
