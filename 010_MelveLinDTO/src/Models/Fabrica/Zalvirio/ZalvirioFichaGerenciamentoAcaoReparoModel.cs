/*
 * Holds one repair action under a diagnosis, found by the request keys plus NRO_DIAGNOSTICO and
 * NRO_ACAO_REPARO, with its description.
 */
namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class ZalvirioFichaGerenciamentoAcaoReparoModel
    {
        public int EMPRESA { get; set; }
        public int REVENDA { get; set; }
        public int CONTATO { get; set; }
        public int NRO_SOLICITACAO { get; set; }
        public int NRO_DIAGNOSTICO { get; set; }
        public int NRO_ACAO_REPARO { get; set; }
        public string DES_ACAO_REPARO { get; set; }
    }
}
