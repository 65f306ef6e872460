/*
 * Declares an empty class with no members.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCondicoesPagamentoListaModel
    {
    }
}
