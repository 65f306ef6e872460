/*
 * A used vehicle with its value as a double. Years, doors and mileage are ints here, while
 * DadosVeiculoModel holds the same kinds of data as strings.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosPagamentoUsadoModel
{
    public string Renavam { get; set; }
    public string Modelo { get; set; }
    public double ValPagamento { get; set; }
    public int AnoFabricacao { get; set; }
    public int AnoModelo { get; set; }
    public string Cor { get; set; }
    public string Combustivel { get; set; }
    public string Placa { get; set; }
    public int Portas { get; set; }
    public string Chassi { get; set; }
    public int Kilometragem { get; set; }
}
