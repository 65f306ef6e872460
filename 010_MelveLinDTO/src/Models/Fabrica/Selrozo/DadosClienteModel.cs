/*
 * A base record of three strings, Cliente, Consultor and Modelo, which DadosClienteInteresseModel
 * reuses.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosClienteModel
{
    public string Cliente { get; set; }
    public string Consultor { get; set; }
    public string Modelo { get; set; }
}
