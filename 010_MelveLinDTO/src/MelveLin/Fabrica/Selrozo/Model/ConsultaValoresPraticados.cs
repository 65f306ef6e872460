/*
 * One row of practised values: quantity, description, vehicle amount and discount amount.
 */
namespace MelveLin.Fabrica.Selrozo.Model
{
    public class ConsultaValoresPraticados 
    {
        public long Quantidade { get; set; }
        public string Descricao { get; set; }
        public double ValorVeiculo { get; set; }
        public double ValorDesconto { get; set; }
    }
}
