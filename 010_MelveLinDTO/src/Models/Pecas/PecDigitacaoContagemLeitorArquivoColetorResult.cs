/*
 * One line read from a collector file: item codes, description, counted quantity and sequence.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemLeitorArquivoColetorResult
    {
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public double Quantidade { get; set; }
        public int Sequencia { get; set; }
    }
}
