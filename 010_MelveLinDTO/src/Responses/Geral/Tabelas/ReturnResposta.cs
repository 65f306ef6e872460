/*
 * Empty class with no members, so instances carry no data.
 */
namespace MelveLin.DTO.Responses.Geral.Tabelas
{
    public class ReturnResposta
    {
    }
}
