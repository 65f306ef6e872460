namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Selection request holding only the Selecionados text for RamoAtividade.
    /// </summary>
    public class SelRegistroCacRamoAtividadeModel
    {
        public string Selecionados { get; set; }
    }
}
