namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class ZalvirioFichaGerenciamentoDiagnosticoModel
    {
        public string EMPRESA { get; set; }
        public string REVENDA { get; set; }
        public string CONTATO { get; set; }
        public string NRO_SOLICITACAO { get; set; }
        public string NRO_DIAGNOSTICO { get; set; }
        public string DES_DIAGNOSTICO { get; set; }
        public List<string> AcaoReparos { get; set; }
    }
}
