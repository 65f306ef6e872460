/*
 * Describes a vehicle as code and description pairs: model, fuel, category, type, paint, color and
 * brand. The codes use char where the column is a single character. KmAtual is a nullable long
 * here, while AutoShopOfiFichaSeguimentoModel uses int?.
 */
namespace MelveLin.DTO.Results.Oficina;

public class FichaSeguimentoVeiculoResult
{
    public string Placa { get; set; }
    public string Chassi { get; set; }
    public string Modelo { get; set; }
    public string DesModelo { get; set; }
    public char Combustivel { get; set; }
    public string DesCombustivel { get; set; }
    public int Categoria { get; set; }
    public string DesCategoria { get; set; }
    public char TipoVeiculo { get; set; }
    public string DesTipoVeiculo { get; set; }
    public char? TipoPintura { get; set; }
    public string DesTipoPintura { get; set; }
    public string Cor { get; set; }
    public string DesCor { get; set; }
    public int AnoModelo { get; set; }
    public int AnoFabricacao { get; set; }
    public long? KmAtual { get; set; }
    public string Marca { get; set; }
    public string NomeMarca { get; set; }
}
