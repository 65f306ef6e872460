/*
 * ItemEstoquePub is text, NroRequisicao an int and Quantidade a double, so fractional quantities
 * fit.
 */
namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo;
public class DadosPecasEstoqueRomaneiosModel
{
    public string ItemEstoquePub { get; set; }
    public int NroRequisicao { get; set; }
    public double Quantidade { get; set; }
}
