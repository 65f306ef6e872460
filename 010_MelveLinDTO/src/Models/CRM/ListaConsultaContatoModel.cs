namespace MelveLin.DTO.Models.CRM
{
    public class ListaConsultaContatoModel
    {
        public string Contato { get; set; }
    }
}
