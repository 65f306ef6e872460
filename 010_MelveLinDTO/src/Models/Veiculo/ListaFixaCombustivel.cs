namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// One entry of the fixed fuel list (code letter and description) offered on vehicle exits.
/// </summary>
public class ListaFixaCombustivel
{
    public string CodigoCombustivel { get; set; }
    public string DescricaoCombustivel { get; set; }
}
