/*
 * Holds names, order number and brand as strings, two validation switches and four decimal totals.
 * The class computes none of them, so Eficiencia is whatever value its producer sets.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    /// <summary>
    /// Dados para montagem dos filtros do CDT
    /// </summary>
    public class DadosFiltroModel
    {
        public string NomeMecanico { get; set; }
        public string NomeFantasia { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeUsuario { get; set; }
        /// <summary>
        /// NroOs is a string here, though FiltroRelatorioModel and RelManutencaoCdtModel declare it
        /// as int?.
        /// </summary>
        public string NroOs { get; set; }
        public string Marca { get; set; }
        public bool ValidaTpr { get; set; }
        public bool ValidaSeq { get; set; }
        public decimal TotalHoras { get; set; }
        public decimal TotalTpr { get; set; }
        public decimal TotalVendido { get; set; }
        public decimal Eficiencia { get; set; }
    }
}
