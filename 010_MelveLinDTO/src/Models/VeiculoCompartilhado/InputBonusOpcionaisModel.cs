/*
 * Input for bonus optionals: a company plus a nullable bonus code that may be omitted.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class InputBonusOpcionaisModel
    {
        public int Empresa { get; set; }
        public int? Bonus { get; set; }
    }
}
