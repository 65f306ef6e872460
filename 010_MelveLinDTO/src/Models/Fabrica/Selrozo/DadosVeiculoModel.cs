/*
 * A vehicle description held almost entirely as strings, including years, doors and mileage, so no
 * numeric checks happen here.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosVeiculoModel
{
    public string MarcaDesc { get; set; }
    public string ModeloDesc { get; set; }
    public string Chassi { get; set; }
    public string CorExterna { get; set; }
    public string CorInterna { get; set; }
    public string Placa { get; set; }
    public string AnoFabricacao { get; set; }
    public string AnoModelo { get; set; }
    public string Portas { get; set; }
    public string Combustivel { get; set; }
    public string Renavam { get; set; }
    public string Motor { get; set; }
    public string Quilometragem { get; set; }
    public string NovoUsado { get; set; }
    /// <summary>
    /// This is char? here, unlike the non-nullable char FirmOrder in DadosPedidoModel, so an unset
    /// value is null.
    /// </summary>
    public char? FirmOrder { get; set; }
    /// <summary>
    /// Proposta is a long, so it reads 0 when it has not been set.
    /// </summary>
    public long Proposta { get; set; }
    public string CodigoCombustivel { get; set; }
}
