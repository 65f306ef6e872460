/*
 * Declares an empty result type that has no members to carry data.
 */
namespace MelveLin.DTO.Results.Financeiro;

public class FinTituloResult
{
}
