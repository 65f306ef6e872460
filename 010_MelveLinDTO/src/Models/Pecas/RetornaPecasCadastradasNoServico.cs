/*
 * Extends PecItemEstoqueModel with a service code and quantity.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class RetornaPecasCadastradasNoServico : PecItemEstoqueModel {
        public int Servico { get; set; }
        public double Quantidade { get; set; }
    }
}
