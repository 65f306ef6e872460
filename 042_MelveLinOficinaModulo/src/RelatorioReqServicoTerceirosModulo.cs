/*
 * Produces the PDF for one third-party service requisition. GeraRelatorio creates a fresh dataset.
 * PopulaDataSet loads the requisition through OfiRequisicaoServicoTerceirosModulo on the same
 * database context, formats the resale and supplier fields for printing and inserts the single
 * row. RelatoriosModulo then renders the result.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.Oficina.Modulo
{
    public class RelatorioReqServicoTerceirosModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "RelatorioReqServicoTerceiros";

        private RelReqServicoTerceirosDS relReqServicoTerceirosDS;

        /// <summary>
        /// The optional context goes to the base module, and PopulaDataSet reuses it for the data
        /// lookup.
        /// </summary>
        public RelatorioReqServicoTerceirosModulo(IMelveLinDbContext dbContext = null)
            : base(dbContext)
        {
        }

        public byte[] GeraRelatorio(int empresa, int revenda, int nroRequisicao)
        {
            relReqServicoTerceirosDS = new();
            PopulaDataSet(empresa, revenda, nroRequisicao);
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, relReqServicoTerceirosDS, false, RenderType.Pdf);
        }

        private void PopulaDataSet(int empresa, int revenda, int nroRequisicao)
        {
            OfiRequisicaoServicoTerceirosModulo relatorioModulo = new(DbContext);
            // A missing requisition stops the report with a BeltaroException carrying code 412
            // instead of rendering an empty document.
            var dados = relatorioModulo.ObterDadosImpressaoRequisicao(empresa, revenda, nroRequisicao)
                ?? throw new BeltaroException("Dados da requisição não encontrados", null, 412);

            dados.Cnpj = $"{CNPUtils.FormataCNPJ(dados.Cnpj)} - {dados.NomeFantasia}";
            dados.Endereco = $"{dados.RevTipovia} {dados.Endereco}, {dados.NroEndereco} - {dados.Bairro}";
            // The Fax part is appended only when a fax number exists; otherwise only the phone is
            // printed.
            dados.RevTelefoneFormatado = $"{CNPUtils.FormataTelefone(dados.RevDddTelefone, dados.RevTelefone)} {(dados.RevFax != null ? $" Fax: {CNPUtils.FormataTelefone(dados.RevDddFax, dados.RevFax)}" : "")}";

            // A null supplier CNPJ is passed to the formatter as empty text.
            dados.CnpjFornecedor = $"{CNPUtils.FormataCNPJ(dados.CnpjFornecedor ?? "")} - {dados.NomeFantasiaFornecedor}";
            dados.EnderecoFornecedor = $"{dados.TipoviaFornecedor} {dados.EnderecoFornecedor}, {dados.NroFornecedor} - {dados.BairroFornecedor}";
            dados.TelefoneFornecedorFormatado = $"{CNPUtils.FormataTelefone(dados.DddTelefoneFornecedor, dados.TelefoneFornecedor)} {(dados.FaxFornecedor != null ? $" Fax: {CNPUtils.FormataTelefone(dados.DddFaxFornecedor, dados.FaxFornecedor)}" : "")}";

            // The requested service is expected as "code - description"; without a hyphen the
            // whole text is the description, and further hyphens stay in the description.
            var servico = dados.ServicoSolicitado.Split('-', 2);
            // Example: '123 - Troca de óleo' gives CodPeca '123' and ServicoSolicitado 'Troca de
            // óleo', while 'Alinhamento' gives an empty CodPeca.
            dados.CodPeca = servico.Length > 1 ? servico[0].Trim() : string.Empty;
            dados.ServicoSolicitado = servico[^1].Trim();

            GerenciadorDataSet.Insere(relReqServicoTerceirosDS.DadosRequisicao, dados);
        }
    }
}
