/*
 * Models a service revision type keyed by TipoRevisaoServico, and a simple
 * identifier-and-description pair for listing revisions.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiRevisaoServicoModel
    {
        [Key]
        public int TipoRevisaoServico { get; set; }

        public string? DesRevisaoServico { get; set; }

        public char? ExibirPerformaceAgendamentos { get; set; }

        public int? CodigoMyhonda { get; set; }

        public string? TipoServico { get; set; }

        public string? ConsideraClassificaoVeiculo { get; set; }

        public int? RevisaoLANRERIA { get; set; }

        public char? EnvioSMSAutomatico { get; set; }
    }

    public class ListaRevisoes
    {
        public int? Identificador { get; set; }
        /// <summary>
        /// Descricao is non-nullable without an initializer, so it is null until assigned.
        /// </summary>
        public string Descricao { get; set; }
    }
}
