/*
 * One part line of a work order for the CQ view: quantity and discount percentage as double, and
 * money amounts as decimal, including IPI and retained ICMS.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPecaOsCQModel
    {
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public double Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public double PerDesconto { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValIpi { get; set; }
        public decimal ValorIcmsRetido { get; set; }
        public decimal ValTotal { get; set; }
    }
}
