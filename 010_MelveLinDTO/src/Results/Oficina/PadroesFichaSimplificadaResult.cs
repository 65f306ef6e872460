/*
 * Holds defaults for a simplified record. The codes are strings here, not chars, and Categoria is
 * nullable.
 */
namespace MelveLin.DTO.Results.Oficina;

public class PadroesFichaSimplificadaResult
{
    public string Chassi { get; set; }
    public string Modelo { get; set; }
    public string Combustivel { get; set; }
    public int AnoModelo { get; set; }
    public int AnoFabricacao { get; set; }
    public string TipoVeiculo { get; set; }
    public string TipoPintura { get; set; }
    public int? Categoria { get; set; }
    public string Cor { get; set; }
    public string Marca { get; set; }
}
