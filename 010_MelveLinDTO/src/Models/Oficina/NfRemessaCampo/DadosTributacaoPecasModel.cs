/*
 * Quantidade and ValDesconto are doubles, ItemEstoque is an int, and Substituicao is a single
 * character that defaults to '\0'.
 */
namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo;
public class DadosTributacaoPecasModel
{
    public double Quantidade { get; set; }
    public double ValDesconto { get; set; }
    public int ItemEstoque { get; set; }
    public char Substituicao { get; set; }
}
