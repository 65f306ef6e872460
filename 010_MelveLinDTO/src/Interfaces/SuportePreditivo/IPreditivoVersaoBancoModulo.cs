/*
 * Declares one parameterless asynchronous call that starts the database-version routine.
 */
using System.Threading.Tasks;

namespace MelveLin.DTO.Interfaces.SuportePreditivo
{
    public interface IPreditivoVersaoBancoModulo
    {
        Task IniciaVersaoBanco();

    }
}
