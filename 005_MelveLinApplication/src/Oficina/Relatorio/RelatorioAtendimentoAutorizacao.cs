/*
 * Builds a PDF for one workshop service contact by loading the dealership's address data, the
 * client, the vehicle record and the request items into a RelAtendimentoAutorizacaoDS, then
 * rendering the report named by NOME_RELATORIO. GerarRelatorio replaces the shared DataSet field
 * with a new instance on each call and then has PopulaDataSet fill it, so PopulaDataSet only works
 * after DataSet has been assigned. Any error raised while collecting or inserting data comes out
 * as a BeltaroException.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace MelveLin.Application.Oficina.Relatorio
{
    public class RelatorioAtendimentoAutorizacao : BaseModulo
    {
        private readonly GerRevendaModulo _gerRevendaModulo;
        private readonly FatClienteModulo _fatClienteModulo = new FatClienteModulo();
        private readonly OfiAtendimentoModulo _ofiAtendimentoModulo;
        private readonly OfiSolicitacaoModulo _ofiSolicitacaoModulo;
        private readonly string NOME_RELATORIO = "RelatorioAtendimentoAutorizacao";
        private RelAtendimentoAutorizacaoDS DataSet;

        /// <summary>
        /// Passes a null db context to BaseModulo; the module fields are created the same way
        /// either way.
        /// </summary>
        public RelatorioAtendimentoAutorizacao() : this(null)
        {

        }

        public RelatorioAtendimentoAutorizacao(IMelveLinDbContext dbContext) : base(dbContext)
        {
            _gerRevendaModulo = new GerRevendaModulo();
            _ofiAtendimentoModulo = new OfiAtendimentoModulo();
            _ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
        }

        public byte[] GerarRelatorio(RelAtendimentoAutorizacaoRequest model)
        {
            DataSet = new RelAtendimentoAutorizacaoDS();
            PopulaDataSet(model);

            // Makes the non-Unicode code page encodings available on .NET Core before the report
            // is rendered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Pdf);

        }

        public void PopulaDataSet(RelAtendimentoAutorizacaoRequest model)
        {
            RelAutorizacaoDadosIniciais dadosIniciais = new RelAutorizacaoDadosIniciais();
            var dadosCliente = new List<object>();
            var dadosVeiculo = new List<object>();
            var dadosSolicitacoes = new List<object>();

            try
            {
                // If no address is found, dadosIniciais keeps its default values and Contato is
                // also left unset, yet the row is still inserted below.
                var dadosEndereco = _gerRevendaModulo.ObterDadosEndereco(model.Empresa, model.Revenda);
                if (dadosEndereco != null)
                {
                    dadosIniciais.RazaoSocial = dadosEndereco.RazaoSocial;
                    // A null Endereco throws here, and the catch below turns that into a
                    // BeltaroException.
                    dadosIniciais.Endereco = dadosEndereco.Endereco.Trim();
                    dadosIniciais.Numero = dadosEndereco.NroEndereco;
                    dadosIniciais.Cidade = dadosEndereco.Cidade;
                    dadosIniciais.CNPJ = dadosEndereco.CNPJ;
                    dadosIniciais.InscricaoEstadual = dadosEndereco.InscricaoEstadual;
                    dadosIniciais.Contato = model.Contato;
                }

                // The client is looked up by model.Cliente alone, while the vehicle and items use
                // Empresa, Revenda and Contato.
                var clienteRelatorio = _fatClienteModulo.GetClienteRelatorio(model.Cliente);
                if (clienteRelatorio != null)
                {
                    // Each of these tables gets at most one row, or an empty array when the lookup
                    // returns null.
                    dadosCliente.Add(clienteRelatorio);
                }

                var veiculoRelatorio = _ofiAtendimentoModulo.ObterOfiAtendimentoRelatorio(model.Empresa, model.Revenda, model.Contato);
                if (veiculoRelatorio != null)
                {
                    dadosVeiculo.Add(veiculoRelatorio);
                }

                var itensRelatorio = _ofiSolicitacaoModulo.ObterOfiSolicitacoesRelatorio(model.Empresa, model.Revenda, model.Contato);
                foreach (var itens in itensRelatorio)
                {
                    dadosSolicitacoes.Add(itens);
                }

                // The initial-data table always receives exactly one object, unlike the list-based
                // tables.
                GerenciadorDataSet.Insere(DataSet.DadosIniciais, dadosIniciais);
                GerenciadorDataSet.Insere(DataSet.DadosCliente, dadosCliente.ToArray());
                GerenciadorDataSet.Insere(DataSet.DadosVeiculo, dadosVeiculo.ToArray());
                GerenciadorDataSet.Insere(DataSet.DadosSolicitacoes, dadosSolicitacoes.ToArray());
            }
            catch (Exception e)
            {
                // Only e.Message is carried into the new exception; the original exception object
                // is not passed on.
                throw new BeltaroException("Erro na geração do relatório.", e.Message, null);
            }

        }
    }
}
