/*
 * Extends DadosClienteModel, so it carries Cliente, Consultor and Modelo plus Chassi and Familia.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosClienteInteresseModel : DadosClienteModel
{
    public string Chassi { get; set; }
    public string Familia { get; set; }
}
