namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class ZalvirioFichaGerenciamentoAcaoReparoModel
    {
        public string EMPRESA { get; set; }
        public string REVENDA { get; set; }
        public string CONTATO { get; set; }
        public string NRO_SOLICITACAO { get; set; }
        public string NRO_DIAGNOSTICO { get; set; }
        public string NRO_ACAO_REPARO { get; set; }
        public string DES_ACAO_REPARO { get; set; }
    }
}
