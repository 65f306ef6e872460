using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using System.Diagnostics;
using Dapper;
using static MelveLin.Oficina.Modulo.OfiSolicitacaoModulo;
using MelveLin.Utils;
using System.Collections.Generic;
using System;
using MelveLin.Seguranca;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.Enums;
using MelveLin.IntegracaoContabil;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral.Request;
using MelveLin.DTO.Models.Geral;
using MelveLin.Veiculo;
using MelveLin.Geral;
using Newtonsoft.Json;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiSolicitacaoModulo : BaseModulo, IOfiSolicitacaoModulo
    {
        public string InsertPecasOutraSolicitacao(AlterarPecasSelecionada dtsPeca, AlterarPecasSelecionada dtsPecaAuxiliar, AlterarPecasOutrasSolicitacoes dsSolicitacaoDestino, int contato, int categoria, IFuncoesGeraisOficinaApplicationModulo oficina)
        {
            // The new entry number is one past the auxiliary row's ProxNumeroLancamento; the
            // counter is only advanced after commit, so two concurrent moves can compute the same
            // number.
            int codigoPecaSolicitada = dtsPecaAuxiliar.ProxNumeroLancamento + 1;
            string tipoServicoOs = dsSolicitacaoDestino.TipoServicoOs;
            var politicaPrecoPeca = dsSolicitacaoDestino.PoliticaPrecoPeca;
            double valorDoItem = 0;
            double valorDescontoDoItem = 0;

            // Reads the service type and price policy of the request named by
            // dtsPecaAuxiliar.NroSolicitacao, which is compared below against the destination's
            // values.
            var sqlDtaSolicitacao = @"
                SELECT TIPO_SERVICO_OS as TipoServicoOs, POLITICA_PRECO_PECA as PoliticaPrecoPeca
                FROM OFI_SOLICITACAO
                WHERE EMPRESA =:Empresa
                  AND REVENDA =:Revenda
                  AND CONTATO =:contato
                  AND NRO_SOLICITACAO =:NroSolicitacao";

            var consultaSolicitacao = DbContext.ObterLista<AlterarPecasTipoServico>(sqlDtaSolicitacao, new
            {
                Empresa = dsSolicitacaoDestino.Empresa,
                Revenda = dsSolicitacaoDestino.Revenda,
                contato = contato,
                NroSolicitacao = dtsPecaAuxiliar.NroSolicitacao
            });

            // If no row matches, the destination's own values stay, so no repricing happens; with
            // several rows the last one wins.
            foreach (var row in consultaSolicitacao)
            {
                tipoServicoOs = row.TipoServicoOs;
                politicaPrecoPeca = row.PoliticaPrecoPeca;
            }

            valorDoItem = dtsPecaAuxiliar.ValUnitario;
            valorDescontoDoItem = dtsPecaAuxiliar.ValDesconto;

            // When this check returns true it may overwrite valorDoItem through ref, and the
            // service-type/policy comparison below is skipped entirely.
            if (VerificaCategoriaPecaRENNOTIA(dtsPeca.ItemEstoque, tipoServicoOs, dsSolicitacaoDestino.Empresa, dsSolicitacaoDestino.Revenda, ref valorDoItem, categoria))
            {
                // Discount is recomputed from the percentage on the new unit price; with
                // PerDesconto 0 the original ValDesconto is kept. Example: price 50, quantity 2,
                // 10% gives 50 * 2 * 0.10 = 10.
                if (dtsPecaAuxiliar.PerDesconto > 0)
                {
                    valorDescontoDoItem = (valorDoItem * Convert.ToDouble(dtsPecaAuxiliar.Quantidade)) * (dtsPecaAuxiliar.PerDesconto / 100);
                }
            }
            else
            {
                // Reprice only when the source request's service type or price policy differs from
                // the destination's; otherwise the original unit price is carried over.
                if (tipoServicoOs != dsSolicitacaoDestino.TipoServicoOs
                    || politicaPrecoPeca != dsSolicitacaoDestino.PoliticaPrecoPeca)
                {
                    // Stays 0 for any code other than E, R, G or I, and that 0 is passed to the
                    // price lookup as is.
                    TipoServicoOficinaEnum servicoVenda = 0;

                    switch (dsSolicitacaoDestino.TipoServicoOs)
                    {
                        case "E":
                            servicoVenda = TipoServicoOficinaEnum.Externa;
                            break;
                        case "R":
                            servicoVenda = TipoServicoOficinaEnum.Revisao;
                            break;
                        case "G":
                            servicoVenda = TipoServicoOficinaEnum.Garantia;
                            break;
                        case "I":
                            servicoVenda = TipoServicoOficinaEnum.Interna;
                            break;
                    }

                    // The price lookup receives the destination's service kind but the source
                    // request's tipoServicoOs and politicaPrecoPeca.
                    valorDoItem = Convert.ToDouble(oficina.BuscaPrecoPeca
                        (dsSolicitacaoDestino.Empresa, dsSolicitacaoDestino.Revenda,
                        dtsPeca.ItemEstoque, servicoVenda, null, null, null,
                        tipoServicoOs, null, null, 0, null, null, false, null, true, null, null, politicaPrecoPeca));
                }

                // Same percentage rule as the branch above, applied to the possibly repriced
                // value.
                if (dtsPecaAuxiliar.PerDesconto > 0)
                {
                    valorDescontoDoItem = ((Convert.ToDouble(valorDoItem)) * dtsPecaAuxiliar.Quantidade) * (dtsPecaAuxiliar.PerDesconto / 100);
                }
            }


            // Insert, move of order and pending links, and delete of the old entry must succeed or
            // fail together so the part is never duplicated or lost.
            var dbTransaction = this.DbContext.IniciaTransacao();
            try
            {


            OfiPecaSolicitadaModel modelPecaSolicitada = new OfiPecaSolicitadaModel()
            {
                Empresa = dtsPeca.Empresa,
                Revenda = dtsPeca.Revenda,
                Contato = dtsPeca.Contato,
                NroSolicitacao = dsSolicitacaoDestino.NroSolicitacao,
                MotivoCancelamento = dtsPeca.MotivoCancelamento,
                NroLancamento = codigoPecaSolicitada,
                Kit = dtsPeca.Kit > 0 ? dtsPeca.Kit : (int?)null,
                RevendaEstoque = dtsPeca.RevendaEstoque,
                ItemEstoque = dtsPeca.ItemEstoque,
                Situacao = dtsPeca.Situacao,
                Quantidade = (decimal)dtsPeca.Quantidade,
                QtdAlocada = (decimal)dtsPeca.QtdAlocada,
                ValUnitario = (decimal)valorDoItem,
                ValDesconto = (decimal)valorDescontoDoItem,
                PerDesconto = (decimal)dtsPeca.PerDesconto,
                ValAjustado = (decimal)dtsPeca.ValAjustado,
                TipoDesconto = dtsPeca.TipoDesconto,
                DtaSolicitacao = (DateTime)dtsPeca.DtaSolicitacao,
                OrdemCompraCliente = dtsPeca.OrdemCompraCliente,
                ItemEstoquePubPaf = dtsPeca.ItemEstoquePubPaf,
                PecaFabrica = dtsPeca.PecaFabrica
            };
        
            // Inserted before the old entry is deleted so order-item and pending rows can be
            // repointed to an existing target.
            ofiPecaSolicitadaModulo.InserirOfiPecaSolicitada(modelPecaSolicitada, dbTransaction);

            // Order-item and pending records only exist once the contact has a service order; a
            // null or zero number skips relinking.
            int? ordemServico = new OfiOrdemServicoModulo(DbContext).ObterNroOs(dtsPeca.Empresa, dtsPeca.Revenda, dtsPeca.Contato, dbTransaction);
            if (ordemServico > 0)
            {
                new OfiPecaOSModulo(DbContext).TrocarDeSolicitacao(dtsPeca.Empresa, dtsPeca.Revenda, dtsPeca.Contato, dtsPeca.NroSolicitacao, dtsPeca.NroLancamento, dsSolicitacaoDestino.NroSolicitacao, codigoPecaSolicitada, dsSolicitacaoDestino.TipoServico,dbTransaction);
                new OfiPecaPendenteModulo(DbContext).TrocarDeSolicitacao(dtsPeca.Empresa, dtsPeca.Revenda, dtsPeca.Contato, dtsPeca.ItemEstoque, dtsPeca.NroSolicitacao, dtsPeca.NroLancamento, dsSolicitacaoDestino.NroSolicitacao, codigoPecaSolicitada,dbTransaction);
            }

            var modelDeleteOfiPecaSolicitada = new OfiPecaSolicitadaModel()
            {
                Empresa = dtsPeca.Empresa,
                Revenda = dtsPeca.Revenda,
                Contato = dtsPeca.Contato,
                NroSolicitacao = dtsPeca.NroSolicitacao,
                NroLancamento = dtsPeca.NroLancamento,
            };

            // Removing the source entry last keeps it available while dependent rows are moved off
            // it.
            ofiPecaSolicitadaModulo.ExcluiOfiPecaSolicitada(modelDeleteOfiPecaSolicitada,dbTransaction);
            
            DbContext.CommitTransaction(dbTransaction);

            // Runs after commit, outside the transaction, so a failure here still reaches the
            // catch, whose rollback then targets an already committed transaction.
            new MelveLin.Geral.FuncoesGerais().BuscaProximoNumero(
                dtsPeca.Empresa,
                dtsPeca.Revenda,
                "OFI_PECA_SOLICITADA",
                $"{dtsPeca.Contato}|{dsSolicitacaoDestino.NroSolicitacao}",
                1,
                "");

                return "Registro movido com sucesso!";
            }
            catch (Exception e)
            {
                // Every failure, including insert or delete errors, is reported with the same
                // generic message; the original exception is kept as inner.
                DbContext.RollbackTransaction(dbTransaction);
                throw new BeltaroException(e,
                    message: "[Erro 2979] Não foi possível obter a lista de solicitações.",
                    detailedMessage: e.Message,
                    stack: new StackTrace(true));
            }
        }

        /// <summary>
        /// DISTINCT collapses repeats, and a null colour id appears at most once in the result.
        /// </summary>
        public List<int?> ObterListaIdVwbCorServico(int empresa, int revenda,long contato)
        {
            return DbContext.ObterListaScalar<int?>(@"SELECT DISTINCT
	                                                        ID_VWB_COR_SERVICO
                                                        FROM
	                                                        OFI_SOLICITACAO
                                                        WHERE
	                                                        EMPRESA = :empresa
	                                                        AND REVENDA = :revenda
	                                                        AND CONTATO = :contato",
                                                        new
                                                        {
                                                            empresa,
                                                            revenda,
                                                            contato
                                                        });
        }

        /// <summary>
        /// Returns one description per request of the contact, unordered and including duplicates
        /// and nulls.
        /// </summary>
        public List<string> ObterListaSolicitacoesContato(int empresa, int revenda, long contato)
        {
            return DbContext.ObterListaScalar<string>(@"SELECT 
                                                            DES_SOLICITACAO
                                                        FROM
        	                                                OFI_SOLICITACAO
                                                        WHERE
        	                                                EMPRESA = :empresa
        	                                                AND REVENDA = :revenda
        	                                                AND CONTATO = :contato",
                                                        new
                                                        {
                                                            empresa,
                                                            revenda,
                                                            contato
                                                        });
        }

        public enum TipoVinculoSolicitacao
        {
            VINCULAR,
            DESVINCULAR
        }

        public enum TipoItemSolicitacao
        {
            PECA,
            SERVICO
        }
    }
}
