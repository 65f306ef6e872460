using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The cash desk the service goes to, the transaction change check and the return taxes tab of the counter service.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// The dealer's cash desks (FIN_CAIXA), the user's (GER_USUARIO_REVENDA.CAIXA) selected.
        /// </summary>
        public SelRegistro ListaCaixaAtendimento(int empresa, int revenda, long contato, int usuario)
        {
            int? caixa = DbContext.ObterScalar<int?>("SELECT CAIXA FROM GER_USUARIO_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND USUARIO = :usuario",
                new { empresa, revenda, usuario });

            return new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Caixa",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $"SELECT CAIXA, DES_CAIXA FROM FIN_CAIXA WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ORDER BY CAIXA",
                Colunas = new[] { "Caixa", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = caixa?.ToString() ?? ""
            };
        }

        /// <summary>
        /// Sets the cash desk of the user at the dealer (GER_USUARIO_REVENDA.CAIXA), the one the counter services go to.
        /// </summary>
        public void AlteraCaixa(CaixaAtendimentoModel caixa)
        {
            const string sql = @"UPDATE GER_USUARIO_REVENDA
                                    SET CAIXA = :Caixa
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND USUARIO = :Usuario";

            DbContext.Execute(sql, new { caixa.Caixa, caixa.Empresa, caixa.Revenda, caixa.Usuario });
        }

        /// <summary>
        /// Changes the transaction of the service (RealizaAlteracaoTransacao) unless the new one is a return (subtype D),
        /// which needs the entry invoice returned: then AlteracaoTransacaoSucesso is false and the change goes through
        /// AlteraTransacaoComNFEntrada. The flags tell the screen what the new transaction allows.
        /// </summary>
        public DadosRetornoTransacaoModel ValidaAlteracoesTransacao(ResultadoSelRegistroTransacao transacao)
        {
            TipoTransacaoDetalhe detalhe = BuscaDadosTransacao(transacao.TipoTransacao);
            if (detalhe == null)
            {
                throw new BeltaroException($"Tipo de transação [{transacao.TipoTransacao}] não cadastrado.", "", null, CodigoStatusWarning);
            }

            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(transacao.Empresa, transacao.Revenda, transacao.Contato, false);

            DadosRetornoTransacaoModel retorno = RetornoTransacao(detalhe);

            if (detalhe.SubTipoTransacao == 'D')
            {
                retorno.AlteracaoTransacaoSucesso = false;
                retorno.Mensagem = $"Transação [{transacao.TipoTransacao}] é de devolução. Informe a nota fiscal de entrada a devolver.";
                return retorno;
            }

            RealizaAlteracaoTransacao(transacao);
            retorno.AlteracaoTransacaoSucesso = true;
            retorno.Mensagem = string.Format("{0} alterado com sucesso!", "Transação");
            return retorno;
        }

        /// <summary>
        /// What the screen allows with the transaction: a return (subtype D) shows the return taxes tab and takes no
        /// discount or value edition; the IPI button follows IPI_VENDA and the order button NOTA_ORDEM.
        /// </summary>
        private static DadosRetornoTransacaoModel RetornoTransacao(TipoTransacaoDetalhe detalhe)
        {
            bool devolucao = detalhe.SubTipoTransacao == 'D';
            return new DadosRetornoTransacaoModel
            {
                AbaImpostosDaDevolucaoVisible = devolucao,
                DescontoIndividualVisible = !devolucao,
                EdicaoValorDisabled = devolucao,
                EdicaoPercentualDisabled = devolucao,
                StatusBotaoAlterarIpi = detalhe.IpiVenda == 'S',
                StatusBotaoEnvioOuRetornoOrdem = detalhe.NotaOrdem == 'S'
            };
        }

        /// <summary>
        /// Changes the transaction of the service to the return one after checking the client's entry invoice it
        /// refers to (BuscaDadosNFEntrada) exists.
        /// </summary>
        public DadosRetornoTransacaoModel AlteraTransacaoComNFEntrada(NotaFiscalEntradaRequest nf)
        {
            return AlteraTransacao(nf, false, null);
        }

        /// <summary>
        /// Changes the transaction of the service with the client's entry invoice it refers to; with referenciaItens
        /// the items of the service take the reference of the invoice lines chosen ("stock item;line" separated by
        /// commas), matched by stock item.
        /// </summary>
        public DadosRetornoTransacaoModel AlteraTransacao(NotaFiscalEntradaRequest nf, bool referenciaItens, string selecionadosMovimentaItem)
        {
            TipoTransacaoDetalhe detalhe = BuscaDadosTransacao(nf.TipoTransacao);
            if (detalhe == null)
            {
                throw new BeltaroException($"Tipo de transação [{nf.TipoTransacao}] não cadastrado.", "", null, CodigoStatusWarning);
            }

            NotaFiscalEntradaModel nota = BuscaDadosNFEntrada(nf);
            if (nota == null)
            {
                throw new BeltaroException($"Nota fiscal de entrada [{nf.NumeroNotaFiscal}/{nf.SerieNotaFiscal}] do cliente [{nf.Cliente}] não encontrada.", "", null, CodigoStatusWarning);
            }

            if (CacContatoModulo.ObterTipoTransacao(nf.Empresa, nf.Revenda, nf.Contato) != nf.TipoTransacao)
            {
                RealizaAlteracaoTransacao(nf);
            }

            if (referenciaItens && !string.IsNullOrWhiteSpace(selecionadosMovimentaItem))
            {
                const string sql = @"UPDATE PEC_PECA_BALCAO
                                        SET EMPRESA_NOTA_FISCAL_E = :EmpresaNf,
                                            REVENDA_NOTA_FISCAL_E = :RevendaNf,
                                            NUMERO_NOTA_FISCAL_E = :NumeroNotaFiscal,
                                            SERIE_NOTA_FISCAL_E = :SerieNotaFiscal,
                                            TIPO_TRANSACAO_E = :TipoTransacaoNf,
                                            CONTADOR_E = :Contador,
                                            ORDEM_ITEM_NF_E = :ordemNf,
                                            NFE_CHAVE_ACESSO = :ChaveAcesso
                                      WHERE EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND ATENDE_BALCAO = :Contato
                                        AND ITEM_ESTOQUE = :itemEstoque";

                foreach (string registro in selecionadosMovimentaItem.Split(',', System.StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] campos = registro.Split(';');
                    if (campos.Length < 2 || !int.TryParse(campos[0], out int itemEstoque) || !int.TryParse(campos[1], out int ordemNf))
                    {
                        continue;
                    }

                    DbContext.Execute(sql, new
                    {
                        EmpresaNf = nota.Empresa,
                        RevendaNf = nota.Revenda,
                        nota.NumeroNotaFiscal,
                        nota.SerieNotaFiscal,
                        TipoTransacaoNf = nota.TipoTransacao,
                        nota.Contador,
                        ordemNf,
                        nota.ChaveAcesso,
                        nf.Empresa,
                        nf.Revenda,
                        nf.Contato,
                        itemEstoque
                    });
                }
            }

            DadosRetornoTransacaoModel retorno = RetornoTransacao(detalhe);
            retorno.AlteracaoTransacaoSucesso = true;
            retorno.Mensagem = string.Format("{0} alterado com sucesso!", "Transação");
            return retorno;
        }

        /// <summary>
        /// The items of the service with the taxes of the return, shown when the transaction is a return (subtype D).
        /// </summary>
        public DadosAbaImpostosDaDevolucaoModel ObterListaAbaImpostosDaDevolucao(int empresa, int revenda, long contato, string transacao)
        {
            bool devolucao = BuscaDadosTransacao(transacao)?.SubTipoTransacao == 'D';

            return new DadosAbaImpostosDaDevolucaoModel
            {
                AbaVisivel = devolucao,
                Lista = devolucao ? GetPecasSelecionadas(empresa, revenda, contato) : new List<PecPecaBalcaoModel>(),
                Hint = "Informe os impostos da nota fiscal de entrada devolvida para cada item."
            };
        }

        /// <summary>
        /// Writes the taxes of the return given for an item (the IPI base with the IPI added, as the return tab keeps
        /// it) and brings the totals up to date.
        /// </summary>
        public void AlteraAbaImpostosDaDevolucao(PecPecaBalcaoModel model)
        {
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(model.Empresa, model.Revenda, model.AtendeBalcao, false);
            DbContext.Execute(SqlUpdatePecPecaBalcao(model, true), model, useNomePropriedadesParams: true);
            Totaliza(model.Empresa, model.Revenda, model.AtendeBalcao);
        }
    }
}
