/*
 * Bundles everything one OS screen needs into a single response: control flags, field values, log
 * entries, button lists and popup settings. It also carries parts and service lists, order,
 * atendimento and parameter data, an item, cancelled-service data, solicitations and accessories.
 * Each member starts null until the producer fills it.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaDataSet
    {
        public ControleCamposVisiveisDataSet CamposVisiveis { get; set; }
        public RetornoVariaveis RetornoCampos { get; set; }
        public ExibeLogResponse ExibeLog { get; set; }
        public AtualizaLogResponse AtualizaLog { get; set; }
        /// <summary>
        /// The type name ListaBotõesTelaManutencaoOrdemServico contains the letter õ, while the
        /// property name ListaBotoes does not.
        /// </summary>
        public ListaBotõesTelaManutencaoOrdemServico ListaBotoes { get; set; }
        public RetornoHabilitaPopup BotoesPopup { get; set; }
        public List<OfiPecaOS> DadosConsultaPecasOS { get; set; }
        public List<OfiAtendimentoAuxiliar> DadosConsultaServicoOS { get; set; }
        public OfiOrdemServicoModel DadosOfiOrdemServico { get; set; }
        public OfiAtendimentoAux DadosOfiAtendimento { get; set; }
        public RetornaOfiParametroAuxiliar DadosOfiParametro { get; set; }
        public OfiOrdemServicoItemResponse ItemOs { get; set; }
        public OfiServicoCanceladoAuxiliar DadosServicoCanceladoOS { get; set; }
        public List<DadosOfiSolicitacao> DadosOfiSolicitacao { get; set; }
        public List<RetornaDadosOfiAcessorioVeiculo> DadosOfiAcessorioVeiculo { get; set; }
    }
}
