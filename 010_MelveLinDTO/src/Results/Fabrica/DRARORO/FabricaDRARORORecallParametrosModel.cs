/*
 * Holds connection parameters for the recall service: user, password, key, DN number and URL.
 */
namespace MelveLin.DTO.Results.Fabrica.DRARORO;

public class FabricaDRARORORecallParametrosModel
{
    public string Usuario { get; set; }
    public string Senha { get; set; }
    public string Chave { get; set; }
    public string NumeroDN { get; set; }
    public string Url { get; set; }

}
