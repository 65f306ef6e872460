/*
 * Builds a PDF report of an imported credit card statement. GeraRelatorio creates a fresh dataset,
 * then PopulaDataSet fills it with one header entry (company legal name, trade name and current
 * user's name) and one item per card entry in the request's grid. The filled dataset goes to the
 * shared report renderer under a fixed report name. The DataSet field is state shared by both
 * methods, so PopulaDataSet depends on GeraRelatorio assigning it first.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Application.Financeiro.Modulo
{
    public class RelatorioImportacaoExtratoCartaoCreditoModulo
    {
        private const string NOME_RELATORIO = "ImportacaoExtratoCartaoCredito";
        
        /// <summary>
        /// Recreated on every GeraRelatorio call, so entries from an earlier report never carry
        /// into the next one.
        /// </summary>
        private ImportaExtratoCartaoCreditoDS DataSet;

        public RelatorioImportacaoExtratoCartaoCreditoModulo()
        {
        }

        public byte[] GeraRelatorio(ObterRelatorioRequest request)
        {
            // Must come before PopulaDataSet, which writes into this field.
            this.DataSet = new ImportaExtratoCartaoCreditoDS();
            this.PopulaDataSet(request);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, this.DataSet, false, RenderType.Pdf);
        }

        private void PopulaDataSet(ObterRelatorioRequest request)
        {
            var dadosCabecalho = new List<object>();
            var dadosItensRelatorio = new List<object>();

            try
            {
                var razaoSocial = new GerRevendaModulo().RetornaRazaoSocial(request.Empresa, request.Revenda);
                var nomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(request.Empresa, request.Revenda);
                // Reads NOME from the first row of the first table; if that table is empty, the
                // exception is raised inside the try and rethrown as a BeltaroException.
                var usuario = new UsuariosModulo().ObterUsuarioNome().Tables[0].Rows[0]["NOME"].ToString();

                RelatorioDadosBasicos dadosBasicosModel = new RelatorioDadosBasicos()
                {
                    RazaoSocial = razaoSocial,
                    NomeFantasia = nomeFantasia,
                    Usuario = usuario
                };

                dadosCabecalho.Add(dadosBasicosModel);

                // With an empty list, only the header entry is inserted; a null list throws and is
                // wrapped.
                foreach (CartoesCreditoModel itemCartaoCredito in request.ObterGridModel.CartoesCreditoModel)
                {
                    RelatorioDados dadosItemRelatorio = new RelatorioDados()
                    {
                        Documento = itemCartaoCredito.Documento,
                        Data = itemCartaoCredito.Data,
                        Valor = itemCartaoCredito.ValCredito,
                        Estab = itemCartaoCredito.Estabelecimento,
                        Titulo = itemCartaoCredito.Titulo,
                        Dpl = itemCartaoCredito.Duplicata,
                        Cliente = itemCartaoCredito.Nome,
                        ValorTitulo = itemCartaoCredito.ValTitulo,
                        Ocorrencia = itemCartaoCredito.Resultado
                    };

                    dadosItensRelatorio.Add(dadosItemRelatorio);
                }

                GerenciadorDataSet.Insere(this.DataSet.DadosBasicos, dadosCabecalho.ToArray());
                GerenciadorDataSet.Insere(this.DataSet.ItemsRelatorio, dadosItensRelatorio.ToArray());
            }
            catch (Exception exception)
            {
                // Only exception.Message is passed on; the inner exception object and its stack
                // trace are dropped.
                throw new BeltaroException("Erro na geração do relatório Importação do extrato de cartão de crédito.", exception.Message, null, null, "", null);
            }
        }
    }
}
