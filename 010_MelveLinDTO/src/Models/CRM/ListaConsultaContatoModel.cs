namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Wraps a single long Contato code for contact lists.
    /// </summary>
    public class ListaConsultaContatoModel
    {
        public long Contato { get; set; }
    }
}
