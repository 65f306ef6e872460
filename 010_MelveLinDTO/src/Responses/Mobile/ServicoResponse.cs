/*
 * A service line item made of strings except QuantidadeItem, a double, so quantities can be
 * fractional.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class ServicoResponse
    {
        public string ValorUnitario { get; set; }
        public string CodigoServico { get; set; }
        public double QuantidadeItem { get; set; }
        public string CodigoServicoPublico { get; set; }
        public string Descricao { get; set; }
    }
}
