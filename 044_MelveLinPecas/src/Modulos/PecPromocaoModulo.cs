/*
 * Keeps promotion headers in PEC_PROMOCAO, keyed by empresa, revenda and promotion number, and
 * handles their item rows through PecItemPromocaoModulo. BuscarPromocao builds a query from
 * whichever optional filters are filled in. GravarPromocao reads the current row by key and sends
 * the model to insert or update. Both paths upper-case the description, cut the dates to the day
 * and write a change log through FuncoesGerais. Deletion removes the items before the header.
 * Duplication copies a header and its items from one revenda to several others, and GerarRelatorio
 * combines header, items, user name and trade name into report bytes.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecPromocaoModulo : BaseModulo
    {
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// Used only by BuscarPromocao, to turn a manufacturer code into a stock item.
        /// </summary>
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo = new();
        /// <summary>
        /// Reads, inserts and deletes the item rows that belong to a promotion; used by deletion,
        /// duplication and the report.
        /// </summary>
        private readonly PecItemPromocaoModulo pecItemPromocaoModulo = new();
        public PecPromocaoModulo()
        {
            funcoesGerais = new FuncoesGerais();
        }

        /// <summary>
        /// The filter object itself is the bind-parameter source, so its property names must match
        /// the :names in the SQL. Each optional pair of bounds adds a BETWEEN when both ends are
        /// set, an equality when only the initial one is set, and nothing when the initial one is
        /// null, so a final bound given alone is ignored.
        /// </summary>
        public List<PecPromocaoModel> BuscarPromocao(PecPromocaoFiltroModel filtro)
        {
            string sql = @"SELECT 
                                    EMPRESA AS Empresa,
                                    REVENDA AS Revenda,
                                    PROMOCAO AS Promocao,
                                    DES_PROMOCAO AS DesPromocao,
                                    COND_PAGAMENTO AS CondPagamento,
                                    DTA_INICIO AS DtaInicio,
                                    DTA_FIM AS DtaFim,
                                    DEPARTAMENTOS_VALIDADE AS DepartamentosValidade,
                                    ATUALIZA_DEMANDA AS AtualizaDemanda
                                 FROM PEC_PROMOCAO 
                                 WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda";

            // Example: NumeroInicial 10 with NumeroFinal null gives PROMOCAO = 10; with
            // NumeroFinal 20 it gives PROMOCAO BETWEEN 10 AND 20.
            if (filtro.NumeroInicial != null)
            {
                if (filtro.NumeroFinal != null)
                {
                    sql += " AND PROMOCAO BETWEEN :NumeroInicial AND :NumeroFinal";
                }
                else
                {
                    sql += " AND PROMOCAO = :NumeroInicial";
                }
            }

            if (filtro.DtInicioInicial != null)
            {
                if (filtro.DtInicioFinal != null)
                {
                    sql += " AND DTA_INICIO BETWEEN :DtInicioInicial AND :DtInicioFinal";
                }
                else
                {
                    sql += " AND DTA_INICIO = :DtInicioInicial";
                }
            }

            if (filtro.DtEncerramentoInicial != null)
            {
                if (filtro.DtEncerramentoFinal != null)
                {
                    sql += " AND DTA_FIM BETWEEN :DtEncerramentoInicial AND :DtEncerramentoFinal";
                }
                else
                {
                    sql += " AND DTA_FIM = :DtEncerramentoInicial";
                }
            }

            if (filtro.CodigoFabricante != null)
            {
                // The lookup writes its result into filtro.ItemEstoque, replacing any item the
                // caller sent, so the item filter below uses the resolved item.
                var pecItemEstoque = pecItemEstoqueModulo.GetPecItemEstoque(filtro.Empresa, filtro.CodigoFabricante);
                filtro.ItemEstoque = pecItemEstoque != null ? pecItemEstoque.ItemEstoque.ToString() : null;
                if (pecItemEstoque == null)
                {
                    // An unknown manufacturer code makes the query match nothing, which ends in
                    // the 412 "no record" exception instead of the filter being silently dropped.
                    sql += " AND 1 = 0";
                }
            }

            if (!String.IsNullOrEmpty(filtro.ItemEstoque))
            {
                // The item can come from the caller or from the manufacturer lookup above; only
                // promotions that contain it in PEC_ITEM_PROMOCAO are kept.
                sql += " AND PROMOCAO IN (SELECT PROMOCAO FROM PEC_ITEM_PROMOCAO\n" +
                                                "WHERE EMPRESA = :Empresa\n" +
                                                "AND REVENDA = :Revenda\n" +
                                                "AND ITEM_ESTOQUE = :ItemEstoque)";
            }

            if (!String.IsNullOrWhiteSpace(filtro.CodigosLotesEconomicos))
            {
                // Keeps promotions that have at least one item whose LOTE_ECONOMICO is in the
                // given list. The list text goes through CNPUtils.SQLHigenizaInParametroInt, whose
                // output becomes the body of the innermost IN.
                sql += " AND PROMOCAO IN (SELECT PROMOCAO FROM PEC_ITEM_PROMOCAO\n" +
                                                 "WHERE EMPRESA = :Empresa \n" +
                                                 "AND REVENDA = :Revenda\n" +
                                                 "AND ITEM_ESTOQUE IN (\n" +
                                                    "SELECT ITEM_ESTOQUE FROM PEC_ITEM_ESTOQUE\n" +
                                                    "WHERE LOTE_ECONOMICO IN (\n" +
                                                        $"{CNPUtils.SQLHigenizaInParametroInt(filtro.CodigosLotesEconomicos, "CodigosLotesEconomicos")})))";
            }

            // Runs outside any transaction with command logging on. An empty result is raised as a
            // 412 BeltaroException, so callers never receive an empty list.
            List<PecPromocaoModel> lista = DbContext.ObterLista<PecPromocaoModel>(sql, filtro, transaction: null, logarCommand: true);
            if (!lista.Any())
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", statusCode: 412);
            }
            return lista;
        }

        /// <summary>
        /// Works as an upsert on (Empresa, Revenda, Promocao). The row read here also serves as the
        /// before-image that AlterarPromocao writes to the change log.
        /// </summary>
        public void GravarPromocao(PecPromocaoModel pecPromocaoModel)
        {
            var pecPromocaoAntigo = RetornarPromocao(pecPromocaoModel.Empresa, pecPromocaoModel.Revenda, pecPromocaoModel.Promocao);
            if (pecPromocaoAntigo == null)
            {
                IncluirPromocao(pecPromocaoModel);
            }
            else
            {
                AlterarPromocao(pecPromocaoModel, pecPromocaoAntigo);
            }
        }

        /// <summary>
        /// Changes the caller's model in place: the description becomes upper case, CondPagamento
        /// is always forced to "T" whatever was sent, and both dates lose their time part.
        /// </summary>
        public void IncluirPromocao(PecPromocaoModel pecPromocaoModel)
        {
            pecPromocaoModel.DesPromocao = pecPromocaoModel.DesPromocao.ToUpper();
            pecPromocaoModel.CondPagamento = "T";
            pecPromocaoModel.DtaInicio = pecPromocaoModel.DtaInicio.Date;
            pecPromocaoModel.DtaFim = pecPromocaoModel.DtaFim.Date;
            string sql = @"INSERT INTO PEC_PROMOCAO (EMPRESA,
                                    REVENDA,
                                    PROMOCAO,
                                    DES_PROMOCAO,
                                    COND_PAGAMENTO,
                                    DTA_INICIO,
                                    DTA_FIM,
                                    DEPARTAMENTOS_VALIDADE,
                                    ATUALIZA_DEMANDA)
                                    VALUES (:Empresa,
                                    :Revenda,
                                    :Promocao,
                                    :DesPromocao,
                                    :CondPagamento,
                                    :DtaInicio,
                                    :DtaFim,
                                    :DepartamentosValidade,
                                    :AtualizaDemanda)";

            // The insert and its log entry share one transaction. Any failure rolls both back and
            // is rethrown as a 412 BeltaroException with a fixed message, and the original
            // exception is not attached.
            IDbTransaction idTransaction = DbContext.IniciaTransacao();
            try
            {
                DbContext.Execute(sql, pecPromocaoModel, idTransaction);
                // The operation is "I" and the key text joins the three key fields with dashes,
                // e.g. "1-3-45". The same model goes in as both images because no earlier row
                // exists.
                funcoesGerais.GravaLogAlteracao(pecPromocaoModel.Empresa, pecPromocaoModel.Revenda, "I", "PEC_PROMOCAO", $@"{pecPromocaoModel.Empresa}-{pecPromocaoModel.Revenda}-{pecPromocaoModel.Promocao}", pecPromocaoModel, pecPromocaoModel, idTransaction);
                DbContext.FazCommit(idTransaction);
            }
            catch
            {
                DbContext.FazRollback(idTransaction);
                throw new BeltaroException("Não foi possível duplicar a promoção.", statusCode: 412);
            }

        }
        /// <summary>
        /// Unlike the insert, this keeps the caller's CondPagamento. The key fields appear only in
        /// the WHERE clause, so this update cannot move a promotion to another key.
        /// </summary>
        public void AlterarPromocao(PecPromocaoModel pecPromocaoModel, PecPromocaoModel pecPromocaoAnterior)
        {
            pecPromocaoModel.DesPromocao = pecPromocaoModel.DesPromocao.ToUpper();
            pecPromocaoModel.DtaInicio = pecPromocaoModel.DtaInicio.Date;
            pecPromocaoModel.DtaFim = pecPromocaoModel.DtaFim.Date;
            string sql = @"UPDATE PEC_PROMOCAO SET 
                                    DES_PROMOCAO = :DesPromocao,
                                    COND_PAGAMENTO = :CondPagamento,
                                    DTA_INICIO = :DtaInicio,
                                    DTA_FIM = :DtaFim,
                                    DEPARTAMENTOS_VALIDADE = :DepartamentosValidade,
                                    ATUALIZA_DEMANDA = :AtualizaDemanda
                                    WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND PROMOCAO = :Promocao";
            // Runs without an explicit transaction, so the update and the log entry are separate
            // calls.
            DbContext.Execute(sql, pecPromocaoModel);
            funcoesGerais.GravaLogAlteracao(pecPromocaoModel.Empresa, pecPromocaoModel.Revenda, "A", "PEC_PROMOCAO", $@"{pecPromocaoModel.Empresa}-{pecPromocaoModel.Revenda}-{pecPromocaoModel.Promocao}", pecPromocaoAnterior, pecPromocaoModel);
        }

        /// <summary>
        /// Throws a 412 exception when the header is missing. Items are deleted one by one before
        /// the header, and the log records the removed row as both before and after image.
        /// </summary>
        public void ExcluirPromocao(int empresa, int revenda, int promocao)
        {
            var pecPromocao = RetornarPromocao(empresa, revenda, promocao);
            if (pecPromocao == null)
            {
                throw new BeltaroException("Naõ foi possível localizar a Promoção com os dados informados.", "", null, 412);
            }
            // The item list is requested with the header just read; when it is null, no items are
            // deleted and the header is still removed.
            var itensPromocao = pecItemPromocaoModulo.ListarItensPromocao(pecPromocao);
            if(itensPromocao != null)
            {
                foreach(PecPromocaoItemModel pecPromocaoItem in itensPromocao)
                {
                    pecItemPromocaoModulo.ExcluirItemPromocao(pecPromocaoItem);
                }
            }
            string sql = @"DELETE FROM PEC_PROMOCAO 
                                        WHERE EMPRESA = :empresa
                                        AND REVENDA = :revenda
                                        AND PROMOCAO = :promocao";
            DbContext.Execute(sql, new { empresa, revenda, promocao });
            funcoesGerais.GravaLogAlteracao(empresa, revenda, "A", "PEC_PROMOCAO", $@"{empresa}-{revenda}-{promocao}", pecPromocao, pecPromocao);
        }

        /// <summary>
        /// Bind names are lower-case so they match the anonymous object built from the parameters.
        /// Callers treat a null result as "not found".
        /// </summary>
        public PecPromocaoModel RetornarPromocao(int empresa, int revenda, int promocao)
        {
            var sql = @"SELECT 
                                    EMPRESA AS Empresa,
                                    REVENDA AS Revenda,
                                    PROMOCAO AS Promocao,
                                    DES_PROMOCAO AS DesPromocao,
                                    COND_PAGAMENTO AS CondPagamento,
                                    DTA_INICIO AS DtaInicio,
                                    DTA_FIM AS DtaFim,
                                    DEPARTAMENTOS_VALIDADE AS DepartamentosValidade,
                                    ATUALIZA_DEMANDA AS AtualizaDemanda
                                 FROM PEC_PROMOCAO 
                                 WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND PROMOCAO = :promocao";
            return DbContext.Obter<PecPromocaoModel>(sql, new { empresa, revenda, promocao });
        }

        /// <summary>
        /// One header object is reused for every destination: its Revenda is overwritten and it is
        /// passed to IncluirPromocao, which normalizes it again. Every copy keeps the source
        /// promotion number. Each header insert commits on its own, so a failure on a later revenda
        /// does not undo revendas already copied.
        /// </summary>
        public void DuplicarPromocao(PecPromocaoDuplicaModel pecPromocaoDuplica)
        {
            PecPromocaoModel pecPromocao = RetornarPromocao(pecPromocaoDuplica.Empresa, pecPromocaoDuplica.RevendaOrigem, pecPromocaoDuplica.Promocao);
            if (pecPromocao == null)
            {
                throw new BeltaroException("Nenuhma Promoção foi encontrada com os dados informados", "", null, 412);
            }
            // The destination revendas arrive as a single comma-separated text, e.g. "2,5", and
            // CNPUtils.RetornaListaInteiros is asked to split it on ",".
            List<int> RevendasDestino = CNPUtils.RetornaListaInteiros(pecPromocaoDuplica.RevendasDestino, ",");
            foreach (int revenda in RevendasDestino)
            {
                pecPromocao.Revenda = revenda;
                IncluirPromocao(pecPromocao);
                // Items are read from the origin revenda on every pass, so each copy gets the
                // source items and not those of an earlier copy.
                IList<PecPromocaoItemReturnModel> pecPromocaoItensLista = pecItemPromocaoModulo.ListarItensPromocao(pecPromocaoDuplica.Empresa, pecPromocaoDuplica.RevendaOrigem, pecPromocaoDuplica.Promocao);
                if (pecPromocaoItensLista != null)
                {
                    foreach (var pecPromocaoItem in pecPromocaoItensLista)
                    {
                        // Only the revenda changes from the source item; percentage and
                        // promotional price are copied, and QtdVendida starts again at zero.
                        PecPromocaoItemModel pecPromocaoItemModel = new()
                        {
                            Empresa = pecPromocaoItem.Empresa,
                            Revenda = pecPromocao.Revenda,
                            Promocao = pecPromocao.Promocao,
                            ItemEstoque = pecPromocaoItem.ItemEstoque,
                            PctPromocao = pecPromocaoItem.PctPromocao,
                            PrecoPromocao = pecPromocaoItem.PrecoPromocao,
                            QtdVendida = 0
                        };
                        pecItemPromocaoModulo.IncluirItemPromocao(pecPromocaoItemModel);
                    }
                }
            }
        }

        /// <summary>
        /// A fixed list of price bases for promotion percentages, codes 0 to 5. It is rebuilt on
        /// each call, so a caller may change the returned list without affecting later calls.
        /// </summary>
        public List<PecPromocaoBasePercentualModel> ListarBasePercentualPromocao()
        {
            var lista = new List<PecPromocaoBasePercentualModel>()
            {
                new PecPromocaoBasePercentualModel() { Codigo = 0, Descricao = "Preço Promoção Atual" },
                new PecPromocaoBasePercentualModel() { Codigo = 1, Descricao = "Valor Custo Reposição" },
                new PecPromocaoBasePercentualModel() {Codigo =  2, Descricao = "Valor Custo Médio" },
                new PecPromocaoBasePercentualModel() {Codigo = 3, Descricao = "Preço Última Compra" },
                new PecPromocaoBasePercentualModel() { Codigo = 4, Descricao = "Preço Últ. Compra + IPI" },
                new PecPromocaoBasePercentualModel() {Codigo = 5, Descricao = "Lote Econômico + IPI" }
            };
            return lista;
        }

        /// <summary>
        /// Header and items are read with the same key, and the user name and the revenda's trade
        /// name are looked up for the report header. The bytes returned are whatever
        /// RelatorioPecPromocaoModulo.GeraRelatorio produces.
        /// </summary>
        public byte[] GerarRelatorio(int empresa, int revenda, int promocao, int usuario)
        {
            PecPromocaoModel pecPromocao = RetornarPromocao(empresa, revenda, promocao); 
            List<PecPromocaoItemReturnModel> pecPromocaoItens = pecItemPromocaoModulo.ListarItensPromocao(empresa, revenda, promocao);
            RelatorioPromocaoDadosGeralModel dadosGerais = new RelatorioPromocaoDadosGeralModel
            () { Empresa = empresa, 
                Revenda = revenda, 
                Promocao = promocao, 
                DesPromocao =   pecPromocao.DesPromocao,
                NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario),
                NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(empresa, revenda)};
            var relatorioPromocao = new RelatorioPecPromocaoModulo(pecPromocaoItens, dadosGerais);
            return relatorioPromocao.GeraRelatorio();
        }
    }
}
