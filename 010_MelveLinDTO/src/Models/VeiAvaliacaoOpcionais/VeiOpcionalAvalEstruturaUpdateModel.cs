/*
 * Pairs the new VeiOpcionalAvalModel values with the VeiOpcionalAvalBaseModel key that identifies
 * the record to replace.
 */
namespace MelveLin.DTO.Models.VeiAvaliacaoOpcionais
{
    public class VeiOpcionalAvalEstruturaUpdateModel
    {
        public VeiOpcionalAvalModel NovosDadosRegistro { get; set; }
        public VeiOpcionalAvalBaseModel IdentificadorRegistro { get; set; }
    }
}
