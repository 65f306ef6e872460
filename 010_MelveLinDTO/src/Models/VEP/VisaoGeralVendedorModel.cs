/*
 * Groups four EstruturaBaseVisaoVendedorModel sections, for achievements, portfolio profile,
 * portfolio distribution and Top10VendedorModel rows, each generic over its own row type.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class VisaoGeralVendedorModel
    {
        public EstruturaBaseVisaoVendedorModel<ConquistaVendedorModel> ConquistasVendedor { get; set; }
        public EstruturaBaseVisaoVendedorModel<PerfilCarteiraVendedorModel> PerfilCarteiraVendedor { get; set; }
        public EstruturaBaseVisaoVendedorModel<DistribuicaoCarteiraVendedorModel> DistribuicaoCarteiraVendedor { get; set; }
        public EstruturaBaseVisaoVendedorModel<Top10VendedorModel> Top10Vendedor { get; set; }
    }
}
