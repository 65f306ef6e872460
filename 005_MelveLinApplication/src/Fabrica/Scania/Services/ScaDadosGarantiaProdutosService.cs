/*
 * Manages guarantee product rows. Most methods forward to one ScaDadosGarantiaProdutosModulo with
 * the caller's optional transaction and return its result unchanged. Two batch methods open their
 * own transaction on the inherited DbContext and map each item of a
 * ListaItensGarantiaProdutosRequest to a ScaDadosGarantiaProdutosModel before inserting it.
 * SalvaItensScaDadosGarantiaProdutos replaces a guarantee's rows by deleting them first, while
 * IncluirListaGarantiaProdutos only appends. Lookups cover a single row, rows by guarantee,
 * service and part listings, and a row found by guarantee, type and item code.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaDadosGarantiaProdutosService : BaseModulo
    {
        private readonly ScaDadosGarantiaProdutosModulo modulo;

        public ScaDadosGarantiaProdutosService() : this((IMelveLinDbContext)null) { }
        public ScaDadosGarantiaProdutosService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            modulo = new ScaDadosGarantiaProdutosModulo(DbContext);
        }

        public List<ScaDadosGarantiaProdutosModel> ObterListaScaDadosGarantiaProdutos(IDbTransaction transaction = null)
        {
            return modulo.ObterListaScaDadosGarantiaProdutos(transaction);
        }

        public ScaDadosGarantiaProdutosResult ObterRegistroScaDadosGarantiaProdutos(ScaDadosGarantiaProdutosBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaDadosGarantiaProdutos(identificadorRegistro, transaction);
        }

        public List<ScaDadosGarantiaProdutosIDGarantiaResult> ObterRegistroScaDadosGarantiaProdutosIDGarantia(ScaDadosGarantiaProdutosIDGarantiaModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaDadosGarantiaProdutosIDGarantia(identificadorRegistro, transaction);
        }

        /// <summary>
        /// The service listing and the parts listing below share one result type and the same
        /// guarantee identifier input; they differ only in which module query runs.
        /// </summary>
        public List<ScaDadosGarantiaProdutosPecasServicoResult> ObterRegistroScaDadosGarantiaProdutosServicos(ScaDadosGarantiaProdutosIDGarantiaModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaDadosGarantiaProdutosServicos(identificadorRegistro, transaction);
        }

        public List<ScaDadosGarantiaProdutosPecasServicoResult> ObterRegistroScaDadosGarantiaProdutosPecas(ScaDadosGarantiaProdutosIDGarantiaModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaDadosGarantiaProdutosPecas(identificadorRegistro, transaction);
        }


        public string CriaRegistroScaDadosGarantiaProdutos(ScaDadosGarantiaProdutosModel registro, IDbTransaction transaction = null)
        {

            return modulo.CriaRegistroScaDadosGarantiaProdutos(registro, transaction);
        }

        public string AlteraRegistroScaDadosGarantiaProdutos(ScaDadosGarantiaProdutosBaseModel identificadorRegistro, ScaDadosGarantiaProdutosModel registro, IDbTransaction transaction = null)
        {
            return modulo.AlteraRegistroScaDadosGarantiaProdutos(identificadorRegistro, registro, transaction);
        }

        public string ExcluiRegistroScaDadosGarantiaProdutos(long IdGarantiaProduto, IDbTransaction transaction = null)
        {
            return modulo.ExcluiRegistroScaDadosGarantiaProdutos(IdGarantiaProduto, transaction);
        }

        public string ExcluiRegistroScaDadosGarantiaProdutosIdGarantia(long IdGarantia, IDbTransaction transaction = null)
        {
            return modulo.ExcluiRegistroScaDadosGarantiaProdutosIdGarantia(IdGarantia, transaction);
        }

        /// <summary>
        /// Forwards the row id and the split-off quantity to the module, which performs the update
        /// and returns its status string.
        /// </summary>
        public string AbaterQtdeDesmembradaScaDadosGarantiaProdutos(long idGarantiaProduto, double qtdeDesmebrada, IDbTransaction transaction = null)
        {
            return modulo.AbaterQtdeDesmembradaScaDadosGarantiaProdutos(idGarantiaProduto, qtdeDesmebrada, transaction);
        }

        /// <summary>
        /// Replaces the product list of a guarantee. Every existing row for registro.IdGarantia is
        /// deleted, then each request item is inserted, inside one transaction opened here. The
        /// returned string is the last insert's result, or the delete's result when the list is
        /// empty.
        /// </summary>
        public string SalvaItensScaDadosGarantiaProdutos(ListaItensGarantiaProdutosRequest registro)
        {
            var retorno = "";

            // The delete and every insert below receive this transaction, so a failure in any of
            // them reaches the catch, which rolls this transaction back before rethrowing.
            var transaction = DbContext.BeginTrasaction();

            try
            {
              retorno = modulo.ExcluiRegistroScaDadosGarantiaProdutosIdGarantia(registro.IdGarantia, transaction);
     
                // Each item's own IdGarantia is copied as is; it is not replaced by the request's
                // IdGarantia used for the delete above.
                foreach (var item in registro.ListaItensGarantiaProdutos)
                {

                    var produtos = new ScaDadosGarantiaProdutosModel()
                {
                    IdGarantia = item.IdGarantia,
                    Sequencia = item.Sequencia,
                    Empresa = item.Empresa,
                    Item = item.Item,
                    QtdOs = item.QtdOs,
                    QtdRr = item.QtdRr,
                    NroSolicitacao = item.NroSolicitacao,
                    VlrUnitario = item.VlrUnitario,
                    Tipo = item.Tipo
                };

                    // retorno is overwritten on each pass, so only the last insert's message
                    // survives; with three items, the first two results are discarded.
                    retorno = modulo.CriaRegistroScaDadosGarantiaProdutos(produtos, transaction);
                

                }

                DbContext.CommitTransaction(null);



                return retorno;

            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);
                // A bare throw rethrows the original exception after the rollback, keeping its
                // type and stack trace.
                throw;
            }

         



        }



        /// <summary>
        /// Appends each request item as a new row without deleting existing ones, inside a
        /// transaction opened here. It returns a fixed success message rather than any module
        /// result.
        /// </summary>
        public string IncluirListaGarantiaProdutos(ListaItensGarantiaProdutosRequest itens)
        {

            var transaction = DbContext.BeginTrasaction();

            try
            {
                foreach (var item in itens.ListaItensGarantiaProdutos)
                {

                    var itensGarantiaProdutosModel = new ScaDadosGarantiaProdutosModel()
                    {
                        IdGarantia = item.IdGarantia,
                        Sequencia = item.Sequencia,
                        Empresa = item.Empresa,
                        Item = item.Item,
                        QtdOs = item.QtdOs,
                        QtdRr = item.QtdRr,
                        NroSolicitacao = item.NroSolicitacao,
                        VlrUnitario = item.VlrUnitario,
                        Tipo = item.Tipo

                    };


                    // The insert's return value is ignored; only an exception stops the loop.
                    modulo.CriaRegistroScaDadosGarantiaProdutos(itensGarantiaProdutosModel, transaction);

                }
            


                return "Registros gravados com sucesso.";
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);
                // Any failure is wrapped in a BeltaroException with status 500. Its message
                // includes the table name and the full text of the original exception, so callers
                // never see the original exception type.
                throw new BeltaroException("Erro ao incluir registros na tabela 'SCA_DADOS_GARANTIA_PRODUTOS'." +
                                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 500);
            }
            finally
            {
                DbContext.CommitTransaction(transaction);
            }
        }

        /// <summary>
        /// Looks up one row by guarantee id, item type character and item code, forwarding all
        /// three to the module.
        /// </summary>
        public ScaDadosGarantiaProdutosModel ObterRegistroScaDadosGarantiaProdutosPorItem(long idGarantia, char tipo, string codItem, IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaDadosGarantiaProdutosPorItem(idGarantia, tipo, codItem, transaction);
        }
    }
}
