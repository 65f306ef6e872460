/*
 * Imports price-list rows into stock items and price tables, and returns the rows that could not
 * be applied so the caller can report them. AtualizaRegistros is the entry point. It reads a
 * comma-separated list of company.revenda pairs and, for each pair, either writes the new sale
 * price straight onto PEC_ITEM_ESTOQUE (AtualizaSemFiltroRegistros) or resolves the pair's public
 * price table and writes each item into it (AtualizaFiltroRegistros, ObtemPrecoPublicoAtual,
 * AtualizaRegistroPrecoItem). AtualizaRegistrosMaquinas applies machine price rows on its own
 * path. Each writing method takes an optional transaction and opens, commits and rolls back its
 * own only when none is passed, so inner calls given the outer transaction leave the commit to
 * their caller.
 */
using System;
using System.Linq;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.ImportacaoArquivo;

namespace MelveLin.Modulos.ImportacaoArquivos
{
    /// <summary>
    /// The helper modules are built on the same DbContext given to the constructor, so their reads
    /// and writes share the connection and transaction this class manages.
    /// </summary>
    public class ImportacaoListaPrecosModulo : BaseModulo
    {
        private readonly PecParametroModulo pecParametroModulo;
        private readonly PecTabelaPrecoModulo pecTabelaPrecosModulo;
        private readonly FuncoesGerais funcoesGerais;
        private readonly PecPrecoHistoricoModulo pecPrecoHistoricoModulo;
        /// <summary>
        /// Created without the context; in this class it is used only to build SELECT and UPDATE
        /// text for PEC_ITEM_ESTOQUE from a model type and a WHERE clause.
        /// </summary>
        private readonly ImportacaoArquivoModulo importacaoArquivoModulo = new ImportacaoArquivoModulo();
        private readonly PecTabelaPrecoItemModulo pecTabelaPrecoItemModulo;

        /// <summary>
        /// Delegates to the context constructor with null, leaving what a null context means to
        /// BaseModulo.
        /// </summary>
        public ImportacaoListaPrecosModulo() : this(null)
        {
        }

        public ImportacaoListaPrecosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.funcoesGerais = new FuncoesGerais(this.DbContext);
            this.pecPrecoHistoricoModulo = new PecPrecoHistoricoModulo(this.DbContext);
            this.pecTabelaPrecoItemModulo = new PecTabelaPrecoItemModulo(this.DbContext);
            this.pecTabelaPrecosModulo = new PecTabelaPrecoModulo(this.DbContext);
            this.pecParametroModulo = new PecParametroModulo(this.DbContext);
        }

        /// <summary>
        /// Writes one row's sale price into the price table numbered precoPublicoAtual for the
        /// row's company. It creates the PEC_TABELA_PRECO_ITEM row when it is missing and updates
        /// it otherwise, then records a price history entry. Returns the count from the create or
        /// update call, or zero when the public item code is not found; AtualizaFiltroRegistros
        /// treats zero as a rejected row.
        /// </summary>
        public int AtualizaRegistroPrecoItem(ListaDePreco precoAtual, int precoPublicoAtual, IDbTransaction transaction = null)
        {
            // abriuTransacao marks that this call owns the transaction, so only then does it
            // commit or roll back; with a caller's transaction both are left to the caller,
            // including on the not-found return.
            var abriuTransacao = false;
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                abriuTransacao = true;
            }
            try
            {
                // Obtem registro de itens na PEC_ITEM_ESTOQUE
                const string where = "WHERE ITEM_ESTOQUE_PUB = :ItemEstoquePub AND EMPRESA = :Empresa";
                var sqlSelectPecItemEstoque = importacaoArquivoModulo.MontaSqlSelect<ListaDePrecoModel>("PEC_ITEM_ESTOQUE", where);
                // Uppercases the code on the caller's object too, so the stock lookup matches
                // upper-case codes and the caller keeps the normalised value.
                precoAtual.ItemEstoquePub = precoAtual.ItemEstoquePub.ToUpper();
                // If the item is not in PEC_ITEM_ESTOQUE, pecItemEstoque is null and the method
                // returns zero, so the caller reports the row as invalid.
                var pecItemEstoque = DbContext.Obter<ListaDePrecoModel>(sqlSelectPecItemEstoque, precoAtual, transaction);
                if (pecItemEstoque == null)
                {
                    if (abriuTransacao)
                    {
                        this.DbContext.RollbackTransaction();
                    }
                    return 0;
                }

                // Atualiza preço do item na pec_tabela_preco_item
                var pecTabelaPrecoItemEnvo = new PecTabelaPrecoItemBaseModel
                {
                    Empresa = precoAtual.Empresa,
                    Tabela = precoPublicoAtual,
                    ItemEstoque = pecItemEstoque.ItemEstoque
                };

                // Price table rows are keyed by company, table number and internal stock item, and
                // the stock item comes from the stock lookup, not from the public code.
                var pecTabelaPrecoItem = pecTabelaPrecoItemModulo.ObterRegistroPecTabelaPrecoItem(pecTabelaPrecoItemEnvo, transaction);
                var result = 0;
                if (pecTabelaPrecoItem == null)
                {
                    pecTabelaPrecoItem = new PecTabelaPrecoItemModel
                    {
                        Empresa = precoAtual.Empresa,
                        Tabela = precoPublicoAtual,
                        ItemEstoque = pecItemEstoque.ItemEstoque,
                        Preco = Convert.ToDecimal(precoAtual.PrecoVenda),
                        DtaPrecoAtual = DateTime.Now,
                    };
                    result = pecTabelaPrecoItemModulo.CriaRegistroPecTabelaPrecoItem(pecTabelaPrecoItem, transaction);
                }
                else
                {
                    // Only the price and the price date change on an existing row; the WHERE model
                    // repeats its key so the update targets just that row.
                    pecTabelaPrecoItem.Preco = Convert.ToDecimal(precoAtual.PrecoVenda);
                    pecTabelaPrecoItem.DtaPrecoAtual = DateTime.Now;
                    var pecTabelaPrecoItemWhere = new PecTabelaPrecoItemBaseModel
                    {
                        Empresa = pecTabelaPrecoItem.Empresa,
                        Tabela = pecTabelaPrecoItem.Tabela,
                        ItemEstoque = pecTabelaPrecoItem.ItemEstoque
                    };
                    result = pecTabelaPrecoItemModulo.AlteraRegistroPecTabelaPrecoItem(pecTabelaPrecoItem, pecTabelaPrecoItemWhere, transaction);
                }

                //grava o preco historico
                pecPrecoHistoricoModulo.GravaPrecoHistorico(pecTabelaPrecoItem.Empresa, pecTabelaPrecoItem.ItemEstoque, pecTabelaPrecoItem.Preco, pecTabelaPrecoItem.DtaPrecoAtual ?? DateTime.Now, transaction);

                if (abriuTransacao)
                {
                    this.DbContext.CommitTransaction();
                }

                return result;
            }
            catch (Exception caught)
            {
                if (abriuTransacao)
                {
                    this.DbContext.RollbackTransaction();
                }
                // Any failure, including one from the helper modules, is rethrown as a
                // BeltaroException with status 412 and the original message as detail, after an
                // owned transaction is rolled back.
                throw new BeltaroException("Não foi possível atualizar os registros. Verifique!", caught.Message, null, 412, "");
            }
        }

        /// <summary>
        /// Returns the number of the current public price table for a company and revenda. When the
        /// parameters have none set, it creates a table described as, for company 10 and revenda 2,
        /// "PREÇO PUBLICO 10.2", saves its number back into the parameters and returns it, so later
        /// calls reuse that table.
        /// </summary>
        public int ObtemPrecoPublicoAtual(int empresa, int revenda, IDbTransaction transaction = null)
        {
            try
            {
                var parametrosPreco = pecParametroModulo.GetParametrosPrecoPublico(empresa, revenda, transaction);
                if (parametrosPreco == null)
                {
                    // This throw is inside the try, so it reaches the caller wrapped in the
                    // generic message below, with this text as the detail.
                    throw new BeltaroException($"Parâmetros não configurados para empresa {empresa}, revenda {revenda}");
                }

                if (!parametrosPreco.PrecoPublicoAtual.HasValue)
                {
                    var precoPublico = new PecTabelaPrecoModel
                    {
                        Empresa = empresa,
                        Descricao = $@"PREÇO PUBLICO {empresa}.{revenda}",
                    };

                    pecTabelaPrecosModulo.CriaRegistroPecTabelaPreco(precoPublico, transaction);

                    // Uses the Tabela value the model holds after the create call; both the stored
                    // parameter and the return value take it.
                    pecParametroModulo.AtualizaPrecoPublicoAtual(parametrosPreco.Empresa, parametrosPreco.Revenda, precoPublico.Tabela, transaction);
                    return precoPublico.Tabela;
                }
                return parametrosPreco.PrecoPublicoAtual.GetValueOrDefault();
            }
            catch (Exception caught)
            {
                throw new BeltaroException("Não foi possível atualizar os registros. Verifique! ", caught.Message, null, 412, "");
            }
        }

        /// <summary>
        /// Writes each row's sale price directly onto its PEC_ITEM_ESTOQUE row and returns the rows
        /// that were not found or not updated. An empresa above zero overrides every row's company;
        /// zero keeps the company each row already carries, as AtualizaRegistros does when no list
        /// is given.
        /// </summary>
        public List<ListaDePreco> AtualizaSemFiltroRegistros(List<ListaDePreco> registros, int empresa, IDbTransaction transaction = null)
        {
            var abriuTransacao = false;
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                abriuTransacao = true;
            }
            try
            {
                // Montando dados
                var registrosInvalidos = new List<ListaDePreco>();
                const string where = "WHERE ITEM_ESTOQUE_PUB = :ItemEstoquePub AND EMPRESA = :Empresa";
                // The SELECT and UPDATE text is built once, before the loop, since the WHERE
                // clause is the same for every row.
                var pecItemEstoqueSelect = importacaoArquivoModulo.MontaSqlSelect<ListaDePrecoModel>("PEC_ITEM_ESTOQUE", where);
                var pecItemEstoqueUpdate = importacaoArquivoModulo.MontaSqlUpdate<ListaDePrecoModel>("PEC_ITEM_ESTOQUE", where);

                // Percorrendo registros
                foreach (var precoAtual in registros)
                {
                    if (empresa > 0)
                    {
                        precoAtual.Empresa = empresa;
                    }
                    precoAtual.ItemEstoquePub = precoAtual.ItemEstoquePub.ToUpper();
                    var pecItemEstoqueAtual = DbContext.Obter<ListaDePrecoModel>(pecItemEstoqueSelect, precoAtual, transaction);
                    if (pecItemEstoqueAtual == null)
                    {
                        registrosInvalidos.Add(precoAtual);
                        continue;
                    }
                    // The update model copies the stored descriptive fields, takes the new price
                    // from the file, keeps the stored price as PrecoVendaAnterior and stamps the
                    // current time. For a stored price of 12.50 and a file price of 13.00,
                    // PrecoVenda becomes 13.00 and PrecoVendaAnterior 12.50.
                    var pecItemEstoqueUpdateAtual = new ListaDePrecoModel()
                    {
                        DescricaoProduto = pecItemEstoqueAtual.DescricaoProduto,
                        EAN = pecItemEstoqueAtual.EAN,
                        Empresa = pecItemEstoqueAtual.Empresa,
                        ItemEstoque = pecItemEstoqueAtual.ItemEstoque,
                        ItemEstoquePub = pecItemEstoqueAtual.ItemEstoquePub.ToUpper(),
                        NCM = pecItemEstoqueAtual.NCM,
                        UnidadeMedida = pecItemEstoqueAtual.UnidadeMedida,
                        PrecoVenda = precoAtual.PrecoVenda,
                        PrecoVendaAnterior = pecItemEstoqueAtual.PrecoVenda,
                        DataAtual = DateTime.Now
                    };
                    // Execute returns the affected row count; zero means nothing matched, and the
                    // row is rejected with no log or history entry.
                    if (DbContext.Execute(pecItemEstoqueUpdate, pecItemEstoqueUpdateAtual, transaction) == 0)
                    {
                        registrosInvalidos.Add(precoAtual);
                    }
                    else
                    {
                        // The change log receives the stored row and the update model as before
                        // and after, keyed as company-code, for example 10-ABC123.
                        this.funcoesGerais.GravaLogAlteracao(precoAtual.Empresa, 1, "A", "PEC_ITEM_ESTOQUE", $"{precoAtual.Empresa}-{precoAtual.ItemEstoquePub.ToUpper()}", pecItemEstoqueAtual, pecItemEstoqueUpdateAtual, transaction);

                        pecPrecoHistoricoModulo.GravaPrecoHistorico(pecItemEstoqueUpdateAtual.Empresa, pecItemEstoqueUpdateAtual.ItemEstoque, (decimal)pecItemEstoqueUpdateAtual.PrecoVenda, pecItemEstoqueUpdateAtual.DataAtual, transaction);
                    }
                }
                if (abriuTransacao)
                {
                    this.DbContext.CommitTransaction();
                }
                return registrosInvalidos;
            }
            catch
            {
                if (abriuTransacao)
                {
                    this.DbContext.RollbackTransaction();
                }
                // This catch discards the original exception, so callers see only the generic 412
                // message.
                throw new BeltaroException("Não foi possível atualizar os registros. Verifique!", null, 412);
            }
        }

        /// <summary>
        /// Applies rows to the public price table of one company.revenda pair given as text such as
        /// "10.2". It sets every row's company to 10 and resolves the table once, before the loop.
        /// A value without a dot or with non-numeric parts throws, which is caught and rethrown as
        /// the generic 412 error.
        /// </summary>
        public List<ListaDePreco> AtualizaFiltroRegistros(List<ListaDePreco> registros, string empresaRevenda, IDbTransaction transaction = null)
        {
            var abriuTransacao = false;
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                abriuTransacao = true;
            }
            try
            {
                // Montando dados
                var registrosInvalidos = new List<ListaDePreco>();
                var empresa = Convert.ToInt32(empresaRevenda.Split(".")[0]);
                var revenda = Convert.ToInt32(empresaRevenda.Split(".")[1]);

                //Percorrendo registros
                var precoPublicoAtual = this.ObtemPrecoPublicoAtual(empresa, revenda, transaction);
                foreach (var item in registros)
                {
                    item.Empresa = Convert.ToInt32(empresa);
                    var generatedRow = this.AtualizaRegistroPrecoItem(item, precoPublicoAtual, transaction);
                    if (generatedRow == 0)
                    {
                        registrosInvalidos.Add(item);
                    }
                }
                if (abriuTransacao)
                {
                    this.DbContext.CommitTransaction();
                }
                return registrosInvalidos;
            }
            catch
            {
                if (abriuTransacao)
                {
                    this.DbContext.RollbackTransaction();
                }
                throw new BeltaroException("Não foi possível atualizar os registros. Verifique!", null, 412);
            }
        }

        /// <summary>
        /// Entry point for a price-list import. With no list, rows are applied to PEC_ITEM_ESTOQUE
        /// under their own companies. Otherwise each comma-separated pair picks the path: revenda 1
        /// updates that company's stock items, and any other revenda updates that pair's public
        /// price table, so "10.1,10.2" runs both for company 10.
        /// </summary>
        public List<ListaDePreco> AtualizaRegistros(List<ListaDePreco> registros, string listaEmpresaRevenda)
        {
            try
            {
                List<ListaDePreco> registrosInvalidos = new List<ListaDePreco>();
                if (string.IsNullOrEmpty(listaEmpresaRevenda))
                {
                    registrosInvalidos = AtualizaSemFiltroRegistros(registros, 0);
                }
                else
                {
                    // The same registros list goes to every pass, and each pass changes its rows
                    // in place (company, uppercased code), so a later pass sees the values set by
                    // an earlier one.
                    var listaSeparadaPorVirgula = listaEmpresaRevenda.Split(",").ToList();
                    foreach (var item in listaSeparadaPorVirgula)
                    {
                        var empresa = item.Split(".")[0];
                        if (item.Split(".")[1] == "1")
                        {
                            // The rejects of every pair in the list are collected and returned.
                            // Each pass also runs in its own transaction, so earlier pairs stay
                            // committed if a later one fails.
                            registrosInvalidos.AddRange(AtualizaSemFiltroRegistros(registros, Convert.ToInt32(empresa)));
                        }
                        else
                        {
                            registrosInvalidos.AddRange(AtualizaFiltroRegistros(registros, item));
                        }
                    }
                }
                // A row rejected by several passes appears once per pass in the returned list.
                return registrosInvalidos;
            }
            catch
            {
                throw new BeltaroException("Não foi possível atualizar os registros. Verifique!", null, 412);
            }
        }

        /// <summary>
        /// Applies machine price rows to PEC_ITEM_ESTOQUE, where each row's Empresa is text holding
        /// one company or a comma-separated list. Rows that are not found or not updated are
        /// returned; the others get a price date stamp and a change log entry.
        /// </summary>
        public List<ListaDePrecoMaquinas> AtualizaRegistrosMaquinas(List<ListaDePrecoMaquinas> registros, IDbTransaction transaction = null)
        {
            var abriuTransacao = false;
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                abriuTransacao = true;
            }
            try
            {
                // Montando dados
                var registrosInvalidos = new List<ListaDePrecoMaquinas>();
                var where = "";

                //Percorrendo registros
                foreach (var item in registros)
                {
                    // The WHERE clause is rebuilt per row because the company list differs from
                    // row to row. For a list, each part is trimmed and parsed as an integer before
                    // being inlined, so "3, 5" becomes "EMPRESA in (3,5)" and a non-numeric part
                    // throws; a single company is bound through the :Empresa parameter.
                    if (item.Empresa.Contains(","))
                    {
                        var empresasSeguras = string.Join(",", item.Empresa.Split(",").Select(empresa => Convert.ToInt32(empresa.Trim())));
                        where = "WHERE ITEM_ESTOQUE_PUB = :ItemEstoquePub and EMPRESA in (" + empresasSeguras + ")";
                    }
                    else
                        where = "WHERE ITEM_ESTOQUE_PUB = :ItemEstoquePub and EMPRESA in (:Empresa)";

                    var pecItemEstoqueSelect = importacaoArquivoModulo.MontaSqlSelect<ListaDePrecoMaquinas>("PEC_ITEM_ESTOQUE", where);
                    var pecItemEstoqueUpdate = importacaoArquivoModulo.MontaSqlUpdate<ListaDePrecoMaquinas>("PEC_ITEM_ESTOQUE", where);

                    item.ItemEstoquePub = item.ItemEstoquePub.ToUpper();
                    // Lookup parameters are an anonymous object holding the uppercased code and
                    // the company text as given.
                    var pecItemEstoqueAtual = DbContext.Obter<ListaDePrecoMaquinas>(pecItemEstoqueSelect, new { ItemEstoquePub = item.ItemEstoquePub.ToUpper(), Empresa = item.Empresa }, transaction);
                    if (pecItemEstoqueAtual == null)
                    {
                        registrosInvalidos.Add(item);
                        continue;
                    }
                    var pecItemEstoqueUpdateAtual = new ListaDePrecoMaquinas()
                    {
                        Empresa = pecItemEstoqueAtual.Empresa,
                        ItemEstoquePub = pecItemEstoqueAtual.ItemEstoquePub.ToUpper(),
                        Descricao = pecItemEstoqueAtual.Descricao,
                        Embalagem = item.Embalagem,
                        PrecoReposicao = item.PrecoReposicao,
                        PrecoGarantia = item.PrecoGarantia,
                        PrecoPublico = item.PrecoPublico
                    };
                    // A zero count rejects the row and skips both the date stamp and the log
                    // entry.
                    if (DbContext.Execute(pecItemEstoqueUpdate, item, transaction) == 0)
                    {
                        registrosInvalidos.Add(item);
                        continue;
                    }
                    else
                    {
                        // The price date is stamped only after the main update has changed at
                        // least one row. It uses today's date with no time part. The statement
                        // reuses the row's WHERE clause, so every listed company is stamped.
                        string totalUpdate = "UPDATE PEC_ITEM_ESTOQUE SET DTA_PRECO_ATUAL = :DtaPrecoAtual " + where;
                        DbContext.Execute(totalUpdate, new { DtaPrecoAtual = DateTime.Now.Date, ItemEstoquePub = item.ItemEstoquePub.ToUpper(), Empresa = item.Empresa }, transaction);

                        // The log is attributed to the first listed company, 3 for "3,5", while
                        // its key keeps the whole list, as in 3,5-ABC.
                        this.funcoesGerais.GravaLogAlteracao(Convert.ToInt32(item.Empresa.Split(",")[0]), 1, "A", "PEC_ITEM_ESTOQUE", item.Empresa + "-" + item.ItemEstoquePub.ToUpper(), pecItemEstoqueAtual, pecItemEstoqueUpdateAtual, transaction);
                    }
                }
                if (abriuTransacao)
                {
                    this.DbContext.CommitTransaction();
                }
                return registrosInvalidos;
            }
            catch
            {
                if (abriuTransacao)
                {
                    this.DbContext.RollbackTransaction();
                }
                // As in the other bulk methods, the original exception is dropped after an owned
                // transaction is rolled back.
                throw new BeltaroException("Não foi possível atualizar os registros. Verifique!", null, 412);
            }
        }
    }
}
