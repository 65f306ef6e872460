namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Delivery date data for a Ficha and its ContatoPrincipal; PrevisaoEmplacamento and
    /// DataLiberacao are nullable, so either date can be sent empty.
    /// </summary>
    public class DataEntregaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long ContatoPrincipal { get; set; }
        public long Ficha { get; set; }
        public DateTime? PrevisaoEmplacamento { get; set; }
        public int FormaContato { get; set; }
        public int CodigoUsuario { get; set; }
        public DateTime? DataLiberacao { get; set; }
    }
}
