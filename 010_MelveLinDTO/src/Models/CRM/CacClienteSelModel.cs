namespace MelveLin.DTO.Models.CRM
{
    public class CacClienteSelModel : CacClienteSelBaseModel
    {
        public long PastaSelecao { get; set; }
        public int Cliente { get; set; }
        public long Selecao { get; set; }
        public int Contador { get; set; }
        public char Excluido { get; set; }
    }
}
