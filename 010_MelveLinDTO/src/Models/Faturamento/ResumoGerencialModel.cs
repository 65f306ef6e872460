/*
 * One row per CNP: Contatos, Visitas and Vendas counts as doubles, each with a Perc companion held
 * as a string rather than a number.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ResumoGerencialModel
    {
        public string CNP { get; set; }
        public double Contatos { get; set; }
        public string PercContatos { get; set; }
        public double Visitas { get; set; }
        public string PercVisitas { get; set; }
        public double Vendas { get; set; }
        public string PercVendas { get; set; }
    }
}
