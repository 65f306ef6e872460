/*
 * A flat record for one scheduling row, holding identifiers, timestamps, status codes and client
 * text, with no behavior. CodigoEmpresa is the only non-nullable value type and the only property
 * with a validation attribute. Every other value-type property is nullable, so absent data stays
 * null instead of 0 or a default date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Responses.FluxoOficina.Agendamento
{
    public class ObterAgendaConsultorResponse
    {
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }
        public int? CodigoRevenda { get; set; }
        /// <summary>
        /// The three contact codes (current, previous and origin) are long, unlike the int codes
        /// elsewhere, so they can hold values above 2,147,483,647.
        /// </summary>
        public long? CodigoContato { get; set; }
        public string EmpresaRevendaVendedor { get; set; }
        public string CodigoVW { get; set; }
        public DateTime? DataAgendamento { get; set; }
        public long? CodigoContatoAnterior { get; set; }
        public DateTime? DataTermino { get; set; }
        public DateTime? DataInicioAtendimento { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public string StatusAtendimento { get; set; }
        public string ClienteAguarda { get; set; }
        public string RevisarEntrega { get; set; }
        /// <summary>
        /// TipoAgendamento, CodigoTipoAtendimento, Opcao and State are nullable ints, so a value
        /// that was never supplied reads as null, not 0.
        /// </summary>
        public int? TipoAgendamento { get; set; }
        public long? CodigoContatoOrigem { get; set; }
        public string Situacao { get; set; }
        public int? CodigoVendedorAgendado { get; set; }
        public DateTime? DataEntradaVeiculo { get; set; }
        public int? CodigoUsuarioEntradaVeiculo { get; set; }
        public string LocalizacaoVeiculo { get; set; }
        public string Retorno { get; set; }
        public DateTime? DataConfirmacaoAgendamento { get; set; }
        public string AgendamentoEntrega { get; set; }
        public DateTime? DataEntrega { get; set; }
        public DateTime? DataPrevista { get; set; }
        public int? CodigoTipoAtendimento { get; set; }
        public int? Opcao { get; set; }
        public int? State { get; set; }
        /// <summary>
        /// NumeroOrdemServico and SituacaoOrdemServico are independent nullable ints, so a row can
        /// carry either one without the other.
        /// </summary>
        public int? NumeroOrdemServico { get; set; }
        public int? SituacaoOrdemServico { get; set; }
        public string SituacaoAgendamento { get; set; }
        public int? MotivoCancelamentoAgenda { get; set; }
        public string NomeCliente { get; set; }
        public string OrcamentoComprometido { get; set; }
        public int? MecanicoProgramado { get; set; }
        public int? QuantidadeServicosSolicitados { get; set; }
        public string DescricaoMotivo { get; set; }
        public string SituacaoXentry { get; set; }
        public string AgendamentoFeitoViaFlyChat { get; set; }
        public string ParceiroFlyChat { get; set; }
    }
}
