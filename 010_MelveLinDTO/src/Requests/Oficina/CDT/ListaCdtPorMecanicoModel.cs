/*
 * One row of a CDT listing for a mecanico. It holds the entry keys, service identification and
 * descriptions, start and end times, hour figures, and the TprAcumulado and CobradoAcumulado
 * values. Numbers are doubles throughout, and no field is nullable, so missing dates surface as
 * DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class ListaCdtPorMecanicoModel
    {
        public int Lancamento { get; set; }

        public double Quantidade { get; set; }

        public double UnidadeTempo { get; set; }

        public string CodigoServico { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataEncerramento { get; set; }

        public string TipoServico { get; set; }

        public int NroOs { get; set; }

        public int NroLancamento { get; set; }

        public string HoraMaquina { get; set; }

        public DateTime TempoInicio { get; set; }

        public double HoraReal { get; set; }

        /// <summary>
        /// TipoHora is a string in this row, while several request models send it as a char.
        /// </summary>
        public string TipoHora { get; set; }

        public int Servico { get; set; }

        public int ExecutadoSecao { get; set; }

        public int Sequencia { get; set; }

        public string Situacao { get; set; }

        public string ModeloServico { get; set; }

        public string Maodeobra { get; set; }

        public string DetalhamentoEngenharia { get; set; }

        public string AdicionalServico { get; set; }

        public string DesResumida { get; set; }

        public double ValServico { get; set; }

        public string Produtivo { get; set; }

        public string Descricao { get; set; }

        public string ObsMecanico { get; set; }

        public int NroSolicitacao { get; set; }

        public string DescricaoSolicitacao { get; set; }

        /// <summary>
        /// Declared as double here, while ManutencaoCdtModel and DadosOsCdtMecanicoModel hold
        /// Contato as a long.
        /// </summary>
        public double Contato { get; set; }

        public double TprAcumulado { get; set; }

        public double CobradoAcumulado { get; set; }
    }
}
