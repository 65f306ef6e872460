/*
 * Reads one nullable char Hyundai setting per empresa and revenda.
 */
namespace MelveLin.DTO.Interfaces.Fabrica.Hyundai
{
    public interface IHyuParametroModulo
    {
        char? ObterWorkshopAutomation(int empresa, int revenda);
    }
}
