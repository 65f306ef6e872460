/*
 * Describes one schedule slot with codes, dates, text fields and three nested members: a
 * two-string legend defined here, a list of icon models and a color/status model. No property has
 * an initializer, so the three nested members start as null. Whoever fills the record must create
 * them.
 */
using MelveLin.Oficina.CheckinOficina;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Responses.FluxoOficina.Agendamento
{

    /// <summary>
    /// Pairs a text with a color string; nothing here checks the color's format, so it is whatever
    /// the producer writes.
    /// </summary>
    public class ObterAgendaMecanicoLegenda
    {
        public string Descricao { get; set; }
        public string Cor { get; set; }
    }

    /// <summary>
    /// CodigoEmpresa and CodigoRevenda are plain ints that read 0 when unset, while every other
    /// value-type property is nullable.
    /// </summary>
    public class ObterAgendaMecanicoResponse
    {
        public int CodigoEmpresa { get; set; }
        public int CodigoRevenda { get; set; }
        public long? CodigoContato { get; set; }
        public int? CodigoMecanico { get; set; }
        public string EmpresaRevendaMecanico { get; set; }
        public DateTime? DataAgendamento { get; set; }
        public int? CodigoSecaoOficina { get; set; }
        public int? CodigoEspecialidade { get; set; }
        public int? Tempo { get; set; }
        public DateTime? DataEncerramento { get; set; }
        public string CodigoSituacao { get; set; }
        public string CodigoSituacaoProgramacao { get; set; }
        public string Tipo { get; set; }
        public string TipoServico { get; set; }
        public string AgendamentoFeitoViaFlyChat { get; set; }
        public string ParceiroFlyChat { get; set; }
        public string CodigoCorVW { get; set; }
        public int? NumeroSolicitacao { get; set; }
        public int? NumeroLancamento { get; set; }
        public string RevisarAgendamento { get; set; }
        public int? NumeroOS { get; set; }
        public int? NumeroLancamentoOS { get; set; }
        public string MaoDeObra { get; set; }
        public int? CodigoAtendimentoTipo { get; set; }
        public int? Opcao { get; set; }
        public int? State { get; set; }
        public int? Id { get; set; }
        public string Placa { get; set; }
        public string ClienteAguarda { get; set; }
        public string SituacaoServico { get; set; }
        /// <summary>
        /// CodigoMotivoCancelamentoAgenda and MotivoCancelamentoAgenda are two independent nullable
        /// ints; nothing keeps them equal, so the producer decides which one is set.
        /// </summary>
        public int? CodigoMotivoCancelamentoAgenda { get; set; }
        public string NomeCliente { get; set; }
        public string DescricaoMotivo { get; set; }
        public string AgendamentoDividido { get; set; }
        public string IdentCategoriaServico { get; set; }
        public DateTime? DataPrevistaEntrega { get; set; }
        public DateTime? DataRecepcao { get; set; }
        public string Retorno { get; set; }
        public int? MotivoCancelamentoAgenda { get; set; }
        public string Texto { get; set; }
        public ObterAgendaMecanicoLegenda Legenda { get; set; }
        /// <summary>
        /// Starts as null, not as an empty list, so check for null before iterating.
        /// </summary>
        public List<IconesAgendaModel> IconesAgenda { get; set; }
        public StatusIdVwbCorServicoModel CorVwbCorServico { get; set; }
    }
}
