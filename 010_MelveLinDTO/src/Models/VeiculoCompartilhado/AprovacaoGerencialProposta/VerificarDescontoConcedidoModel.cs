/*
 * Values for checking a granted discount: the vehicle value and maximum discount are always
 * present, while the optional, discount, freight and insurance amounts may be null.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class VerificarDescontoConcedidoModel
    {
        public double? ValorOpcional { get; set; }
        public double ValorVeiculo { get; set; }
        public double? ValorDesconto { get; set; }
        public double? ValorFrete { get; set; }
        public double? ValorSeguro { get; set; }
        public double DescontoMaximo { get; set; }
    }
}
