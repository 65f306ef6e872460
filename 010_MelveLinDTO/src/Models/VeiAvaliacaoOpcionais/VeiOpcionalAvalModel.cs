/*
 * Extends VeiOpcionalAvalBaseModel with a single InativoConsultas value kept as a string.
 */
namespace MelveLin.DTO.Models.VeiAvaliacaoOpcionais
{
    public class VeiOpcionalAvalModel : VeiOpcionalAvalBaseModel
    {
        public string InativoConsultas { get; set; }
    }
}
