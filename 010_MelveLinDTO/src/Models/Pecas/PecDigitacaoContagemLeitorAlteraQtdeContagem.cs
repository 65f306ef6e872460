namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Quantity to add to the current count round of one inventory item; the module negates it to
    /// take a reading back.
    /// </summary>
    public class PecDigitacaoContagemLeitorAlteraQtdeContagem : PecItemInventarioAtualizaQtdeModel
    {
    }
}
