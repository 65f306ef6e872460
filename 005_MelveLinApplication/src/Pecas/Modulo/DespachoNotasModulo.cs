/*
 * Lists the parts invoices a carrier can dispatch, and builds a dispatch report after the user
 * confirms. ObterListaDespachoNotas runs one query that joins each invoice header to its
 * additional-data row and its client row. The query is always limited to one company, branch and
 * carrier, and optional filters are added to it. GerarRelatorioDespacho needs two calls from the
 * client: while AtualizaDespacho is null it throws an exception that carries a yes/no dialog, and
 * the client answers by calling again with true or false. When the answer is true,
 * AtualizaDespacho sets the dispatch date of every selected invoice before the report bytes are
 * produced. All database work goes through the DbContext inherited from BaseModulo and uses the
 * caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Pecas.Modulos;
using MelveLin.Geral;

namespace MelveLin.Application.Pecas.Modulo
{
    /// <summary>
    /// API referente ao despacho de notas do faturamento de peças
    /// </summary>
    public class DespachoNotasModulo : BaseModulo
    {
        public DespachoNotasModulo() : this(null) { }

        public DespachoNotasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Rotina para filtrar as notas para despacho.
        /// </summary>
        /// <param name="model">Parâmetros de filtro das notas.</param>
        /// <param name="transaction">Transação com a qual a rotina será realizada em banco dados.</param>
        /// <returns>Lista com as notas da pesquisa do despacho.</returns>
        public List<RetornoDespachoNotasModel> ObterListaDespachoNotas(DespachoNotasModel model, IDbTransaction transaction = null)
        {
            // The carrier clause is always present, so every search is limited to one carrier as
            // well as to company and branch; each later clause begins with "and" so that it
            // follows the fixed where clause.
            string sqlWhere = " and FDA.TRANSPORTADOR = :transportador ";
            if (!string.IsNullOrEmpty(model.NroNota))
            {
                sqlWhere += " and FMC.NUMERO_NOTA_FISCAL = :nroNota ";
            }

            // The emission filter uses DTA_ENTRADA_SAIDA: with both dates it is an inclusive
            // BETWEEN, with only the initial date it is an exact match, and a final date without
            // an initial date adds no emission filter because it is only checked inside this
            // branch.
            if (model.DtaEmissaoInicial != null)
            {
                if (model.DtaEmissaoFinal != null)
                {
                    sqlWhere += " and FMC.DTA_ENTRADA_SAIDA BETWEEN :dtaEmissaoInicial and :dtaEmissaoFinal ";
                }
                else
                {
                    sqlWhere += " and FMC.DTA_ENTRADA_SAIDA = :dtaEmissaoInicial ";
                }
            }

            // Despacho works as three states: 1 keeps only dispatched invoices, 0 keeps only
            // invoices not yet dispatched, and any other value adds no dispatch filter.
            if (model.Despacho == 1)
            {
                if (model.DtaDespachoInicial != null)
                {
                    if (model.DtaDespachoFinal != null)
                    {
                        sqlWhere += " and FDA.DTA_DESPACHO BETWEEN :dtaDespachoInicial and :dtaDespachoFinal ";
                    }
                    else { sqlWhere += " and FDA.DTA_DESPACHO = :dtaDespachoInicial "; }
                }
                else
                {
                    // With no initial dispatch date, a final date keeps only dispatches strictly
                    // before it, and no dates at all keeps any invoice whose dispatch date is set.
                    if (model.DtaDespachoFinal != null)
                    {
                        sqlWhere += " and FDA.DTA_DESPACHO < :dtaDespachoFinal";
                    }
                    else { sqlWhere += " and FDA.DTA_DESPACHO is not null "; }
                }
            }
            else if (model.Despacho == 0)
            {
                sqlWhere += " and FDA.DTA_DESPACHO is null ";
            }

            if (model.Departamento != null)
            {
                sqlWhere += " and FMC.DEPARTAMENTO = :departamento ";
            }

            if (string.IsNullOrEmpty(sqlWhere))
            {
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", (System.Diagnostics.StackTrace)null, 412, "", (object)null);
            }

            // TotalNota is the invoice total minus both discounts, for example 1000 - 50 - 20 =
            // 930. The inner joins leave out any invoice that has no additional-data row or no
            // client row, and results are sorted by contact.
            string sql = @"   select FMC.CONTATO as Contato,
                                       FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
                                       FMC.SERIE_NOTA_FISCAL as SerieNotaFiscal,
                                       FMC.CLIENTE as Cliente,
                                       FAC.NOME as NomeDestinatario,
                                       FMC.DTA_ENTRADA_SAIDA as DtaEntradaSaida,
                                       (FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO - FMC.VALDESCONTO_MO) as TotalNota,
                                       FDA.QTD_VOLUMES as QtdVolumes,
                                       FDA.DTA_DESPACHO as DtaDespacho,
                                       FMC.EMPRESA as Empresa, 
                                       FMC.REVENDA as Revenda
                                  from FAT_MOVIMENTO_CAPA FMC
                                 inner join FAT_DADO_ADICIONAL FDA on (FMC.EMPRESA = FDA.EMPRESA and
                                                                      FMC.REVENDA = FDA.REVENDA and
                                                                      FMC.CONTATO = FDA.CONTATO)
                                 inner join FAT_CLIENTE FAC on (FMC.CLIENTE = FAC.CLIENTE)
                                 where FMC.EMPRESA = :empresa
                                   and FMC.REVENDA = :revenda
                                    " + sqlWhere + @"
                                  order by FMC.CONTATO";
            // The anonymous object carries every filter value, even when its clause was not
            // appended; the statement only refers to the names used in the clauses it contains.
            // The model's Transportadora is bound to :transportador.
            return DbContext.ObterLista<RetornoDespachoNotasModel>(sql, new
            {
                transportador = model.Transportadora,
                nroNota = model.NroNota,
                dtaEmissaoInicial = model.DtaEmissaoInicial,
                dtaEmissaoFinal = model.DtaEmissaoFinal,
                dtaDespachoInicial = model.DtaDespachoInicial,
                dtaDespachoFinal = model.DtaDespachoFinal,
                departamento = model.Departamento,
                empresa = model.Empresa,
                revenda = model.Revenda
            }, transaction);
        }

        /// <summary>
        /// Rotina para gerar o relatório do despacho.
        /// </summary>
        /// <param name="model">Dados do relatório do despacho.</param>
        /// <param name="transaction">Transação com a qual a rotina será realizada em banco dados.</param>
        /// <returns>Stream com o arquivo do relatório do despacho das notas faturamento de peças.</returns>
        public byte[] GerarRelatorioDespacho(GerarRelatorioDespachoNotasModel model, IDbTransaction transaction = null)
        {
            // A null or empty selection is rejected with status 412 before the confirmation step,
            // so no dialog is shown and nothing is written.
            if (model.ListaNotas == null || model.ListaNotas.Count <= 0)
            {
                throw new BeltaroException("Nenhum Registro Selecionado para Geração do Arquivo.", (System.Diagnostics.StackTrace)null, 412, "", (object)null);
            }

            // First call: with no answer yet, an exception with HTTP status 208 carries the yes/no
            // dialog back to the client, and nothing is updated or generated; the client is
            // expected to call again with true or false.
            if (model.AtualizaDespacho == null)
            {
                BeltaroDialogConfirmationModel dialogConfirmationModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma o despacho da(s) nota(s)?");

                throw new BeltaroException("Operação necessita de confirmação", httpStatusCode: 208, confirmationDialogResult: dialogConfirmationModel);
            }
            // With false, dispatch dates stay as they are, but the report below is still
            // generated.
            if (model.AtualizaDespacho == true)
            {
                // The update runs before the report and uses the caller's transaction; the report
                // generation call is not given that transaction.
                AtualizaDespacho(model.ListaNotas, transaction);
            }

            return GeraEmissaoDespacho(model);
        }

        /// <summary>
        /// Rotina para atualizar a data de despacho das notas
        /// </summary>
        /// <param name="model">Lista com as notas que serão despachadas.</param>
        /// <param name="transaction">Transação com a qual a rotina será realizada em banco dados.</param>
        public void AtualizaDespacho(List<RetornoDespachoNotasModel> model, IDbTransaction transaction = null)
        {
            // The time is read once, so every invoice in the batch gets a dispatch value based on
            // the same moment; FuncoesGerais.DataHora builds the stored value from it for each
            // invoice's company and branch.
            DateTime dataMovimento = DateTime.Now;

            foreach (RetornoDespachoNotasModel retornoModel in model)
            {
                // Each invoice is identified by EMPRESA, REVENDA and CONTATO, the same key the
                // listing query uses to join the additional data; an empty list runs no statement.
                string sql = " update FAT_DADO_ADICIONAL\n" +
                             "                                set DTA_DESPACHO = :dtaDespacho\n" +
                             "                              where EMPRESA = :empresa\n" +
                             "                                and REVENDA = :revenda\n" +
                             "                                and CONTATO = :contato ";

                // One update runs per invoice, and each one uses the transaction passed in by the
                // caller, if any.
                DbContext.Execute(sql, new
                {
                    dtaDespacho = new FuncoesGerais().DataHora(retornoModel.Empresa, retornoModel.Revenda, dataMovimento),
                    empresa = retornoModel.Empresa,
                    revenda = retornoModel.Revenda,
                    contato = retornoModel.Contato
                }, transaction);
            }
        }

        /// <summary>
        /// Chamada da rotina para gerar o despacho das notas
        /// </summary>
        /// <param name="model">Model com os dados para geração do relatório do despacho.</param>
        /// <returns>Stream com o arquivo do relatório do despacho.</returns>
        public byte[] GeraEmissaoDespacho(GerarRelatorioDespachoNotasModel model) => new RelatorioEmissaoDespachoModulo(model, null).GeraRelatorio();
    }
}
