/*
 * Holds a policy value with its curve letter and valuation for one company and Revenda.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiPoliticaDepartamentoABC
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public double? Politica { get; set; }

        public char Curva { get; set; }

        public string Valorizacao { get; set; }        
    }
}
