/*
 * Save payload for a mecanico CDT entry, inheriting Empresa, Revenda, Data and Mecanico from
 * FiltroManutencaoCdtMecanicoModel. Start and end times come in TimeSpan and centesimal forms,
 * each nullable, and most service fields are optional. Opcao, TipoServico, HoraReal, TipoHora,
 * ManterAberto, the three bools and Usuario are marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class GravaCdtMecanicoModel : FiltroManutencaoCdtMecanicoModel
    {
        [Required]
        public char Opcao { get; set; }

        public int Lancamento { get; set; }

        public TimeSpan? HoraInicial { get; set; }

        public double? HoraInicialCentesimal { get; set; }

        public TimeSpan? HoraFinal { get; set; }

        public double? HoraFinalCentesimal { get; set; }

        [Required]
        public string TipoServico { get; set; }

        public string ModeloServico { get; set; }

        public string MaoDeObra { get; set; }

        public int? NroOs { get; set; }

        /// <summary>
        /// Required on a double, char or bool never fails, since these types cannot be null; an
        /// omitted value binds as 0, '\0' or false.
        /// </summary>
        [Required]
        public double HoraReal { get; set; }

        [Required]
        public char TipoHora { get; set; }

        [Required]
        public char ManterAberto { get; set; }

        public int? Servico { get; set; }

        public int? ServicoGrid { get; set; }

        public double? Tpr { get; set; }

        public int? NroLancamento { get; set; }

        public int? NroSolicitacao { get; set; }

        public int? Sequencia { get; set; }

        public string Situacao { get; set; }

        public int? Secao { get; set; }

        public double? HoraCobrada { get; set; }

        public double? Valor { get; set; }

        public string Descricao { get; set; }

        public string Observacao { get; set; }

        [Required]
        public bool GravarServico { get; set; }

        [Required]
        public bool SegueServico { get; set; }

        [Required]
        public bool ChamadaExterna { get; set; }

        [Required]
        public int Usuario { get; set; }

        /// <summary>
        /// A string here, while RetornoDataInicialCdtMecanicoModel carries HoraMaquina as a
        /// nullable char.
        /// </summary>
        public string HoraMaquina { get; set; }

    }
}
