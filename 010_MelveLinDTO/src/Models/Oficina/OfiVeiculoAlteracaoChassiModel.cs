/*
 * Carry unvalidated vehicle data for a chassis change: plate, fleet number, model, fabrication and
 * model years, client name and code, and a boolean chassis-type flag.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiVeiculoAlteracaoChassiModel
{
    public string Chassi { get; set; }
    public string Placa { get; set; }
    public string NumeroFrota { get; set; }
    public string ModeloVeiculo { get; set; }
    public int AnoFabricacao { get; set; }
    public int AnoModelo { get; set; }
    public string NomeCliente { get; set; }
    public string Cliente { get; set; }
    public bool TipoMarcaChassi { get; set; }
}
