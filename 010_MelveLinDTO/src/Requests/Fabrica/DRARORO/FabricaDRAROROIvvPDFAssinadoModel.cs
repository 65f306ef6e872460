/*
 * Adds the signed PDF bytes in Arquivo to the fields inherited from FatMovimentoCapaBaseModel.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Requests.Fabrica.DRARORO
{
    public class FabricaDRAROROIvvPDFAssinadoModel : FatMovimentoCapaBaseModel
    {
        public byte[] Arquivo { get; set; }
    }
}
