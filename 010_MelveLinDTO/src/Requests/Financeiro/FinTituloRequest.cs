/*
 * Declares FinTituloRequest with no members and default internal visibility, so it is not visible
 * outside this assembly.
 */
namespace MelveLin.DTO.Requests.Financeiro
{
    class FinTituloRequest
    {
    }
}
