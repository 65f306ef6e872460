/*
 * Reads automaker brand data for one brand code within an empresa and revenda.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.DTO.Interfaces.Fabrica.Selrozo
{
    public interface IToyAutoMakerMarcasModulo
    {
        ToyAutomakerMarcasModel RetornaDadosAutomakerMarcas(int empresa, int revenda, int codigoMarca);
    }
}
