/*
 * Adds Quantidade, ItemEstoque, ItemEstoquePub, DesItemEstoque and Situacao to the base model;
 * Quantidade is a double here.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class PecaSolicitacaoOrcamentoModel : OfiPecaSolicitadaBaseModel
    {
        public double Quantidade { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public int Situacao { get; set; }
    }
}
