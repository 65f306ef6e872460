/*
 * Bundles new condition data with the key of the row it replaces.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatOperacaoCondicaoEstruturaUpdateModel
    {
        public FatOperacaoCondicaoModel NovosDadosRegistro { get; set; }

        public FatOperacaoCondicaoBaseModel IdentificadorRegistro { get; set; }
    }
}
