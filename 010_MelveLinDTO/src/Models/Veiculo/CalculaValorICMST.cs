/*
 * Carries the inputs for one calculation in a single object: the inherited transaction fields,
 * plus integer identifiers, a vehicle string and three double amounts set by the caller.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class CalculaValorICMST : RetornoModalTransacao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Cliente { get; set; }
        public int Negociacao { get; set; }
        public int Usuario { get; set; }
        public string Veiculo { get; set; }
        public double ValSubTotal { get; set; }
        public double ValAcessorios { get; set; }
        public double BaseICMSSt { get; set; }
    }
}
