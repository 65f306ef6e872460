using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// The CSTs (GER_CODIGO_TRIBUTACAO.CODIGO_CST) of the tax codes of the service's items, each once; the
        /// exemption reason is checked against them.
        /// </summary>
        public List<int> BuscaCSTReferenciaCruzada(int empresa, int revenda, long contato)
        {
            const string sql = @"SELECT DISTINCT GCT.CODIGO_CST
                                   FROM PEC_PECA_BALCAO PPB
                                  INNER JOIN GER_CODIGO_TRIBUTACAO GCT ON (GCT.EMPRESA = PPB.EMPRESA AND
                                                                           GCT.CODIGO_TRIBUTACAO = PPB.CODIGO_TRIBUTACAO)
                                  WHERE PPB.EMPRESA = :empresa
                                    AND PPB.REVENDA = :revenda
                                    AND PPB.ATENDE_BALCAO = :contato
                                    AND GCT.CODIGO_CST IS NOT NULL";

            return DbContext.ObterListaScalar<int>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// The entry CFOP check of a vehicle transfer to the branch the client stands for:
        /// 0 CFOP found or the check does not apply,
        /// 1 no CFOP found and the transfer entry invoice is blocked,
        /// 2 no CFOP found but the invoice is made and the closing warns.
        /// The destination's vehicle parameters for new (N) or used vehicles give the entry department and
        /// transaction type; the check applies, as for parts, only with a department and no transaction type.
        /// </summary>
        public int ValidaCFOPEntradaTransf(int cliente,
                                           int codigoTributacao,
                                           int empresa,
                                           int revenda,
                                           string novoUsado,
                                           string tipoTransacao)
        {
            EmpresaRevendaDestinoModel destino = GerRevendaModulo.BuscaEmpresaRevendaDestino(cliente);
            if (destino == null)
            {
                return 0;
            }

            const string sql = @"SELECT DEPTO_NF_ENTRADA_TRANSF_VN DeptoNfEntradaTransfVn,
                                        DEPTO_NF_ENTRADA_TRANSF_VU DeptoNfEntradaTransfVu,
                                        BLOQUEAR_NF_ENTRADA_TRANSF BloquearNfEntradaTransf,
                                        TIPO_TRANSACAO_ENTR_TRANSF_VN TipoTransacaoEntrTransfVn,
                                        TIPO_TRANSACAO_ENTR_TRANSF_VU TipoTransacaoEntrTransfVu
                                   FROM VEI_PARAMETRO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda";

            VeiParametroGeralModel dadosTransferencia = DbContext.Obter<VeiParametroGeralModel>(sql, new { empresa = destino.Empresa, revenda = destino.Revenda });
            if (dadosTransferencia == null)
            {
                return 0;
            }

            bool novo = novoUsado == "N";
            int departamentoEntrada = (novo ? dadosTransferencia.DeptoNfEntradaTransfVn : dadosTransferencia.DeptoNfEntradaTransfVu) ?? 0;
            string tipoTransacaoEntrada = novo ? dadosTransferencia.TipoTransacaoEntrTransfVn : dadosTransferencia.TipoTransacaoEntrTransfVu;

            if (!string.IsNullOrEmpty(tipoTransacaoEntrada) || departamentoEntrada <= 0)
            {
                return 0;
            }

            if (string.IsNullOrEmpty(FuncoesGerais.RetornaTipoTransacao(empresa, revenda, destino.Revenda, tipoTransacao)))
            {
                return 0;
            }

            int codTribut = FuncoesGerais.RetornaCodTributacao(empresa, revenda, tipoTransacao, codigoTributacao, cliente);
            // The destination sees the origin branch as its client.
            int clienteOrigem = new GerRevendaModulo().ObterRevendaCliente(empresa, revenda) ?? 0;
            int codFiscalOperacao = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(destino.Empresa, destino.Revenda, GerRetornaCodigoFiscalDeOperacao.AchaUFCliente(cliente), tipoTransacao, clienteOrigem, codTribut, "V", "", null);

            if (codFiscalOperacao == -1)
            {
                return (dadosTransferencia.BloquearNfEntradaTransf ?? 'N') == 'S' ? 1 : 2;
            }

            return 0;
        }

        /// <summary>
        /// Whether the item's discount needs an authorization, as the code of PEC_PECA_BALCAO.SOLICITACAO
        /// (PecPecaBalcaoModel.TipoSolicitacao): '1' over the limit of the item's discount group or economic lot,
        /// '2' over the user's limit, '3' a net price below cost; null when none applies.
        /// </summary>
        public static char? VerificaCondicaoSolicitacao(PecPecaBalcaoModel item)
        {
            double percentualDesconto = (double)(item.PerDesconto ?? 0);

            if (percentualDesconto > 0)
            {
                PecPrecosAuxiliar limiteItem = new PecParametroModulo().GetParametroConsisteDescontoLote(item.Empresa, item.Revenda)
                    ? PecAnalisaDescontoIndividual.ObtemPrecosLoteEconomico(item.Empresa, item.ItemEstoque)
                    : PecAnalisaDescontoIndividual.ObtemPrecosGrupoDesconto(item.Empresa, item.Revenda, item.ItemEstoque);

                // With no group or lot row the item sets no limit (100%), as ValidaAlteracaoPreco reads it.
                if (percentualDesconto > (limiteItem != null ? limiteItem.PercentualDescontoVenda : 100))
                {
                    return '1';
                }

                if (percentualDesconto > UsuariosModulo.MaximoPercentualDescontoUsuario(item.Usuario))
                {
                    return '2';
                }
            }

            if (item.Quantidade > 0 && (item.ValCusto ?? 0) > 0 && item.ValTotal / item.Quantidade < item.ValCusto)
            {
                return '3';
            }

            return null;
        }

        /// <summary>
        /// Writes one item of the service (PEC_PECA_BALCAO) from the selection: a new line when insereNovo (ORDEM =
        /// ContadorItem), else the stored line of ContadorItem. An item not edited in the selection screen
        /// (editadoNaSelPecaPai false) has its discount and tax details worked out here first (numeroDeOrdem is the
        /// selection they belong to). atualizaDescontoPeca keeps the stored description; commit commits the write at
        /// once. An item with an entry invoice (ItemNotaEntrada) is written with that invoice's taxation.
        /// </summary>
        public void GravarItem(SelPecaPaiInsereNaSelecaoModel dadosDoItem,
                               bool insereNovo = true,
                               bool editadoNaSelPecaPai = true,
                               char? tipoVenda = null,
                               int? numeroDeOrdem = null,
                               bool atualizaDescontoPeca = false,
                               bool commit = true)
        {
            bool usaMaisDeUmaTributacao = dadosDoItem.ItemNotaEntrada != null;

            if (!editadoNaSelPecaPai || dadosDoItem.detalhesDesconto?.impostos == null)
            {
                dadosDoItem.detalhesDesconto = selPecaPai.CalculaDetalhesDesconto(dadosDoItem, null, numeroDeOrdem, dadosDoItem.dadosDoItem.ContadorItem);
            }

            PecPecaBalcaoModel item = PreencheDadosAtendimentoBalcaoEdicao(dadosDoItem, insereNovo, tipoVenda, usaMaisDeUmaTributacao);

            if (insereNovo && BuscaItemAtendimento(item.Empresa, item.Revenda, item.AtendeBalcao, item.Ordem.Value) == null)
            {
                const string sqlInsert = @"INSERT INTO PEC_PECA_BALCAO
                                                  (EMPRESA, REVENDA, ATENDE_BALCAO, ITEM_ESTOQUE, ORDEM, QUANTIDADE, QTDE_DISPONIVEL,
                                                   VAL_DESCONTO, VAL_UNITARIO, VAL_TOTAL, TIPO_TRANSACAO, USUARIO)
                                           VALUES (:Empresa, :Revenda, :AtendeBalcao, :ItemEstoque, :Ordem, :Quantidade, :QtdeDisponivel,
                                                   :ValDesconto, :ValUnitario, :ValTotal, :TipoTransacao, :Usuario)";

                DbContext.Execute(sqlInsert, item, useNomePropriedadesParams: true, commit: commit);
            }

            DbContext.Execute(SqlUpdatePecPecaBalcao(item, false, usaMaisDeUmaTributacao, atualizaDescontoPeca), item, useNomePropriedadesParams: true, commit: commit);
        }

        /// <summary>
        /// Works the retained ICMS (ICMS ST) of every item of the service out again from the item as stored (the
        /// selection's tax calculation), or clears it with zeraIcmsRetido; gravaItens writes base and value to
        /// PEC_PECA_BALCAO, and somaIcmsRetido, when given, whether the invoice adds it (SOMA_ICMS_RETIDO).
        /// dadosOrigem gives the origin and user the items are worked out for (the counter service, 32, by default).
        /// </summary>
        public List<PecPecaBalcaoModel> RecalculaICMSRetido(int empresa,
                                                            int revenda,
                                                            long contato,
                                                            bool zeraIcmsRetido,
                                                            bool gravaItens,
                                                            IdentificadorBaseAtendimentoModel dadosOrigem = null,
                                                            ParametrosSelecaoPecasModel parametrosSelecao = null,
                                                            char? somaIcmsRetido = null)
        {
            List<PecPecaBalcaoModel> itens = GetPecasSelecionadas(empresa, revenda, contato);

            foreach (PecPecaBalcaoModel item in itens)
            {
                if (zeraIcmsRetido)
                {
                    item.BaseIcmsRetido = 0;
                    item.ValorIcmsRetido = 0;
                }
                else
                {
                    SelPecaPaiInsereNaSelecaoModel selecao = selPecaPai.SelecionaItemFromAtendimentoBalcao(new DadosIdentificacaoPecaModel
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Contato = contato,
                        Usuario = dadosOrigem?.Usuario ?? item.Usuario,
                        CodigoOrigem = dadosOrigem?.CodigoOrigem ?? 32,
                        ItemEstoque = item.ItemEstoque,
                        ContadorItem = item.Ordem
                    });

                    item.BaseIcmsRetido = (decimal)selecao.detalhesDesconto.impostos.IcmsRetido.Base;
                    item.ValorIcmsRetido = (decimal)selecao.detalhesDesconto.impostos.IcmsRetido.Valor;
                }

                if (somaIcmsRetido.HasValue)
                {
                    item.SomaIcmsRetido = somaIcmsRetido;
                }

                if (gravaItens)
                {
                    const string sql = @"UPDATE PEC_PECA_BALCAO
                                            SET BASE_ICMS_RETIDO = :BaseIcmsRetido,
                                                VALOR_ICMS_RETIDO = :ValorIcmsRetido,
                                                SOMA_ICMS_RETIDO = COALESCE(:SomaIcmsRetido, SOMA_ICMS_RETIDO)
                                          WHERE EMPRESA = :Empresa
                                            AND REVENDA = :Revenda
                                            AND ATENDE_BALCAO = :AtendeBalcao
                                            AND ITEM_ESTOQUE = :ItemEstoque
                                            AND ORDEM = :Ordem";

                    DbContext.Execute(sql, new
                    {
                        item.BaseIcmsRetido,
                        item.ValorIcmsRetido,
                        SomaIcmsRetido = item.SomaIcmsRetido?.ToString(),
                        item.Empresa,
                        item.Revenda,
                        item.AtendeBalcao,
                        item.ItemEstoque,
                        item.Ordem
                    });
                }
            }

            return itens;
        }

        /// <summary>
        /// The client of the service (CAC_CONTATO.CLIENTE), or clienteEmissaoNf when one above 0 is given, with the
        /// tax, credit and identification data the counter sale works with.
        /// </summary>
        public static DadosClienteAtendimentoBalcao BuscaDadosCliente(int empresa, int revenda, long contato, int clienteEmissaoNf = -1)
        {
            string sql = $@"SELECT FCL.CLIENTE Cliente,
                                   FCL.NOME NomeCliente,
                                   FCL.UF_ENTREGA UfEntrega,
                                   COALESCE(FPJ.INSCRICAO_ESTADUAL, CASE FCL.FISJUR WHEN 'J' THEN 'ISENTO' ELSE '' END) InscricaoEstadual,
                                   FPJ.INSCRICAO_SUFRAMA InscricaoSuframa,
                                   FPJ.CALCULA_PCC_PECAS CalculaPccPecas,
                                   FPJ.INCIDE_PIS_ST IncidePisST,
                                   FPJ.INCIDE_COFINS_ST IncideCofinsST,
                                   FPJ.INCIDE_CSLL IncideCsll,
                                   FPJ.VAL_BASE_PCC ValorBasePcc,
                                   COALESCE(FPJ.EH_ORGAO_PUBLICO, 'N') EhOrgaoPublico,
                                   COALESCE(FCL.PRODUTOR_RURAL, 'N') ProdutorRural,
                                   FCL.FISJUR FisicaJuridica,
                                   FCL.CATEGORIA Categoria,
                                   FCL.ICMS_COMO_DESCONTO IcmsComoDesconto,
                                   FCL.RETER_IR ReterIR,
                                   COALESCE(FCL.ENQUADRADO_NO_SIMPLES, 'N') EnquadradoNoSimples,
                                   CASE FCL.UF_ENTREGA WHEN 'MT' THEN COALESCE(FCL.PCT_CARGA_TRIB_MEDIA, 0) ELSE 0 END PctCargaTribMedia,
                                   FCL.RETEM_PIS_COFINS RetemPisCofins,
                                   COALESCE(FCL.BLOQUEIO_CREDITO, 0) BloqueioCredito,
                                   COALESCE(FCL.SITUACAO_CREDITO, 0) SituacaoCredito,
                                   FCL.LIMITE_CREDITO LimiteCredito,
                                   FCL.DATA_LIMITE_CREDITO DataLimiteCredito,
                                   FCL.CLIENTE_ESTRANGEIRO ClienteEstrangeiro,
                                   FPJ.CGC Cgc,
                                   FPF.CPF Cpf,
                                   COALESCE(FCL.COBRA_TAXA, 'N') CobraTaxa,
                                   COALESCE(FCL.CALCULA_ICMRET_VENDA_DE, 'N') CalculaIcmRetidoVendaDe,
                                   FGC.LIMITE_CREDITO LimiteGrupo,
                                   FGC.DATA_LIMITE_CREDITO_GRUPO DataLimiteCreditoGrupo,
                                   FGC.SITUACAO_CREDITO SituacaoCreditoGrupo,
                                   FGC.BLOQUEIO_CREDITO BloqueioCreditoGrupo,
                                   FGC.VALIDA_SIT_CAD ValidaSituacaoCadastro
                              FROM CAC_CONTATO CC
                             INNER JOIN FAT_CLIENTE FCL ON (FCL.CLIENTE = {(clienteEmissaoNf > 0 ? ":clienteEmissaoNf" : "CC.CLIENTE")})
                              LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FCL.CLIENTE)
                              LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FCL.CLIENTE)
                              LEFT OUTER JOIN FAT_GRUPO_CLIENTE FGC ON (FGC.GRUPO_CLIENTE = FCL.GRUPO_CLIENTE)
                             WHERE CC.EMPRESA = :empresa
                               AND CC.REVENDA = :revenda
                               AND CC.CONTATO = :contato";

            return new AtendimentoBalcaoModulo().DbContext.Obter<DadosClienteAtendimentoBalcao>(sql, new { empresa, revenda, contato, clienteEmissaoNf });
        }

        /// <summary>
        /// The amount and financial cost index of each payment term chosen for the service (OFI_FORMA_PAGAMENTO,
        /// origin 'P', with its FAT_CONDICAO_PAGAMENTO).
        /// </summary>
        public List<DadosPagamentoModel> ObterValoresFinanceirosCondicoesSelecionadas(DadosIdentificacaoAtendimentoModel dadosIdentificacao)
        {
            const string sql = @"SELECT OFP.VALOR ValorPagamento,
                                        FCP.INDICE_CUSTO_FINANC IndiceCustoFinanceiro
                                   FROM OFI_FORMA_PAGAMENTO OFP
                                  INNER JOIN FAT_CONDICAO_PAGAMENTO FCP ON (OFP.EMPRESA = FCP.EMPRESA AND
                                                                            OFP.CONDICAO = FCP.CONDICAO)
                                  WHERE OFP.EMPRESA = :Empresa
                                    AND OFP.REVENDA = :Revenda
                                    AND OFP.CONTATO = :Contato
                                    AND OFP.ORIGEM = 'P'";

            return DbContext.ObterLista<DadosPagamentoModel>(sql, new { dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato });
        }

        /// <summary>
        /// The invoice additional data (FAT_DADO_ADICIONAL) of the service for the origin.
        /// </summary>
        public FatDadosAdicionaisRateioModel GetFatDadoAdicional(int empresa, int revenda, long contato, string origem)
        {
            return FuncoesGerais.GetFatDadoAdicional(empresa, revenda, contato, origem);
        }

        /// <summary>
        /// The salesperson of the service (OFI_ATENDIMENTO.VENDEDOR) with the name FAT_VENDEDOR gives it; null when
        /// none is chosen.
        /// </summary>
        public static VendedorModel GetVendedorSelecionado(int empresa, int revenda, long contato)
        {
            const string sql = @"SELECT FV.VENDEDOR Vendedor,
                                        FV.NOME Nome
                                   FROM OFI_ATENDIMENTO ATE
                                  INNER JOIN FAT_VENDEDOR FV ON (FV.EMPRESA = ATE.EMPRESA AND
                                                                 FV.REVENDA = ATE.REVENDA AND
                                                                 FV.VENDEDOR = ATE.VENDEDOR)
                                  WHERE ATE.EMPRESA = :empresa
                                    AND ATE.REVENDA = :revenda
                                    AND ATE.CONTATO = :contato";

            return new AtendimentoBalcaoModulo().DbContext.Obter<VendedorModel>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// The client of the service (CAC_CONTATO.CLIENTE) with its home and work e-mail; null when the contact has
        /// no client.
        /// </summary>
        public static DadosEmailClienteBalcaoModel BuscaDadosEmailClienteBalcao(int empresa, int revenda, long contato)
        {
            const string sql = @"SELECT FC.CLIENTE Cliente,
                                        FC.NOME NomeCliente,
                                        FC.E_MAIL_CASA EmailCasa,
                                        FC.E_MAIL_TRABALHO EmailTrabalho
                                   FROM CAC_CONTATO CC
                                  INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
                                  WHERE CC.EMPRESA = :empresa
                                    AND CC.REVENDA = :revenda
                                    AND CC.CONTATO = :contato";

            return new AtendimentoBalcaoModulo().DbContext.Obter<DadosEmailClienteBalcaoModel>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// The additional values of the sale for the origin (FAT_DADO_ADICIONAL): freight, insurance, packaging and
        /// financial charges together; 0 without a row.
        /// </summary>
        public decimal CalculaValorAdicional(int empresa, int revenda, long contato, char origem)
        {
            FatDadosAdicionaisRateioModel dados = GetFatDadoAdicional(empresa, revenda, contato, origem.ToString());
            if (dados == null)
            {
                return 0;
            }

            return (dados.ValorFrete ?? 0) + (dados.ValorSeguro ?? 0) + (dados.ValorEmbalagem ?? 0) + (dados.ValorEncFinanceiros ?? 0);
        }

        /// <summary>
        /// The delivery address and phones of the client (FAT_CLIENTE); null when the client does not exist.
        /// </summary>
        public static DadosEnderecoEntregaModel BuscaDadosEnderecoCliente(int cliente)
        {
            const string sql = @"SELECT FC.LOGRADOURO_ENTREGA Logradouro,
                                        FC.COMPLEMENTO_ENTREGA Complemento,
                                        FC.BAIRRO_ENTREGA Bairro,
                                        FC.MUNICIPIO_ENTREGA Cidade,
                                        FC.UF_ENTREGA Uf,
                                        COALESCE(FC.CEP_ENTREGA, 0) Cep,
                                        FC.TELEFONE Telefone,
                                        FC.RAMAL Ramal,
                                        FC.DDD_TELEFONE DddTelefone,
                                        FC.CELULAR Celular,
                                        FC.DDD_CELULAR DddCelular
                                   FROM FAT_CLIENTE FC
                                  WHERE FC.CLIENTE = :cliente";

            return new AtendimentoBalcaoModulo().DbContext.Obter<DadosEnderecoEntregaModel>(sql, new { cliente });
        }

        /// <summary>
        /// The transaction type of the service with its subtype, name and valuation (FAT_TIPO_TRANSACAO): the one
        /// saved for the contact, else the one the selection finds for the origin (the counter, 32, by default) and
        /// the contact's client.
        /// </summary>
        public static TipoTransacaoModel GetTipoTransacaoEValorizacao(int empresa, int revenda, long contato, int? codigoOrigem = null)
        {
            string tipoTransacao = CacContatoModulo.ObterTipoTransacao(empresa, revenda, contato);

            if (string.IsNullOrEmpty(tipoTransacao))
            {
                int? codigoCliente = new PecPrecoCustoModulo().AchaCodigoCliente(empresa, revenda, contato);
                var configuracaoOrigem = new IdentificadorBaseAtendimentoModel { Empresa = empresa, Revenda = revenda, CodigoOrigem = codigoOrigem ?? 32 };
                tipoTransacao = new SelPecaPaiSelectionModulo().PesquisaTipoTransacao(configuracaoOrigem, contato, codigoCliente);
            }

            const string sql = @"SELECT TIPO_TRANSACAO TipoTransacao,
                                        SUBTIPO_TRANSACAO SubtipoTransacao,
                                        DES_TIPO_TRANSACAO DescricaoTipoTransacao,
                                        VALORIZACAO Valorizacao
                                   FROM FAT_TIPO_TRANSACAO
                                  WHERE TIPO_TRANSACAO = :tipoTransacao";

            return new AtendimentoBalcaoModulo().DbContext.Obter<TipoTransacaoModel>(sql, new { tipoTransacao });
        }
    }
}
