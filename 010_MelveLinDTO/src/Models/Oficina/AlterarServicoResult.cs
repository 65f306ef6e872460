/*
 * Result mixing the AlteraServico, MntOrdemServico and UtilizaApontamento flags with identifying
 * data and a decimal ValHoraServico.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AlterarServicoResult
    {
        public string ModeloServico { get; set; }
        public bool AlteraServico { get; set; }
        public string Marca { get; set; }
        public bool MntOrdemServico { get; set; }
        public int NroOs { get; set; }
        public long Contato { get; set; }
        public string TipoOs { get; set; }
        /// <summary>
        /// AnoModelo is nullable, so a missing year is null rather than 0.
        /// </summary>
        public int? AnoModelo { get; set; }
        public bool UtilizaApontamento { get; set; }
        public string Chassi { get; set; }
        public decimal ValHoraServico { get; set; }
    }
}
