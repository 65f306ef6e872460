/*
 * One kit part whose ValorTotal is computed on each read; for example, Quantidade 2.5 times
 * ValorUnitario 10.00 gives 25.000.
 */
namespace MelveLin.DTO.Models.Fabrica.DRARORO
{
    public class PecaMobileModel
    {
        public int ItemEstoque { get; set; }
        public string ItemEstoquePublico { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValorUnitario { get; set; }
        public string Descricao { get; set; }
        public decimal ValorTotal => Quantidade * ValorUnitario;
    }
}
