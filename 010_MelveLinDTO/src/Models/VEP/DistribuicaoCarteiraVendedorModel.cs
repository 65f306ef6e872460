/*
 * One entry of a seller's portfolio distribution, with an integer value and its preformatted text.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class DistribuicaoCarteiraVendedorModel
    {
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public int Valor { get; set; }
        public string ValorFormatado { get; set; }
    }
}
