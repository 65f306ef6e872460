/*
 * One accessory line: a code string, a description and a value stored as a double.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosPedidoAcessorioModel
{
    public string OpcionalPub { get; set; }
    public string DescOpcional { get; set; }
    public double ValOpcional { get; set; }
}
