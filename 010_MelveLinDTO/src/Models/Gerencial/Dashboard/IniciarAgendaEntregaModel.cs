/*
 * Flat record for one scheduled entry that joins the service order, its launch numbers, the
 * solicitation, the mechanic and the workshop section, each keyed by Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Gerencial.Dashboard
{
    public class IniciarAgendaEntregaModel
    {
        /// <summary>
        /// Both dates here are non-nullable DateTime values, so an unset one reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DtaEncerramento { get; set; }
        public string Contato { get; set; }
        public string CorVW { get; set; }
        public DateTime DtaAgendamento { get; set; }
        public int Empresa { get; set; }
        public string MaoDeObra { get; set; }
        public string Mecanico { get; set; }
        public string NomeMecanico { get; set; }
        public int NroLancamento { get; set; }
        public int NroLancamentoOs { get; set; }
        public int NroOs { get; set; }
        public int NroSolicitacao { get; set; }
        public int Revenda { get; set; }
        public string SecaoOficina { get; set; }
        public string Situacao { get; set; }
        /// <summary>
        /// Tempo is a plain boolean, so false and not sent look the same.
        /// </summary>
        public bool Tempo { get; set; }
        public string Tipo { get; set; }
        public string TipoServico { get; set; }
    }
}
