namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Data to record a contact without reaching the person: MotivoSemContato and MotivoCrmGm as
    /// int codes, an optional next contact date and DescProvidencia text.
    /// </summary>
    public class GravarSemContatoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int FormaContato { get; set; }
        public DateTime? DtaProxContato { get; set; }
        public int Usuario { get; set; }
        public int MotivoSemContato { get; set; }
        public int MotivoCrmGm { get; set; }
        public string DescProvidencia { get; set; }
    }
}
