/*
 * Extends the base model with Situacao, item and allocation fields and an optional NroOrcamento;
 * Quantidade here is decimal, while QtdAlocada stays double.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPecaSolicitadaCancOrcamento : OfiPecaSolicitadaBaseModel
    {
        public int Situacao { get; set; }
        public int? ItemEstoque { get; set; }
        public double? QtdAlocada { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public int? NroOrcamento { get; set; }
        public decimal Quantidade { get; set; }
    }
}
