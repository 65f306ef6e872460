/*
 * Empty type with no members, so an instance holds no data.
 */
namespace MelveLin.DTO.Requests.Financeiro.Stone
{
    public class PDFExtratoModel
    {
    }
}
