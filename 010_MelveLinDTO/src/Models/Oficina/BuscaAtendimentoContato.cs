namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// The vehicle of a scheduled visit (OFI_ATENDIMENTO) as OfiAtendimentoModulo reads it to decide
    /// whether to associate the request's vehicle with the contact.
    /// </summary>
    public class BuscaAtendimentoContato
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
    }
}
