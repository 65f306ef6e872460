/*
 * Exposes record operations for warranty split entries by forwarding them to a module, and carries
 * out the split of a warranty RR. The split checks the requested quantities and then opens a
 * transaction on the shared DbContext. It creates a new warranty header copied from the origin RR.
 * For each item with a positive split quantity, it writes a split entry, removes or reduces the
 * origin product line, and adds a matching line to the new RR. All of these writes share one
 * transaction, which is committed only when at least one item was split and is rolled back on any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaDadosGarantiaDesmembraService : BaseModulo
    {
        private readonly ScaDadosGarantiaDesmembraModulo modulo;

        public ScaDadosGarantiaDesmembraService() : this(null) { }

        public ScaDadosGarantiaDesmembraService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // The module is built on the same DbContext as this service, so its writes in
            // SalvaDesmembramento can join the transaction begun on that context.
            modulo = new ScaDadosGarantiaDesmembraModulo(DbContext);
        }

        /// <summary>
        /// Each record method forwards to the module unchanged, including a null transaction.
        /// </summary>
        public List<ScaDadosGarantiaDesmembraModel> ObterListaScaDadosGarantiaDesmembra(IDbTransaction transaction = null)
        {
            return modulo.ObterListaScaDadosGarantiaDesmembra(transaction);
        }

        public ScaDadosGarantiaDesmembraModel ObterRegistroScaDadosGarantiaDesmembra(ScaDadosGarantiaDesmembraBaseModel identificador, IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaDadosGarantiaDesmembra(identificador, transaction);
        }

        public string CriaRegistroScaDadosGarantiaDesmembra(ScaDadosGarantiaDesmembraModel registro, IDbTransaction transaction = null)
        {
            return modulo.CriaRegistroScaDadosGarantiaDesmembra(registro, transaction);
        }

        public string AlteraRegistroScaDadosGarantiaDesmembra(ScaDadosGarantiaDesmembraBaseModel identificadorRegistro, ScaDadosGarantiaDesmembraModel novosDadosRegistro, IDbTransaction transaction = null)
        {
            return modulo.AlteraRegistroScaDadosGarantiaDesmembra(identificadorRegistro, novosDadosRegistro, transaction);
        }

        public string ExcluiRegistroScaDadosGarantiaDesmembra(long idGarantiaDesmembra, IDbTransaction transaction = null)
        {
            return modulo.ExcluiRegistroScaDadosGarantiaDesmembra(idGarantiaDesmembra, transaction);
        }

        /// <summary>
        /// Returns a status message on success or when no list is sent; validation and processing
        /// failures surface as BeltaroException with code 412.
        /// </summary>
        public string SalvaDesmembramento(ScaDadosGarantiaDesmebraRequest request)
        {
            #region SERVICES
            // The helper services share this DbContext so their writes can be enlisted in the
            // transaction started below.
            ScaDadosGarantiaService _sca_dados_garantia = new ScaDadosGarantiaService(DbContext);
            ScaDadosGarantiaProdutosService _sca_dados_garantia_produtos = new ScaDadosGarantiaProdutosService(DbContext);

            #endregion
            System.Data.Common.DbTransaction transaction = null;

            bool desmembroOk = false;
            // The origin header is read outside any transaction and before the list is checked, so
            // it is read even when nothing will be split.
            var dadosGarantiaOrigem = _sca_dados_garantia.ObterRegistroScaDadosGarantia(new ScaDadosGarantiaBaseModel { IdGarantia = request.IdGarantia });

            if (request.ItensDesmembra != null) {
                // The check runs before any write and reports only the first offender. For
                // example, QtdRr 3 with QtdDesmembra 5 is rejected, while equal quantities pass
                // and move the whole item.
                var itenErroDesmembramento = request.ItensDesmembra.Find(x => x.QtdRr < x.QtdDesmembra);

                if (itenErroDesmembramento != null)
                {
                    // This exception is thrown before the try block, so it is not wrapped or
                    // preceded by a rollback.
                    throw new MelveLin.ExceptionManager.BeltaroException($"Item {itenErroDesmembramento.Item} com Qtd Desmembrada {itenErroDesmembramento.QtdDesmembra} maior que a Qtd RR {itenErroDesmembramento.QtdRr}", "", null, 412, "", null);
                }

                try
                {
                    #region GERAR NOVA RR COM OS ITENS DESMEMBRADOS
                    transaction = DbContext.BeginTrasaction();
                    // The new header starts with IdGarantia 0 and an empty NroRr. The record
                    // returned by the create call supplies the real id and number, and NroRrOrigem
                    // links it back to the origin RR.
                    ScaDadosGarantiaCodModel dadosGarantia = new ScaDadosGarantiaCodModel
                    {
                        IdGarantia = 0,
                        Empresa = dadosGarantiaOrigem.Empresa,
                        Revenda = dadosGarantiaOrigem.Revenda,
                        NroOs = dadosGarantiaOrigem.NroOs,
                        NroRr = "",
                        NroRrOrigem = dadosGarantiaOrigem.NroRr,
                        NroGarantia = "",
                        Desmembramento = 'N',
                        DtaOcorrencia = DateTime.Now,
                        TelefoneCliente = dadosGarantiaOrigem.TelefoneCliente,
                        EnvioGarantiaFabrica = 'N',
                        Reconsideracao = 'N',
                        OrigemCriacao = 'M',
                        CodManutencao = dadosGarantiaOrigem.CodManutencao,
                        CodTipoGarantia = dadosGarantiaOrigem.CodTipoGarantia,
                        NroSolicitacao = dadosGarantiaOrigem.NroSolicitacao,
                    };

                    // The NroRr and IdGarantia of this returned record are what the split entries
                    // and the new product lines point to.
                    var dadosConfirmacaoInclusao = _sca_dados_garantia.CriaRegistroScaDadosGarantia(dadosGarantia, transaction);
                    #endregion

                    #region DESMEMBRAR ITENS DA RR
                    foreach (var item in request.ItensDesmembra)
                    {
                        // Items with a split quantity of zero or less are skipped and leave the
                        // origin line untouched.
                        if (item.QtdDesmembra > 0)
                        {
                            #region CRIA REGISTRO DE OBSERVAÇÃO DO DESMEMBRAMENTO
                            // The split entry stays attached to the origin IdGarantia and stores
                            // the new RR number as its target.
                            modulo.CriaRegistroScaDadosGarantiaDesmembra(new ScaDadosGarantiaDesmembraModel
                            {
                                IdGarantiaDesmembra = 0,
                                IdGarantia = request.IdGarantia,
                                Sequencia = item.Sequencia,
                                Item = item.Item,
                                QtdDesmembra = item.QtdDesmembra,
                                NroRrNova = dadosConfirmacaoInclusao.NroRr,
                                Tipo = item.Tipo
                            }, transaction);
                            #endregion

                            // When the full quantity moves, the origin line is deleted. Otherwise
                            // it is reduced: with QtdRr 10 and QtdDesmembra 4, the origin line is
                            // abated by 4 and the new line below gets QtdRr 4.
                            if (item.QtdDesmembra.Equals(item.QtdRr))
                            {
                                #region EXCLUI O ITEM DESMEMBRADO COMO UM TOTAL
                                _sca_dados_garantia_produtos.ExcluiRegistroScaDadosGarantiaProdutos(item.IdGarantiaProduto, transaction);
                                #endregion
                            }
                            else
                            {
                                #region AJUSTA A QTD DESMEMBRADA DO ITEM (ABATE)
                                _sca_dados_garantia_produtos.AbaterQtdeDesmembradaScaDadosGarantiaProdutos(item.IdGarantiaProduto, item.QtdDesmembra, transaction);
                                #endregion
                            }

                            #region INCLUI O ITEM DESMEBRADO NA NOVA RR
                            // The new line keeps the item's QtdOs but takes only the split
                            // quantity as its QtdRr.
                            _sca_dados_garantia_produtos.CriaRegistroScaDadosGarantiaProdutos(new ScaDadosGarantiaProdutosModel
                            {
                                IdGarantiaProduto = 0,
                                IdGarantia = dadosConfirmacaoInclusao.IdGarantia,
                                Sequencia = item.Sequencia,
                                Empresa = dadosGarantiaOrigem.Empresa,
                                Item = item.Item,
                                QtdOs = item.QtdOs,
                                QtdRr = item.QtdDesmembra,
                                NroSolicitacao = item.NroSolicitacao,
                                VlrUnitario = item.VlrUnitario,
                                Tipo = item.Tipo,
                            }, transaction);
                            #endregion

                            desmembroOk = true;
                        }
                    }

                    // If no item had a positive quantity, including an empty but non-null list,
                    // the header already created must not persist. The throw below falls into the
                    // catch, which rolls it back.
                    if (desmembroOk)
                    {
                        DbContext.FazCommit(transaction);
                        return $"Desmembramento realizado com sucesso. Nova RR {dadosConfirmacaoInclusao.NroRr} criada para itens desmembrados.";
                    }
                    throw new Exception("Não encontrou itens para desmembramento");
                    #endregion
                }
                catch (Exception err)
                {
                    // The transaction is null here only when BeginTrasaction itself failed, so
                    // there is nothing to undo.
                    if (transaction != null)
                        DbContext.FazRollback(transaction);

                    // The original message is appended, so the caller sees both the RR number and
                    // the underlying cause.
                    throw new BeltaroException($"Erro ao realizar o Desmembranto dos itens da RR {dadosGarantiaOrigem.NroRr}. " + err.Message, "", null, 412, "", null);
                }
            }
            else
            {
                // A null list performs no writes and opens no transaction.
                return $"Nenhum item marcado para desmembramento.";
            }
        }
    }
}
