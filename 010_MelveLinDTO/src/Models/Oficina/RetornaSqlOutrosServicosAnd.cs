/*
 * Extends BaseServicoModel with the columns of one service row: a start date, a Sequencia number
 * and descriptive strings such as Situacao, TipoHora and ObsMecanico.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaSqlOutrosServicosAnd : BaseServicoModel
    {
        /// <summary>
        /// This is non-nullable, so a row without a start date reads as DateTime.MinValue instead
        /// of null.
        /// </summary>
        public DateTime DtaInicioServico { get; set; }
        public int Sequencia { get; set; }
        public string AdicionalServico { get; set; }
        public string DesResumida { get; set; }
        public string DetalhamentoEngenharia { get; set; }
        public string MaodeObra { get; set; }
        public string ModeloServico { get; set; }
        public string Nome { get; set; }
        public string ObsMecanico { get; set; }
        public string Situacao { get; set; }
        public string TipoHora { get; set; }
    }
}
