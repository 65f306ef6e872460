/*
 * Pairs a Formula text with its description.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatComissaoMecanicoFormulaModel
    {
        public string Descricao { get; set; }
        public string Formula { get; set; }
    }
}
