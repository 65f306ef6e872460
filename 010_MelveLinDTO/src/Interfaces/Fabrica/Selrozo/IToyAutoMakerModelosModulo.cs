/*
 * Despite the RetornaDadosAutomakerMarcas name, this method takes codigoModelo and returns a
 * models record.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Results.Veiculo;

namespace MelveLin.DTO.Interfaces.Fabrica.Selrozo
{
    public interface IToyAutoMakerModelosModulo
    {
        ToyAutomakerModelosModel RetornaDadosAutomakerMarcas(int empresa, int revenda, int codigoModelo);
    }
}
