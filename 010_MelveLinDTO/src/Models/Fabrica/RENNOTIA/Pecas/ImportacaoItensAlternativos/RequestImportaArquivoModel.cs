/*
 * Empty request class with no members, so it carries no data.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ImportacaoItensAlternativos
{
    public class RequestImportaArquivoModel
    {
    }
}
