/*
 * Adds current stock to the sold quantity and base consultant fields.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoAtriaPecasModel : RetornoAtriaServicosModel
    {
        public double EstoqueAtual { get; set; }
    }
}
