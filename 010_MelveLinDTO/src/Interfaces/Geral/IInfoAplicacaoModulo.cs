/*
 * Declares one parameterless call that returns the application's information model.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Interfaces.Geral
{
    public interface IInfoAplicacaoModulo
    {
        InfoAplicacaoModel ObterInfoAplicacao();
    }
}
