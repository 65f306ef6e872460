/*
 * Handles complementary estimates for a workshop contact, and runs inside the service class
 * together with its other parts. AtualizaOS takes the requested parts and services of an
 * estimate's solicitations and writes them into the contact's service order, all inside the
 * caller's transaction. It returns an error message, or an empty string when it succeeds.
 * OrcamentoComplementar and SelRegistroOrcamentoComplementar run the same query for estimate
 * numbers of solicitations with situation 6. SelRegistroSolicitacao and
 * RetornaOrcamentosExistentes list solicitations and estimates. HabilitaOrcamentoComplementar
 * combines the estimate list, a user permission and the workshop parameters into a yes or no
 * answer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.IntegracaoContabil;
using MelveLin.DTO.Results.Oficina.OrdemServico;


namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiOrcamentoServico: BaseModulo, IOfiOrcamentoServico
    {
        /// <summary>
        /// Returns a message text when it refuses and an empty string when it finishes. Every read
        /// and write uses the given transaction. Records written before an early return stay in
        /// that transaction, so the caller decides whether to commit or roll back.
        /// </summary>
        private string AtualizaOS(int empresa, int revenda, OfiOrcamentoModel orcamento, IDbTransaction transaction)
        {
            // Franchise estimates are refused before any lookup, so nothing is read or written for
            // them.
            if (orcamento.Franquia)
            {
                return "Este orçamento é ref. a Franquia. Não é permitido adicionar itens.";
            }

            OfiOrdemServicoModulo mOrdemServico = new OfiOrdemServicoModulo(DbContext);
            OrdemServicoDataResult regOS = mOrdemServico.ObterDadosOrdemServico(
                empresa,
                revenda,
                orcamento.Contato,
                -1,
                transaction
            );

            // No service order was found for the estimate's contact, so there is nothing to attach
            // items to.
            if (regOS == null)
            {
                return "Este orçamento não possui Ordem de Serviço.";
            }


            // An order whose launch situation is 'F' takes no new items.
            if (regOS.SituacaoLancamento == 'F')
            {
                return "Ordem de Serviço fechada para lançamentos";
            }

            OfiSolicitacaoModulo mSolicitacao = new OfiSolicitacaoModulo(DbContext);
            OfiPecaOSModulo mPecaOs = new OfiPecaOSModulo(DbContext);
            OfiPecaSolicitadaModulo mPecaSolicitada = new OfiPecaSolicitadaModulo(DbContext);
            MovimentaItemModulo mMovimentaItem = new MovimentaItemModulo(DbContext);
            FuncoesGeraisOficinaModulo mFuncoesGeraisOficina = new FuncoesGeraisOficinaModulo(DbContext);
            FatVendedorModulo mFatVendedor = new FatVendedorModulo(DbContext);
            PecItemEstoqueModulo mPecItemEstoque = new PecItemEstoqueModulo(DbContext);
            OfiServicoSolicitadoModulo mServicoSolicitado = new OfiServicoSolicitadoModulo(DbContext);
            OfiServicoOSModulo mServicoOS = new OfiServicoOSModulo(DbContext);
            OfiServicoModulo mServico = new OfiServicoModulo(DbContext);
            OfiAtendimentoModulo mAtendimento = new OfiAtendimentoModulo(DbContext);
            // The attendance record is read only so that its vendor can be used when the current
            // user has no vendor of their own.
            OfiAtendimento regAtendimento = mAtendimento.ObterAtendimento(orcamento.Empresa, orcamento.Revenda, orcamento.Contato, transaction);

            List<OfiSolicitacaoResultModel> lstSolicitacao = mSolicitacao.ObterListaOfiSolicitacao(empresa, revenda, orcamento.Contato, orcamento.Orcamento, transaction);

            bool servicoCriado = false;
            // The context user is converted to an int once. It is reused for the vendor lookup and
            // for pending-part records.
            int usuario = Convert.ToInt32(ContextRequest.ContextUser());

            foreach (OfiSolicitacaoResultModel solic in lstSolicitacao)
            {
                // Reset for each solicitation, so the finalisation step below reacts only to items
                // created for this solicitation.
                servicoCriado = false;
                // A solicitation is processed only when the order's counter for its own service
                // type is below 2. For example, an internal solicitation with ServicoInterno = 2
                // is skipped. Any solicitation type outside these four is also skipped.
                if (!(
                  (solic.TipoServicoOs == OfiTipoServicoOS.OSExterna && regOS.ServicoExterno < 2) ||
                  (solic.TipoServicoOs == OfiTipoServicoOS.OSRevisao && regOS.ServicoRevisao < 2) ||
                  (solic.TipoServicoOs == OfiTipoServicoOS.OSInterno && regOS.ServicoInterno < 2) ||
                  (solic.TipoServicoOs == OfiTipoServicoOS.OSGarantia && regOS.ServicoGarantia < 2)
                ))
                {
                    continue;
                }

                List<OfiPecaSolicitadaModel> lstPecaSolicitada = mPecaSolicitada.ObterOfiPecaSolicitada(empresa, revenda, orcamento.Contato, solic.NroSolicitacao, true, transaction);
                foreach (OfiPecaSolicitadaModel peca in lstPecaSolicitada)
                {
                    // readyToSave becomes true only after stock has been allocated successfully in
                    // this pass. Any other part is never copied to the order here.
                    bool readyToSave = false;
                    string erroProposta = "";
                    string erroTMP = "";
                    //itens com saldo($) e pendentes(1), alocar estoque
                    if (peca.Quantidade > 0)
                    {
                        // Stock is moved only for parts whose situation is below 9 and whose
                        // quantity is positive.
                        if (peca.Situacao < 9)
                        {
                            // A result of zero or more counts as a successful move of the full
                            // requested quantity. The part is then marked Orcada with its
                            // allocated quantity equal to the requested one, both in the database
                            // and on the in-memory object.
                            if (mMovimentaItem.MovimentaItem(empresa, revenda, peca.ItemEstoque.Value, "ORCADA", "OFICINA", (double)peca.Quantidade.Value, null, transaction) >= 0)
                            {
                                //salva
                                mPecaSolicitada.AtualizaSituacaoQtdAlocada(empresa, revenda, peca.Contato, peca.NroSolicitacao, peca.NroLancamento, (int)OfiSituacaoItem.Orcada, peca.Quantidade, transaction);
                                peca.Situacao = (int)OfiSituacaoItem.Orcada;
                                peca.QtdAlocada = peca.Quantidade;
                                readyToSave = true;
                            }
                            else
                            {
                                // When the move fails, a part already marked Orcada is passed over
                                // quietly. Any other part stops the whole method with a no-stock
                                // message.
                                if (peca.Situacao != (int)OfiSituacaoItem.Orcada)
                                {
                                    return $"Item: {peca.ItemEstoque} {peca.Descricao} sem saldo disponível. Necessário fazer comprometimento através do Apollo.";
                                }
                            }
                        }
                    }

                    // The existence check keys on contact, solicitation and launch number. It
                    // keeps a second run from inserting the same part into the order twice.
                    if (readyToSave && !mPecaOs.ExisteRegistro(empresa, revenda, orcamento.Contato, peca.NroSolicitacao, peca.NroLancamento, transaction))
                    {
                        if (peca.Situacao == (int)OfiSituacaoItem.Emergencia)
                        {
                            mFuncoesGeraisOficina.GravaPecaPendente(empresa, revenda, orcamento.Contato, peca.NroSolicitacao, peca.NroLancamento, regOS.NroOs, (double)(peca.Quantidade - peca.QtdAlocada), erroProposta, erroTMP, usuario, transaction);
                        }
                        // After a successful allocation QtdAlocada equals the positive requested
                        // quantity, so this holds for every allocated part.
                        if (peca.QtdAlocada != 0)
                        {
                            // The order line number comes from BuscaProximoItemOs with true here
                            // and false for services below. The vendor falls back to the
                            // attendance vendor when the user has none. The warranty base value is
                            // read from the stock item.
                            OfiPecaOSModel pecaOs = new OfiPecaOSModel()
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                NroOS = regOS.NroOs,
                                NroLancamento = mFuncoesGeraisOficina.BuscaProximoItemOs(empresa, revenda, regOS.NroOs, true, transaction),
                                Contato = orcamento.Contato,
                                NroSolicitacao = peca.NroSolicitacao,
                                NroLancamentoSOL = peca.NroLancamento,
                                ItemEstoque = peca.ItemEstoque.Value,
                                Vendedor = mFatVendedor.ObterVendedor(empresa, revenda, usuario, transaction) ?? regAtendimento.Vendedor.Value,
                                TipoServico = solic.TipoServico,
                                Quantidade = peca.Quantidade.Value,
                                ValDesconto = peca.ValDesconto,
                                PerDesconto = peca.PerDesconto,
                                ValUnitario = peca.ValUnitario.Value,
                                ValBaseGarantia = mPecItemEstoque.ObtemGmbItemEstoque(empresa, peca.ItemEstoque.Value, transaction).BaseGarantia,
                                TipoLancamento = 1,
                                TipoAtendimento = "1",
                                Situacao = "A",
                                TipoDesconto = peca.TipoDesconto,
                                ItemEstoquePUBPAF = peca.ItemEstoquePubPaf,
                                Kit = peca.Kit,                                
                                QtdDevolvida = 0,
                                DtaRequisicao = DateTime.Now
                            };
                            mPecaOs.InsertOfiPecaOS(pecaOs, transaction);
                            // Marks that this solicitation produced at least one order item, which
                            // triggers finalisation below.
                            servicoCriado = true;
                        }
                    }
                }

                // Loads every requested service of the solicitation. The null argument leaves that
                // filter unused.
                List<OfiServicoSolicitadoModel> lstServSolicitado =
                mServicoSolicitado.ObterOfiServicoSolicitadoPorContato(
                    empresa,
                    revenda,
                    orcamento.Contato,
                    solic.NroSolicitacao,
                    null,
                    transaction
                );

                foreach (OfiServicoSolicitadoModel servSolicitado in lstServSolicitado)
                {
                    // Every requested service is set to Orcada, even one that already has an order
                    // service. The in-memory copy is updated to match.
                    mServicoSolicitado.AtualizaSituacao(
                        empresa,
                        revenda,
                        servSolicitado.Contato,
                        servSolicitado.NroSolicitacao,
                        servSolicitado.NroLancamento,
                        (int)OfiSituacaoItem.Orcada,
                        transaction
                    );
                    servSolicitado.Situacao = (int)OfiSituacaoItem.Orcada;

                    OfiServicoOSModel ofiServicoOs = mServicoOS.ObterOfiServicoOs(
                        empresa,
                        revenda,
                        orcamento.Contato,
                        servSolicitado.NroSolicitacao,
                        servSolicitado.NroLancamento,
                        transaction
                    );

                    // A new order service is created only when none is linked to this solicitation
                    // and launch number. This keeps reruns from duplicating services.
                    if (ofiServicoOs == null)
                    {
                        // The requisition type and description are taken from the service
                        // catalogue entry, not from the solicitation.
                        OfiServicoMaoDeObraModel cond = mServico.ObterTipoRequisicaoDescricao(empresa, servSolicitado.Servico, transaction);
                        OfiServicoOSModel teste = new OfiServicoOSModel()
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            NroOS = regOS.NroOs,
                            NroLancamento = mFuncoesGeraisOficina.BuscaProximoItemOs(empresa, revenda, regOS.NroOs, false, transaction),
                            Contato = orcamento.Contato,
                            NroSolicitacao = servSolicitado.NroSolicitacao,
                            NroLancamentoSOL = servSolicitado.NroLancamento,
                            Servico = servSolicitado.Servico,
                            Kit = servSolicitado.Kit,
                            TipoServico = solic.TipoServico,
                            TipoDesconto = 'N',
                            Quantidade = (decimal)servSolicitado.Quantidade,
                            ValDesconto = (decimal)servSolicitado.ValDesconto.Value,
                            PerDesconto = (decimal)servSolicitado.PerDesconto.Value,
                            ValServico = (decimal)servSolicitado.ValUnitario.Value,
                            Situacao = "O",
                            Mecanico = servSolicitado.Mecanico,
                            TipoRequisicao = cond.TipoRequisicao,
                            Descricao = cond.Descricao,
                            DtaRequisicao = DateTime.Now
                        };
                        mServicoOS.PostOfiServicoOS(teste, transaction);
                        servicoCriado = true;
                    }
                }

                // Runs only when a part or service was inserted for this solicitation in this
                // pass. A solicitation whose items all existed already keeps its situation.
                if (servicoCriado)
                {
                    solic.Situacao = (int)OfiSituacaoOrcamento.OrcamentoFinalizado;
                    // The solicitation is marked finalised both in memory and in the database.
                    mSolicitacao.AtualizaSituacaoSolicitacao(empresa, revenda, solic.Contato, (int)OfiSituacaoOrcamento.OrcamentoFinalizado, solic.NroSolicitacao, transaction);

                    if (mOrdemServico.ExisteRegistro(empresa, revenda, regOS.NroOs, transaction))
                    {
                        // Passes 1 for the solicitation's own service type and -1 for the other
                        // three. For example, a warranty solicitation sends -1, -1, 1, -1.
                        mOrdemServico.AtualizaTipoServicoOS(empresa, revenda, regOS.NroOs,
                            (solic.TipoServicoOs == OfiTipoServicoOS.OSExterna) ? 1 : -1,
                            (solic.TipoServicoOs == OfiTipoServicoOS.OSInterno) ? 1 : -1,
                            (solic.TipoServicoOs == OfiTipoServicoOS.OSGarantia) ? 1 : -1,
                            (solic.TipoServicoOs == OfiTipoServicoOS.OSRevisao) ? 1 : -1,
                            transaction
                        );
                    }
                }
            }
            // An empty string means the order was updated without error.
            return ("");
        }

        /// <summary>
        /// Returns null when the service type cannot be resolved. Otherwise it returns the estimate
        /// numbers of the contact's solicitations in situation 6 for that type.
        /// </summary>
        public List<string> OrcamentoComplementar(int empresa, int revenda, int contato, string tipoServico)
        {
            OfiTipoServicoModulo mTipoServico = new OfiTipoServicoModulo();

            string sql = "";
            string tipoServicoSelecionado = mTipoServico.RetornaTipoServicoSelecionado(empresa, revenda, tipoServico);

            if (!String.IsNullOrEmpty(tipoServicoSelecionado))
            {

                // The first select yields NULL, and UNION removes duplicates, so a non-empty table
                // adds exactly one NULL entry. With two matching estimates the list has three
                // entries. That is why callers test Count > 1 rather than > 0.
                sql = @" select NULL NroOrcamento from OFI_SOLICITACAO
                           union
                          select NRO_ORCAMENTO NroOrcamento
                            from OFI_SOLICITACAO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato
                             and TIPO_SERVICO_OS = :tipoServicoSelecionado
                             and NRO_ORCAMENTO is not null
                             and SITUACAO = 6
                           group by NRO_ORCAMENTO";

                // The anonymous object's properties are bound by name to the :empresa, :revenda,
                // :contato and :tipoServicoSelecionado parameters.
                return DbContext.ObterLista<string>(sql, new { empresa, revenda, contato, tipoServicoSelecionado });
            }

            return null;
        }


        /// <summary>
        /// Builds and runs a single-choice selection list over the same estimate query as
        /// OrcamentoComplementar. Here the filter values are written straight into the SQL text.
        /// </summary>
        public SelRegistro SelRegistroOrcamentoComplementar(SelRegistroOrcamentoComplemento pFiltro)
        {
            OfiTipoServicoModulo mTipoServico = new OfiTipoServicoModulo();
            // A null service type gives an empty string literal after the interpolation below.
            string tipoServicoSelecionado = mTipoServico.RetornaTipoServicoSelecionado(pFiltro.Empresa, pFiltro.Revenda, pFiltro.TipoServico);

            SelRegistro oitensOrcamentoComplementar = new SelRegistro();

            // Keys are treated as non-string values. Fields are split by "." and records by ",".
            oitensOrcamentoComplementar.fChaveTipoString = false;
            oitensOrcamentoComplementar.fCampoChave = "Cód";
            oitensOrcamentoComplementar.fSeparadorCampo = ".";
            oitensOrcamentoComplementar.fSeparadorRegistro = ",";
            // Single quotes in the service type are doubled, so the value stays inside its SQL
            // literal.
            oitensOrcamentoComplementar.fCommandText = $@"select NULL from OFI_SOLICITACAO
                                   union select NRO_ORCAMENTO
                                    from OFI_SOLICITACAO
                                   where EMPRESA = {pFiltro.Empresa}
                                     and REVENDA = {pFiltro.Revenda}
                                     and CONTATO = {pFiltro.Contato}
                                     and TIPO_SERVICO_OS = '{tipoServicoSelecionado?.Replace("'", "''")}'
                                     and NRO_ORCAMENTO is not null
                                     and SITUACAO = 6
                                   group by NRO_ORCAMENTO";


            oitensOrcamentoComplementar.Colunas = new string[] { "Cód" };
            oitensOrcamentoComplementar.fIndice = 0;
            oitensOrcamentoComplementar.fMultiplaEscolha = false;
            // The caller's current selection is passed through before execute runs the query and
            // fills the object that is returned.
            oitensOrcamentoComplementar.fSelecionados = pFiltro.Selecionados;

            oitensOrcamentoComplementar.execute();

            return oitensOrcamentoComplementar;
        }

        /// <summary>
        /// Lists every estimate of the contact with its date, situation and franchise flag, without
        /// filtering by situation.
        /// </summary>
        public List<RetornaOrcamentosExistentes> RetornaOrcamentosExistentes(int empresa, int revenda, long contato)
        {

            string sql = @"SELECT NRO_ORCAMENTO NroOrcamento,
                                                    DTA_ORCAMENTO DataOrcamento,
                                                    SITUACAO Situacao,
                                                    FRANQUIA Franquia
                                               from OFI_ORCAMENTO
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and CONTATO = :contato";
            return DbContext.ObterLista<RetornaOrcamentosExistentes>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Builds a two-column selection list of the contact's solicitations. It can be narrowed by
        /// a comma-separated list of situations and by an estimate number.
        /// </summary>
        public SelRegistro SelRegistroSolicitacao(SelRegistroSolicitacoes pFiltro)
        {
            string sqlSolicitacao = $@"SELECT NRO_SOLICITACAO, DES_SOLICITACAO
                           from OFI_SOLICITACAO
                          where EMPRESA = {pFiltro.Empresa}
                            and REVENDA = {pFiltro.Revenda}
                            and CONTATO = {pFiltro.Contato}";

            if (!String.IsNullOrEmpty(pFiltro.SituacaoOS))
            {

                // Turns the comma list into quoted SQL values. For "A,B" the text becomes 'A','B
                // after the replaces, and a closing quote is added. For "A,B," it becomes
                // 'A','B',' and the last two characters are cut, which gives 'A','B'.
                string listaSituacoes = "'";
                listaSituacoes += pFiltro.SituacaoOS.Replace("'", "''").Replace(",", "','");
                if (listaSituacoes.EndsWith(",") || listaSituacoes.EndsWith("'"))
                {
                    listaSituacoes = listaSituacoes.Remove(listaSituacoes.Length - 2);
                }
                else
                {
                    listaSituacoes += "'";
                }
                sqlSolicitacao += " and SITUACAO in (" + listaSituacoes + ")";
            }

            // The estimate filter is added only when the caller supplies a number.
            if (pFiltro.Orcamento != null)
            {
                sqlSolicitacao += $" and NRO_ORCAMENTO = {pFiltro.Orcamento}";
            }

            SelRegistro oitensSolicitacaoOrcamento = new SelRegistro();

            oitensSolicitacaoOrcamento.fChaveTipoString = false;
            oitensSolicitacaoOrcamento.fCampoChave = "Cód";
            // Unlike the estimate selector, this list also has a description column.
            oitensSolicitacaoOrcamento.fCampoDescricao = "Descrição";
            oitensSolicitacaoOrcamento.fSeparadorCampo = ".";
            oitensSolicitacaoOrcamento.fSeparadorRegistro = ",";
            oitensSolicitacaoOrcamento.fCommandText = sqlSolicitacao;
            oitensSolicitacaoOrcamento.Colunas = new string[] { "Cód", "Descrição" };
            oitensSolicitacaoOrcamento.fIndice = 0;
            oitensSolicitacaoOrcamento.fMultiplaEscolha = false;
            oitensSolicitacaoOrcamento.fSelecionados = pFiltro.Selecionados;

            oitensSolicitacaoOrcamento.execute();

            return oitensSolicitacaoOrcamento;

        }

        /// <summary>
        /// True only when the contact has at least one complementary estimate and the user holds
        /// permission 97. Estimate authorisation must also not be required ('S'). Finally, either
        /// the general block-without-estimate flag is off, or the block flag for the resolved type
        /// (E, R, G or I) is off.
        /// </summary>
        public bool HabilitaOrcamentoComplementar(int empresa, int revenda, int contato, string tipoServico, int usuario)
        {
            OfiTipoServicoModulo mTipoServico = new OfiTipoServicoModulo();
            var mOficinaParametro = new OfiParametroModulo();

            // This call resolves the service type itself, and the same type is resolved again just
            // below for the parameter checks.
            List<string> lstorcamentos = OrcamentoComplementar(empresa, revenda, contato, tipoServico);
            bool reprotiPermitido = FuncoesGerais.PermissaoFuncao(usuario, 97);
            string tipoServicoSelecionado = mTipoServico.RetornaTipoServicoSelecionado(empresa, revenda, tipoServico);

            var ofiParametroRetorno = mOficinaParametro.RetornaDadosEspecificosOfiParametro(empresa, revenda);

            // Count > 1 discounts the single NULL row that the query's UNION adds. A null list,
            // meaning an unresolved type, counts as no estimates.
            if ((lstorcamentos != null && (lstorcamentos.Count > 1)) && reprotiPermitido)
            {
                if (ofiParametroRetorno.AutorizarOrcamento != 'S')
                {
                    // When the general block flag is not 'S', the service type does not matter.
                    if (ofiParametroRetorno.BloquearSemOrcamento != 'S')
                    {
                        return true;
                    }

                    // For example, with the general block flag set to 'S', type "E" and
                    // BloquearSemOrcamentoEXT set to 'N', the method returns true.
                    if (tipoServicoSelecionado == "E"
                        &&
                        ofiParametroRetorno.BloquearSemOrcamentoEXT != 'S')
                    {
                        return true;
                    }

                    if (tipoServicoSelecionado == "R"
                        &&
                        ofiParametroRetorno.BloquearSemOrcamentoREV != 'S')
                    {
                        return true;
                    }

                    if (tipoServicoSelecionado == "G"
                        &&
                        ofiParametroRetorno.BloquearSemOrcamentoGAR != 'S')
                    {

                        return true;
                    }

                    if (tipoServicoSelecionado == "I"
                        &&
                        ofiParametroRetorno.BloquearSemOrcamentoINT != 'S')
                    {
                        return true;
                    }
                }
            }

            // Reached when there is no estimate, no permission, estimate authorisation is
            // required, or every relevant block flag is 'S'.
            return false;
        }

    }
}
