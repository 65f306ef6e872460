/*
 * Input record that combines integer keys, three hour amounts and a unit value as doubles,
 * descriptive strings, a start date with an optional end date, and four bool switches.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class GravaCdtModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int Sequencia { get; set; }
        public int NroOs { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public int SecaoOficina { get; set; }
        public int Servico { get; set; }
        public int ExecutadoSecao { get; set; }
        /// <summary>
        /// The hours are doubles, so fractional values such as 1.5 fit. Sums can carry binary
        /// rounding: for example, 0.1 + 0.2 gives 0.30000000000000004.
        /// </summary>
        public double HoraReal { get; set; }
        public double HoraPadrao { get; set; }
        public double HoraCobrada { get; set; }
        public double ValorUnitario { get; set; }
        public string TipoServico { get; set; }
        public string TipoHora { get; set; }
        public string HoraMaquina { get; set; }
        public string Situacao { get; set; }
        public string Descricao { get; set; }
        public string ObsMecanico { get; set; }
        public DateTime DataInicio { get; set; }
        /// <summary>
        /// This is nullable, so an entry can have no end date. DataInicio has no such option and
        /// defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? DataEncerramento { get; set; }
        /// <summary>
        /// All four flags default to false when the caller does not set them.
        /// </summary>
        public bool GravarServico { get; set; }
        public bool AlterarServico { get; set; }
        public bool SegueServico { get; set; }
        public bool ManterAberto { get; set; }

    }
}
