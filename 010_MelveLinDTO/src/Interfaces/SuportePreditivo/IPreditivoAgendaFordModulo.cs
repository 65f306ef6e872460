/*
 * Declares one parameterless asynchronous call, IniciaAgendaFord, returning a Task.
 */
using System.Threading.Tasks;

namespace MelveLin.DTO.Interfaces.SuportePreditivo
{
    public interface IPreditivoAgendaFordModulo
    {
        Task IniciaAgendaFord();
    }
}
