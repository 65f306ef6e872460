/*
 * Forms the middle level of the request tree: one diagnosis, keyed by the request fields plus
 * NRO_DIAGNOSTICO, with its repair actions.
 */
namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class ZalvirioFichaGerenciamentoDiagnosticoModel
    {
        public int EMPRESA { get; set; }
        public int REVENDA { get; set; }
        public int CONTATO { get; set; }
        public int NRO_SOLICITACAO { get; set; }
        public int NRO_DIAGNOSTICO { get; set; }
        public string DES_DIAGNOSTICO { get; set; }
        /// <summary>
        /// Initialized empty, so repair actions can be appended at once; it is null only if
        /// something sets it to null.
        /// </summary>
        public List<ZalvirioFichaGerenciamentoAcaoReparoModel> AcaoReparos { get; set; } = new List<ZalvirioFichaGerenciamentoAcaoReparoModel>();
    }
}
