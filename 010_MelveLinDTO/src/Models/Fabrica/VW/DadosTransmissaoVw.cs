namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// One Autoservice transmission: the interface endpoint (nfe, ck3...ck7), appended to the
    /// configured base URL, the JSON body, and the company and dealer that send it.
    /// </summary>
    public class DadosTransmissaoVw
    {
        public string Endpoint { get; set; }
        public string ArquivoJson { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
