/*
 * Bundles a GerLogLgpdCapaModel header with one GerLogLgpdInformacaoModel item.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogLgpd
    {
        public GerLogLgpdInformacaoModel Item { get; set; }
        public GerLogLgpdCapaModel Capa { get; set; }
    }
}
