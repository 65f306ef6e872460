namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// Esse model realiza o retorno ao se comparar
/// dados de mais de 1 veiculo na pesquisa de
/// outros veiculos iguais que estão em estoque
/// </summary>
public class CaracteristicasOutrosVeiculosIguaisModel
{
    /// <summary>
    /// Each row is one vehicle; the compared fields are model, colour, optionals, years and
    /// package.
    /// </summary>
    public string Veiculo { get; set; }
    public string Modelo { get; set; }
    public string Cor { get; set; }
    public string Opcionais { get; set; }
    public int AnoFabricacao { get; set; }
    public int AnoModelo { get; set; }
    public string Pacote { get; set; }
}
