/*
 * Pairs the new data of one vehicle movement record with its identifying base values.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoVeiculoEstruturaUpdateModel
    {
        public FatMovimentoVeiculoModel NovosDadosRegistro { get; set; }
        public FatMovimentoVeiculoBaseModel IdentificadorRegistro { get; set; }
    }
}
