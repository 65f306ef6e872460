/*
 * A request for vehicle delivery. It holds the keys, Vendedor, Usuario and CodigoCliente, a
 * DtaAgendamento that is never null, and optional delivery, expected and end dates.
 */
namespace MelveLin.DTO.Models.Oficina;

public class RequestEntregaDoVeiculo
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Contato { get; set; }
    public int Vendedor { get; set; }
    public int Usuario { get; set; }
    public int CodigoCliente { get; set; }
    public DateTime DtaAgendamento { get; set; }
    public DateTime? DtaEntrega { get; set; }
    public DateTime? DtaPrevista { get; set; }
    public DateTime? DtaTermino { get; set; }

}
