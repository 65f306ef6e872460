/*
 * Defines BaseManutencaoCdtModel, the Empresa and Revenda base of the FiltroAlterar,
 * FiltroInicializa, FiltroIncluir and FiltroTotalizadores models. It also defines
 * ManutencaoCdtModel, a row describing one entry with its service, period, hours, mecanico,
 * status, color and sections.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class BaseManutencaoCdtModel
    {
        [System.ComponentModel.DataAnnotations.Required]
        public int Empresa { get; set; }

        [System.ComponentModel.DataAnnotations.Required]
        public int Revenda { get; set; }
    }

    public class ManutencaoCdtModel: BaseManutencaoCdtModel
    {
        public string ModeloServico { get; set; }

        public string MaoDeObra { get; set; }

        public string DetalhamentoEngenharia { get; set; }

        public string AdicionalServico { get; set; }

        public string TipoServico { get; set; }

        public string TipoServicoCdt { get; set; }

        public string DesTipoServico { get; set; }

        /// <summary>
        /// Both ends of the period are nullable, as is DtaFinalServico, so an entry without those
        /// dates carries null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? DtaInicio { get; set; }

        public DateTime? DtaEncerramento { get; set; }

        public int NroOs { get; set; }

        public int Sequencia { get; set; } 

        /// <summary>
        /// Hour figures are decimal here, whereas ListaCdtPorMecanicoModel carries them as double.
        /// </summary>
        public decimal HoraReal { get; set; }

        public decimal UnidadeTempo { get; set; }

        public decimal Quantidade { get; set; }

        public string Nome { get; set; }

        public int Mecanico { get; set; }

        public string Situacao { get; set; }

        public int NroLancamento { get; set; }

        public string Produtivo { get; set; }

        public DateTime? DtaFinalServico { get; set; }

        public string SituacaoLancamento { get; set; }

        public int NroSolicitacao { get; set; }

        public long Contato { get; set; }

        /// <summary>
        /// A nullable char, so absence is null rather than '\0'.
        /// </summary>
        public char? TipoHora { get; set; }

        public string Cor { get; set; }

        public int SecaoOficina { get; set; }

        public int ExecutadoSecao { get; set; }

        public decimal UnidadeTempoCdt { get; set; }
    }
}
