namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Code and name of a telephone exchange (CAC_LIGACAO_CENTRAL), for pickers.
    /// </summary>
    public class ListaCentralTelefonicaNome
    {
        public int CentralTelefonica { get; set; }
        public string Nome { get; set; }
    }
}
