namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class ZalvirioFichaGerenciamentoDadosModel
    {
        public string EMPRESA { get; set; }
        public string REVENDA { get; set; }
        public string CONTATO { get; set; }
        public string NRO_SOLICITACAO { get; set; }
        public string CONFIRMADO_CLIENTE { get; set; }
        public List<string> Diagnosticos { get; set; }
        public string DES_SOLICITACAO { get; set; }
        public string VENDEDOR { get; set; }
        public string NOMEVENDEDOR { get; set; }
    }
}
