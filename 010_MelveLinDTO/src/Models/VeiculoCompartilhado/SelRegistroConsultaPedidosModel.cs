/*
 * Holds an Empresa, an optional Proposta and a Selecionados value packed into a single string.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class SelRegistroConsultaPedidosModel
    {
        public int Empresa { get; set; }
        public int? Proposta { get; set; }
        public string Selecionados { get; set; }
    }
}
