/*
 * Pairs new stock item values with the Empresa and ItemEstoque key identifying the row.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaItemEstoqueEstruturaUpdateModel
    {
        public ScaItemEstoqueModel NovosDadosRegistro { get; set; }
        public ScaItemEstoqueBaseModel IdentificadorRegistro { get; set; }
    }
}
