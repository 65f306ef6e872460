/*
 * One payment row: condition text, double amount and an int Ordem.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoPagamentoModel
    {
        public string Condicao { get; set; }
        public double Valor { get; set; }
        public int Ordem { get; set; }
    }
}
