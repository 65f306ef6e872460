/*
 * A display line for a requested service with a computed total.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class MobCheckinServicoSolicitadoSimplesModel
    {
        public string MaoDeObra { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        /// <summary>
        /// Recomputed on each read: 1.5 × 80 gives 120.0, and a decimal overflow throws
        /// OverflowException.
        /// </summary>
        public decimal Total { get { return Quantidade * ValUnitario; } }
    }
}
