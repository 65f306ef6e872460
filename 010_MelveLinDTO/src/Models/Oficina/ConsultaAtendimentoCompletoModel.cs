/*
 * Carries one wide, flat record with no logic, checked only through DataAnnotations attributes.
 * Empresa, Revenda, Contato, Origem, Situacao, Usuario, BrirazoSolicitacao, DtaContato and Nome
 * are marked Required. Nearly every other member is nullable or an unmarked string, so an absent
 * value is null rather than a default. Range limits the numeric keys by digit count, and MaxLength
 * limits string lengths. With Validator.TryValidateObject, Range and MaxLength run only when
 * validateAllProperties is true; otherwise only Required is checked.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaAtendimentoCompletoModel
    {
        /// <summary>
        /// Range is inclusive, so 0 through 999999 pass and 1000000 fails with the six-digit
        /// message. Negative values also fail.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Accepts 0 to 99. A value of 100 fails.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// The upper bound 9999999999 does not fit an int, so this Range binds to the double
        /// constructor and compares the long as a double. 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        /// <summary>
        /// A char is never null, so Required cannot reject it, and an unset Origem arrives as '\0'.
        /// </summary>
        [Required]
        public char Origem { get; set; }

        /// <summary>
        /// Only the single digits 0 to 9 pass, and 10 fails.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int Situacao { get; set; }

        /// <summary>
        /// Nullable int, so a missing code stays null and can be told apart from 0.
        /// </summary>
        public int? Seguradora { get; set; }

        public int? ClienteEmissaoNf { get; set; }

        public int? ClienteFaturamento { get; set; }

        /// <summary>
        /// MaxLength allows up to 17 characters and lets null through, so an 18-character value is
        /// the first to fail.
        /// </summary>
        [MaxLength(17)]
        public string Chassi { get; set; }

        /// <summary>
        /// At most 7 characters; null passes.
        /// </summary>
        [MaxLength(7)]
        public string Placa { get; set; }

        public int? AnoFabricacao { get; set; }

        public int? AnoModelo { get; set; }

        [MaxLength(20)]
        public string CodFrota { get; set; }

        public int? Vendedor { get; set; }

        public int? VendedorAgendado { get; set; }

        public int? PoliticaPreco { get; set; }

        [MaxLength(20)]
        public string Modelo { get; set; }

        public int? Condicao { get; set; }

        public int? Departamento { get; set; }

        public int? NroVirada { get; set; }

        public int? Kilometragem { get; set; }

        public char? ServicoExterno { get; set; }

        public char? ServicoInterno { get; set; }

        public char? ServicoGarantia { get; set; }

        public char? ServicoRevisao { get; set; }

        /// <summary>
        /// The Dta dates are nullable DateTime, so an unset date is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DtaAgendamento { get; set; }

        public DateTime? DtaValidade { get; set; }

        public DateTime? DtaPrevista { get; set; }

        public DateTime? DtaLiberacao { get; set; }

        public DateTime? DtaEntrega { get; set; }

        public DateTime? DtaTermino { get; set; }

        [MaxLength(40)]
        public string Condutor { get; set; }

        [MaxLength(40)]
        public string Destino { get; set; }

        [MaxLength(40)]
        public string Procedencia { get; set; }

        /// <summary>
        /// Held as double, unlike the decimal Valor near the end, so fractional amounts are subject
        /// to binary rounding; 0.1, for example, is not stored exactly.
        /// </summary>
        public double? ValFranquia { get; set; }

        /// <summary>
        /// MaxLength checks only length, so null and an empty string both pass, and a
        /// three-character value fails.
        /// </summary>
        [MaxLength(2)]
        public string Status { get; set; }

        public char? Retorno { get; set; }

        public char? Inspecao { get; set; }

        /// <summary>
        /// This string and the next three carry no MaxLength, so any length passes validation.
        /// </summary>
        public string Requisicao { get; set; }

        public string Revisao { get; set; }

        public string Explicado { get; set; }

        public string Recall { get; set; }

        /// <summary>
        /// Accepts 0 to 99999 inclusive, and 100000 fails.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }

        /// <summary>
        /// Up to 1000 characters; a 1001-character text fails.
        /// </summary>
        [MaxLength(1000)]
        public string Observacao { get; set; }

        public double? QtdTempos { get; set; }

        /// <summary>
        /// Uses the same double-bound Range as Contato, so up to ten digits pass and 10000000000
        /// fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long BrirazoSolicitacao { get; set; }

        public char? TipoAtendimento { get; set; }

        [MaxLength(80)]
        public string Localizacao { get; set; }

        public int? Mecanico { get; set; }

        [MaxLength(40)]
        public string NomeContato { get; set; }

        [MaxLength(40)]
        public string Regiao { get; set; }

        public char? SituacaoAgendamento { get; set; }

        public long? NroAtendimentoExterno { get; set; }

        public char? MaquinaParada { get; set; }

        public long? NroCnhCondutor { get; set; }

        [MaxLength(50)]
        public string DescricaoAgrupada { get; set; }

        public int? MotivoCancelamentoAgenda { get; set; }

        public long? ContatoAnterior { get; set; }

        public char? TransporteAlternativo { get; set; }

        public int? MotivoExclusaoAgendamento { get; set; }

        public int? ClienteRennotia { get; set; }

        public int? EnderecoRecolha { get; set; }

        public int? EnderecoEntrega { get; set; }

        public char? TipoRecepcao { get; set; }

        public char? TipoEntrega { get; set; }

        public DateTime? HorarioEspecial { get; set; }

        /// <summary>
        /// ObsCustos, ObsPecas, ObsOutros and MotivoAtraso each allow up to 400 characters.
        /// </summary>
        [MaxLength(400)]
        public string ObsCustos { get; set; }

        [MaxLength(400)]
        public string ObsPecas { get; set; }

        [MaxLength(400)]
        public string ObsOutros { get; set; }

        public DateTime? DtaConfirmacaoAgendamento { get; set; }

        public int? UsuConfirmacaoAgendamento { get; set; }

        public DateTime? DtaEntradaVeiculo { get; set; }

        public int? UsuEntradaVeiculo { get; set; }

        [MaxLength(40)]
        public string LocalizacaoVeiculo { get; set; }

        [MaxLength(400)]
        public string MotivoAtraso { get; set; }

        public DateTime? HorarioEspecialRecepcao { get; set; }

        public DateTime? HorarioRecolha { get; set; }

        public int? ServicoFordagenda { get; set; }

        public long? NumeracaoNfos { get; set; }

        public char? Atendimento { get; set; }

        public int? UsuarioAtendimento { get; set; }

        public long? AgendamentoFabrica { get; set; }

        public DateTime? DtaTransAlternativo { get; set; }

        public char? LavarCarro { get; set; }

        public char? LevaPecasSubst { get; set; }

        public char? ClienteAguarda { get; set; }

        public char? AgendaFordEnviada { get; set; }

        [MaxLength(10)]
        public string SgPadrao { get; set; }

        public int? Exemplo { get; set; }

        public int? DepartamentoDebito { get; set; }

        public int? RevendaDebito { get; set; }

        [MaxLength(8)]
        public string PedidoPartnet { get; set; }

        public char? ContatoBoutique { get; set; }

        public char? AgendamentoEntrega { get; set; }

        /// <summary>
        /// All three TipoTransacao strings are limited to 3 characters each.
        /// </summary>
        [MaxLength(3)]
        public string TipoTransacaoInt { get; set; }

        [MaxLength(3)]
        public string TipoTransacaoExt { get; set; }

        [MaxLength(3)]
        public string TipoTransacaoGar { get; set; }

        public DateTime? DtaInicioAtendimento { get; set; }

        public int? ClienteCondutor { get; set; }

        public int? CodRelacProprietario { get; set; }

        public int? TipoAgendamento { get; set; }

        public char? EnviadoEtka { get; set; }

        public char? RevisarEntrega { get; set; }

        [MaxLength(2)]
        public string TipoGarantia { get; set; }

        public char? PrecisaTesteRodagem { get; set; }

        public char? SituacaoLavagemCarro { get; set; }

        public char? SituacaoXentry { get; set; }

        public int? ClienteEmissaoNfS { get; set; }

        public int? ClienteFaturamentoS { get; set; }

        public long? ContatoOrigem { get; set; }

        [MaxLength(32)]
        public string AgendamentoOssGm { get; set; }

        public int? DepartamentoFranquiaPecas { get; set; }

        public int? DepartamentoFranquiaOficina { get; set; }

        public DateTime? DtaAgendamentoSugerido { get; set; }

        public int? MunServExt { get; set; }

        [MaxLength(50)]
        public string AgendaOnlineLeadId { get; set; }

        [MaxLength(50)]
        public string AgendaOnlineProtocolo { get; set; }

        [MaxLength(2)]
        public string AgendaOnlineSituacao { get; set; }

        public char? AgendamentoFlychat { get; set; }

        public int? OsOrigem { get; set; }

        public int? ServicoOrigem { get; set; }

        public char? OsRetrabalho { get; set; }

        public char? ColaboracaoVenda { get; set; }

        [MaxLength(100)]
        public string OssConsultadas { get; set; }

        public char? AgendamentoInspecao { get; set; }

        public char? OficDedicadaAtendCampo { get; set; }

        public long? FichaColaboracaoVenda { get; set; }

        public char? PossuiRecall { get; set; }

        public char? ParceiroFlychat { get; set; }

        public char? AgendamentoExpresso { get; set; }

        public char? VeiculoRebocado { get; set; }

        [MaxLength(20)]
        public string PdrCode { get; set; }

        [MaxLength(80)]
        public string Aor { get; set; }

        [MaxLength(80)]
        public string Country { get; set; }

        [MaxLength(5)]
        public string Locale { get; set; }

        public char? BloqueioAgendaOnline { get; set; }

        public char? PreosImpressa { get; set; }

        [MaxLength(10)]
        public string TipoLogLocPrestst { get; set; }

        [MaxLength(60)]
        public string LogLocPrest { get; set; }

        public long? NumEndLocPrest { get; set; }

        [MaxLength(60)]
        public string ComplEndLocPrest { get; set; }

        [MaxLength(60)]
        public string BairroLocPrest { get; set; }

        [MaxLength(60)]
        public string MunLocPrest { get; set; }

        [MaxLength(2)]
        public string SiglaUfLocPrest { get; set; }

        public int? CepEndLocPrest { get; set; }

        public long? IdAssinaturaCliente { get; set; }

        [MaxLength(36)]
        public string IdAgendamentoSb { get; set; }

        [MaxLength(10)]
        public string VersaoOrcamentoFord { get; set; }

        public char? AtendimentoEnviadoFord { get; set; }

        [MaxLength(8)]
        public string PedidoCumpas { get; set; }

        public char? OrigemAgendaOnlineLanreria { get; set; }

        public long? IdAssinaturaClienteEntrega { get; set; }

        public long? IdAgendaOnlineLanreria { get; set; }

        public int? Box { get; set; }

        public int? ContatoProposta { get; set; }

        public long? IdBloqueioAgendaOnlineLanreria { get; set; }

        public char? EntregaReagendada { get; set; }

        [MaxLength(300)]
        public string DesMotivoBloqueio { get; set; }

        public int? MotivoReagendamento { get; set; }

        [MaxLength(20)]
        public string OabReferenceDsdBook { get; set; }

        [MaxLength(10)]
        public string OrigemDigitalLorneren { get; set; }

        /// <summary>
        /// A non-nullable DateTime is never null, so Required cannot reject it, and an unset value
        /// is DateTime.MinValue.
        /// </summary>
        [Required]
        public DateTime DtaContato { get; set; }

        /// <summary>
        /// Nome is the only string marked Required, so null, empty or whitespace-only values fail
        /// by default, and MaxLength then caps it at 70 characters.
        /// </summary>
        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }

        [MaxLength(50)]
        public string NomeVendedor { get; set; }

        /// <summary>
        /// A non-nullable decimal with no attributes, so it reads 0 when unset.
        /// </summary>
        public decimal Valor { get; set; }

        /// <summary>
        /// Nullable int, so null and 0 remain distinct.
        /// </summary>
        public int? NroDias { get; set; }
    }
}
