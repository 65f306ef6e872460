/*
 * Fetches a client's latest interest within an empresa and revenda.
 */
using MelveLin.DTO.Models.CRM;

namespace MelveLin.DTO.Interfaces.CRM
{
    public interface ICacInteresseModulo
    {
        UltimoInteresseClienteModel ObterUltimoInteresseCliente(int empresa, int revenda, int cliente);
    }
}
