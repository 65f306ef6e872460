/*
 * Holds one row of a pending-returns report: the tool, the mechanic and work order it is tied to,
 * and three decimal quantities.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DadosRelDevolucoesPendentesModel
    {
        public string DesFerramenta { get; set; }
        public string Ferramenta { get; set; }
        public string Mecanico { get; set; }
        public string Nome { get; set; }
        public int NroOs { get; set; }
        public decimal QtdDevolvida { get; set; }
        public decimal Quantidade { get; set; }
        public decimal Saldo { get; set; }
    }
}
