/*
 * Forms the top of a three-level tree: a request holds diagnoses, and each diagnosis holds repair
 * actions; every level repeats EMPRESA, REVENDA, CONTATO and NRO_SOLICITACAO.
 */
namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class ZalvirioFichaGerenciamentoDadosModel
    {
        public int EMPRESA { get; set; }
        public int REVENDA { get; set; }
        public int CONTATO { get; set; }
        public int NRO_SOLICITACAO { get; set; }
        public string CONFIRMADO_CLIENTE { get; set; }
        /// <summary>
        /// Starts as an empty list, so diagnoses can be added to a new instance without a null
        /// check.
        /// </summary>
        public List<ZalvirioFichaGerenciamentoDiagnosticoModel> Diagnosticos { get; set; } = new List<ZalvirioFichaGerenciamentoDiagnosticoModel>();
        public string DES_SOLICITACAO { get; set; }
        public int VENDEDOR { get; set; }
        public string NOMEVENDEDOR { get; set; }
    }
}
