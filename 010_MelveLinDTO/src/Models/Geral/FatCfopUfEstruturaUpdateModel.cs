/*
 * Pairs new row values with the original key, the two arguments that the FatCfopUfUpdateModel
 * constructor takes.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FatCfopUfEstruturaUpdateModel
    {
        public FatCfopUfModel NovosDadosRegistro { get; set; }
        public FatCfopUfBaseModel IdentificadorRegistro { get; set; }
    }
}
