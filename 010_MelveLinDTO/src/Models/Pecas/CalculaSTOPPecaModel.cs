/*
 * Carries the inputs of a per-part price and stock calculation as settable values: current price,
 * category, a char flag, margin, retained ICMS base and stock quantities.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class CalculaSTOPPecaModel
    {
        public double PrecoPublicoAtual { get; set; }

        public int Categoria { get; set; }

        public char Substituicao { get; set; }

        public double PctMargemLucro { get; set; }

        public double BaseIcmsRetido { get; set; }

        public double QtdContabil { get; set; }

        public double ValEstoqueSemIcmsret { get; set; }
    }
}
