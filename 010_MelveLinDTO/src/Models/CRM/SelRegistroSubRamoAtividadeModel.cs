namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Sub-branch selection request, filtered by RamoAtividade text, with Selecionados.
    /// </summary>
    public class SelRegistroSubRamoAtividadeModel
    {
        public string RamoAtividade { get; set; }
        public string Selecionados { get; set; }
    }
}
