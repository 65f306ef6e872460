namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// Weekly demand of the Selrozo stock classification, as the parts purchase orders use it:
    /// whether an item counts as incorporated in the current 24-week period.
    /// </summary>
    public interface IToyDemandaSemanaModulo
    {
        bool VerificaItemEstoqueIncorporado(int itemEstoque, bool apenasDemandaPar);
    }
}
