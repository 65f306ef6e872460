/*
 * Reports the Payhub send status of one service order.
 */
namespace MelveLin.DTO.Models.Pecas;


public class StatusEnvioPayhubModel
{
    public string Status { get; set; } = null!;
    public long NumeroOS { get; set; }
    public string TipoServicoOS { get; set; } = null!;
}
