/*
 * One labour line for the CQ view, mirroring OfiPecaOsCQModel: double quantity and discount
 * percentage, and decimal service value, discount, retained ISS and total.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoOsCQModel
    {
        public string MaoDeObra { get; set; }
        public string DesResumida { get; set; }
        public double Quantidade { get; set; }
        public decimal ValServico { get; set; }
        public double PerDesconto { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValIssRetido { get; set; }
        public decimal ValTotal { get; set; }
    }
}
