/*
 * Aggregates the sections of a Bematech Orcamento report: header, client, vehicle, service and
 * part lines, payments, additional information, OS category values and two request lists. The
 * constructor creates every section except Pagamentos.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoModel
    {
        public BematechOrcamentoModel()
        {
            Header = new BematechOrcamentoHeaderModel();
            Cliente = new BematechOrcamentoClienteModel();
            Veiculo = new BematechOrcamentoVeiculoModel();
            Servicos = new List<BematechOrcamentoServicoModel>();
            Pecas = new List<BematechOrcamentoPecaModel>();
            InfAdicional = new BematechOrcamentoInfAdicionalModel();
            DadosCategoriaOS = new BematechValorDescModel();
            SolicitacoesPecasServicos = new List<BematechOrcamentoSolicitacaoPecasServicosModel>();
            Solicitacoes = new List<BematechOrcamentoSolicitacaoModel>();
        }

        public BematechOrcamentoHeaderModel Header { get; set; }
        public BematechOrcamentoClienteModel Cliente { get; set; }
        public BematechOrcamentoVeiculoModel Veiculo { get; set; }
        public List<BematechOrcamentoServicoModel> Servicos { get; set; }
        public List<BematechOrcamentoPecaModel> Pecas { get; set; }
        /// <summary>
        /// Pagamentos is the only collection the constructor leaves null. Code that adds to it or
        /// iterates over it must assign a list first or check for null.
        /// </summary>
        public List<BematechOrcamentoPagamentoModel> Pagamentos { get; set; }
        public BematechOrcamentoInfAdicionalModel InfAdicional { get; set; }
        public BematechValorDescModel DadosCategoriaOS { get; set; }
        public List<BematechOrcamentoSolicitacaoPecasServicosModel> SolicitacoesPecasServicos { get; set; }
        public List<BematechOrcamentoSolicitacaoModel> Solicitacoes { get; set; }

    }
}
