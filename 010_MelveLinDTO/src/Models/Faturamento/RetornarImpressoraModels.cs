/*
 * Pairs an impressora number with its descricaoImpressora text.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RetornarImpressoraModels
    {
        public int impressora { get; set; }
        public string descricaoImpressora { get; set; }
    }
}
