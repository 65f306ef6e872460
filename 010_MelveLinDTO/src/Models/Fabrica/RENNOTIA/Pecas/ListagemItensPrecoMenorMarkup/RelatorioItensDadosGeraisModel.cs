/*
 * Report header data for the below-markup item listing; it holds only the trade name.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ListagemItensPrecoMenorMarkup
{
    public class RelatorioItensDadosGeraisModel
    {
        public string NomeFantasia { get; set; }
    }
}
