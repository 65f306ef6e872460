/*
 * Holds a single boolean, false by default, that tells a view whether one button is enabled.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class CancelamentoOficinaInputVisiveisModel
    {
        public bool BtnAlterarDataValidadeEnabled { get; set; }
    }
}
