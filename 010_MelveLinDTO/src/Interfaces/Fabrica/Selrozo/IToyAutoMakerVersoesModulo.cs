/*
 * Looks up automaker version data by a FIPE code string within an empresa and revenda.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Results.Veiculo;

namespace MelveLin.DTO.Interfaces.Fabrica.Selrozo
{
    public interface IToyAutoMakerVersoesModulo
    {
        DadosAutomakerVersoes RetornaAutomakerVersoesFipe(int empresa, int revenda, string codigoFipe);
    }
}
