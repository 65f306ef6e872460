/*
 * Maps balance, blocked_balance and scheduled_balance onto Portuguese-named integer properties,
 * and each reads 0 when its key is absent.
 */
namespace MelveLin.DTO.Responses.OpenBanking;
using Newtonsoft.Json;


public class StoneBankingSaldoResponse
{
    [JsonProperty("balance")]
    public int Saldo { get; set; } = default!;

    [JsonProperty("blocked_balance")]
    public int SaldoBloqueado { get; set; } = default!;

    [JsonProperty("scheduled_balance")]
    public int SaldoAgendado { get; set; } = default!;
}
