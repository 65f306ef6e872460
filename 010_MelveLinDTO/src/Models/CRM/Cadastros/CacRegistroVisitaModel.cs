/*
 * Declares a type with no members, so instances carry no data.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class CacRegistroVisitaModel
    {
    }
}
