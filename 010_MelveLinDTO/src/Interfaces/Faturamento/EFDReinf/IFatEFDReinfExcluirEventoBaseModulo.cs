/*
 * Declares one operation that deletes a base EFD-Reinf event by its string id and returns a
 * response.
 */
using MelveLin.DTO.Responses.EFDReinf;

namespace MelveLin.DTO.Interfaces.Faturamento.EFDReinf
{
    public interface IFatEFDReinfExcluirEventoBaseModulo
    {
        FatEFDReinfRespostaResponse ExcluirEventoBase(string id); 
    }
}
