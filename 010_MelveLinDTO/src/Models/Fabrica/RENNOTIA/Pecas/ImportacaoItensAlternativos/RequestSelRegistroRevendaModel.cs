/*
 * Request that carries the current selection as a single string.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ImportacaoItensAlternativos
{
    public class RequestSelRegistroRevendaModel
    {
        public string Selecionados { get; set; }
    }
}
