/*
 * Vehicle pre-reservation statuses with values 0 to 7.
 */
namespace MelveLin.DTO.Models.Veiculo;

public enum StatusPreReserva
{
    Aguardando = 0,
    VeiculoDisponivel = 1,
    Confirmado = 2,
    Cancelada = 3,
    /// <summary>
    /// Alias: Cancelado and Cancelada are both 3 and compare equal.
    /// </summary>
    Cancelado = Cancelada,
    VeicOutraPreRes = 4,
    CRIADA = 5,
    CANCELAR = 6,
    Finalizado = 7
}
