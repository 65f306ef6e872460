/*
 * Declares a class with no members, so an instance holds no data.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao.Coaf.Comunicacao.Envio
{
    public class ClientesResponse
    {
    }
}
