/*
 * Identifies a title and its duplicate by number, value, client, company, dealer and origin;
 * AdiantamentoModel builds on it.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class DadosTituloDuplicataModel
    {
        public long Titulo { get; set; }
        public string Duplicata { get; set; }
        public decimal ValorTitulo { get; set; }
        public int Cliente { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Origem { get; set; }
        public string DescricaoOrigem { get; set; }
    }
}
