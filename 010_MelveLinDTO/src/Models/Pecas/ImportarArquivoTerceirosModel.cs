/*
 * One imported line from a third-party file: item, sequence, quantity, value, description and a
 * message for that line.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ImportarArquivoTerceirosModel
    {
        public decimal Quantidade { get; set; }
        public string Mensagem { get; set; }
        public string Item { get; set; }
        public decimal Valor { get; set; }
        public int Sequencia { get; set; }
        public string Descricao { get; set; }
    }
}
