/*
 * Holds a salesperson's code and name with a nullable single-character Ativo flag.
 */
namespace MelveLin.DTO.Models.Pecas;

public class DadosVendedorModel
{
    public Nullable<char> Ativo { get; set; }
    public string Nome { get; set; }
    public int Vendedor { get; set; }
}
