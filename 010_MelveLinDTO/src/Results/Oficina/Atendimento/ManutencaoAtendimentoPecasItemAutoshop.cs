/*
 * Extends a part line with available stock, brand name and unit of measure.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoPecasItemAutoshop : ManutencaoAtendimentoPecasItem
    {
        public decimal? QuantidadeDisponivelEstoque { get; set; }
        public string NomeMarca { get; set; }
        public string UnidadeMedida { get; set; }
    }
}
