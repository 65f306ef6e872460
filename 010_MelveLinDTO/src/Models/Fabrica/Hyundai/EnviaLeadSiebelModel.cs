/*
 * Models a three-level tree: a HyundaiFichaGerenciamentoDadosModel holds diagnosis models, each of
 * which holds repair-action models. Every level repeats EMPRESA, REVENDA, CONTATO and
 * NRO_SOLICITACAO, and the lower two add NRO_DIAGNOSTICO, so a child can be matched to its parent
 * by those keys.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class HyundaiFichaGerenciamentoAcaoReparoModel
    {
        public int EMPRESA { get; set; }
        public int REVENDA { get; set; }
        public int CONTATO { get; set; }
        public int NRO_SOLICITACAO { get; set; }
        public int NRO_DIAGNOSTICO { get; set; }
        public int NRO_ACAO_REPARO { get; set; }
        public string DES_ACAO_REPARO { get; set; }
    }
    public class HyundaiFichaGerenciamentoDiagnosticoModel
    {
        public int EMPRESA { get; set; }
        public int REVENDA { get; set; }
        public int CONTATO { get; set; }
        public int NRO_SOLICITACAO { get; set; }
        public int NRO_DIAGNOSTICO { get; set; }
        public string DES_DIAGNOSTICO { get; set; }
        public List<HyundaiFichaGerenciamentoAcaoReparoModel> AcaoReparos { get; set; }
        /// <summary>
        /// Starts AcaoReparos as an empty list, so items can be added without a null check.
        /// </summary>
        public HyundaiFichaGerenciamentoDiagnosticoModel()
        {
            this.AcaoReparos = new List<HyundaiFichaGerenciamentoAcaoReparoModel>();
        }
    }
    public class HyundaiFichaGerenciamentoDadosModel
    {
        public int EMPRESA { get; set; }
        public int REVENDA { get; set; }
        public int CONTATO { get; set; }
        public int NRO_SOLICITACAO { get; set; }
        public string DES_SOLICITACAO { get; set; }
        public string CONFIRMADO_CLIENTE { get; set; }
        public int VENDEDOR { get; set; }
        public string NOMEVENDEDOR { get; set; }
        /// <summary>
        /// Initialized inline rather than in a constructor, with the same result: a new instance
        /// has an empty list.
        /// </summary>
        public List<HyundaiFichaGerenciamentoDiagnosticoModel> Diagnosticos { get; set; } = new List<HyundaiFichaGerenciamentoDiagnosticoModel>();
    }
}
