namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Key of the tool movement to delete, with the user whose permission is checked and the
    /// answer to the confirmation question (empty on the first call).
    /// </summary>
    public class GetMovimentoFerramentaDelete : GetMovimentoFerramenta
    {
        public int Usuario { get; set; }
        public string ConfirmaExclusao { get; set; }
    }
}
