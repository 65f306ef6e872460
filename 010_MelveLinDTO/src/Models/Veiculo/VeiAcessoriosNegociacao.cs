/*
 * Accessory in a negotiation: its code, optional description, optional accessory, part and service
 * amounts, and the Somar value as text.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class VeiAcessoriosNegociacao
{
    public int Acessorio { get; set; }
    public string? DesAcessorio { get; set; }
    public decimal? ValAcessorio { get; set; }
    public decimal? ValPeca { get; set; }
    public decimal? ValServico { get; set; }
    public string Somar { get; set; }
}
