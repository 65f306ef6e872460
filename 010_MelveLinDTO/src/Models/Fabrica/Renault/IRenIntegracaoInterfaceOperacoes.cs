/*
 * Lets generic code read or set the Operacao value, of type T, on any model implementing it.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public interface IRenIntegracaoInterfaceOperacoes<T>
    {
        T Operacao { get; set; }
    }
}
