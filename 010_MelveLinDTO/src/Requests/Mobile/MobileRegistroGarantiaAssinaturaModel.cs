/*
 * Empty type with no members; an instance carries no fields.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class MobileRegistroGarantiaAssinaturaModel
    {
    }
}
