/*
 * Plain data classes with auto-properties and no shared state: parameters, result rows and contact
 * settings, where only HorarioRecepcaoAtendimentoResult adds logic, two read-only flags derived
 * from its char fields.
 */
using System;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    internal class VeiParametroFiltro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays null instead of reading as zero.
        /// </summary>
        public int? HorarioTestdrive { get; set; }
        public int? HorarioTestdriveSabado { get; set; }
    }

    internal class HorarioRecepcaoAtendimentoResult
    {
        public DateTime? TempoAtendimento { get; set; }
        public DateTime? HoraInicio { get; set; }
        public DateTime? HoraFim { get; set; }
        public char? RegistrarInteresseTestdrive { get; set; }
        public char? PreencherPesquisaTestdrive { get; set; }

        /// <summary>
        /// True only for exactly 'S'; null, lowercase 's' or any other character gives false.
        /// </summary>
        public bool RegistrarInteresse => RegistrarInteresseTestdrive == 'S';
        public bool ResponderPesquisa => PreencherPesquisaTestdrive == 'S';
    }

    internal class AgendamentoVeiculoClienteResult
    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Situacao { get; set; }
        public DateTime DataAgendamento { get; set; }
        /// <summary>
        /// Nullable unlike Vendedor, so a row may carry no client number.
        /// </summary>
        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
        public int Vendedor { get; set; }
    }

    internal class OfiHorarioRecepcaoResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int HorarioRecepcao { get; set; }
        public string DesHorario { get; set; }
        /// <summary>
        /// Unlike the nullable fields of the same names in HorarioRecepcaoAtendimentoResult, these
        /// three are non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime HoraInicio { get; set; }
        public DateTime HoraFim { get; set; }
        public DateTime TempoAtendimento { get; set; }

        /// <summary>
        /// Three optional start and end pairs, each field independently nullable.
        /// </summary>
        public DateTime? Intervalo1Ini { get; set; }
        public DateTime? Intervalo1Fim { get; set; }
        public DateTime? Intervalo2Ini { get; set; }
        public DateTime? Intervalo2Fim { get; set; }
        public DateTime? Intervalo3Ini { get; set; }
        public DateTime? Intervalo3Fim { get; set; }
    }

    internal class ObterVeiParametroGravarContatoResult
    {
        public int TipoContato { get; set; }
        public int SubTipoContato { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
    }
}
