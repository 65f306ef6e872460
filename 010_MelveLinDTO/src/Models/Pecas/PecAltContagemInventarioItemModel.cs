namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// One inventory item on the count-change screen: the row of the list, the readable text of
    /// its situation and which count round the user may edit.
    /// </summary>
    public class PecAltContagemInventarioItemModel : PecAltContagemInventarioModel
    {
        public string DesSituacao { get; set; }
        public PecAltContagemInventarioPermissaoEdicao PermissaoEdicao { get; set; }
    }
}
