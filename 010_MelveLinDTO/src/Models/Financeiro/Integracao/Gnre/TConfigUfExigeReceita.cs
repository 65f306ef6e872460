/*
 * Declares a class with no members, so instances carry no data.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Gnre
{
    public class TConfigUfExigeReceita
    {
    }
}
