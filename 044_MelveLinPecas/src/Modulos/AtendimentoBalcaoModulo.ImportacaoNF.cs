using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Reading an invoice (FAT_MOVIMENTO_CAPA) into the counter service: the invoice, the next item line and the
    /// additional data it brings.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        private const string CamposNotaFiscal = @"SELECT FMC.EMPRESA Empresa,
                                                         FMC.REVENDA Revenda,
                                                         FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                                         FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                                         FMC.TIPO_TRANSACAO TipoTransacao,
                                                         FMC.TIPO_TRANSACAO TipoTransacaoNF,
                                                         FMC.CONTADOR Contador,
                                                         FMC.FATOPERACAO FatOperacao,
                                                         FMC.SOMA_ICMS_RETIDO SomaIcmsRetido,
                                                         FMC.TOT_IPI TotIpi,
                                                         FMC.REGIME_ESPECIAL_ST RegimeEspecialSt,
                                                         FMC.VAL_EMBALAGEM ValorEmbalagem,
                                                         FMC.VAL_FRETE ValorFrete,
                                                         FMC.VAL_SEGURO ValorSeguro,
                                                         FMC.VAL_ENCARGOS_FINANCEIROS ValorEncFinanceiros,
                                                         FMC.STATUS Status,
                                                         FMC.TOT_NOTA_FISCAL TotalNotaFiscal,
                                                         FMC.DTA_DOCUMENTO DataDocumento,
                                                         FTT.SUBTIPO_TRANSACAO SubTipoTransacao,
                                                         FMC.NFE_CHAVE_ACESSO ChaveAcesso
                                                    FROM FAT_MOVIMENTO_CAPA FMC
                                                   INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) ";

        /// <summary>
        /// The entry invoice of the client the return refers to: number, series and client, entered on the given date
        /// (FAT_MOVIMENTO_CAPA.DTA_ENTRADA_SAIDA), of an entry transaction; the latest when several match; null when none.
        /// </summary>
        public NotaFiscalEntradaModel BuscaDadosNFEntrada(NotaFiscalEntradaRequest nf)
        {
            string sql = CamposNotaFiscal +
                         @" WHERE FMC.EMPRESA = :Empresa
                              AND FMC.REVENDA = :Revenda
                              AND FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                              AND FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                              AND FMC.CLIENTE = :Cliente
                              AND FMC.DTA_ENTRADA_SAIDA = :DataNotaFiscal
                              AND FTT.TIPO = 'E'
                            ORDER BY FMC.CONTADOR DESC";

            return DbContext.Obter<NotaFiscalEntradaModel>(sql, new { nf.Empresa, nf.Revenda, nf.NumeroNotaFiscal, nf.SerieNotaFiscal, nf.Cliente, DataNotaFiscal = nf.DataNotaFiscal.Date });
        }

        /// <summary>
        /// The invoice to import: number, series and transaction type of the request, of the client or supplier given
        /// (when above 0); the latest when several match; null when none.
        /// </summary>
        public NotaFiscalEntradaModel BuscaDadosNotaFiscal(DadosNFEntradaModel model)
        {
            string sql = CamposNotaFiscal +
                         @" WHERE FMC.EMPRESA = :Empresa
                              AND FMC.REVENDA = :Revenda
                              AND FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                              AND FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                              AND FMC.TIPO_TRANSACAO = :TipoTransacao" +
                         (model.FornecedorOuCliente > 0 ? " AND FMC.CLIENTE = :FornecedorOuCliente" : "") +
                         " ORDER BY FMC.CONTADOR DESC";

            return DbContext.Obter<NotaFiscalEntradaModel>(sql, new { model.Empresa, model.Revenda, model.NumeroNotaFiscal, model.SerieNotaFiscal, model.TipoTransacao, model.FornecedorOuCliente });
        }

        /// <summary>
        /// The last item line (ORDEM) of the service, 0 when it has none.
        /// </summary>
        public int ObterUltimaOrdemPecPecaBalcao(int empresa, int revenda, long contato)
        {
            const string sql = @"SELECT MAX(ORDEM)
                                   FROM PEC_PECA_BALCAO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND ATENDE_BALCAO = :contato";

            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato }) ?? 0;
        }

        /// <summary>
        /// The client of the contact (CAC_CONTATO.CLIENTE), 0 when none.
        /// </summary>
        public static int BuscaCodigoClientePeloContato(int empresa, int revenda, long contato)
        {
            const string sql = "SELECT CLIENTE FROM CAC_CONTATO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato";

            return new AtendimentoBalcaoModulo().DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato }) ?? 0;
        }

        /// <summary>
        /// The tax data of a stock item (PEC_ITEM_ESTOQUE): sale tax code, fiscal position, PIS/COFINS bases and origin.
        /// </summary>
        public DadosPecItemEstoque GetDadosPecItemEstoque(int empresa, int itemEstoque)
        {
            const string sql = @"SELECT EMPRESA Empresa,
                                        ITEM_ESTOQUE ItemEstoque,
                                        DES_ITEM_ESTOQUE DesItemEstoque,
                                        CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                                        POSICAO_FISCAL PosicaoFiscal,
                                        BASE_COFINS BaseCofins,
                                        ORIGEM_PECA OrigemPeca
                                   FROM PEC_ITEM_ESTOQUE
                                  WHERE EMPRESA = :empresa
                                    AND ITEM_ESTOQUE = :itemEstoque";

            return DbContext.Obter<DadosPecItemEstoque>(sql, new { empresa, itemEstoque });
        }

        /// <summary>
        /// The retained-ICMS settings of a fiscal operation code (FAT_CODFISCAL_OPERACAO).
        /// </summary>
        public AuxiliarFatCodFiscalOperacaoModel FatCodFiscalOperacao(int empresa, int revenda, int codFiscalOperacao)
        {
            const string sql = @"SELECT SOMA_ICMS_RETIDO_NOTA SomaIcmsRetidoNota,
                                        COALESCE(ICMS_RETIDO, 0) IcmsRetido
                                   FROM FAT_CODFISCAL_OPERACAO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CODFISCAL_OPERACAO = :codFiscalOperacao";

            return DbContext.Obter<AuxiliarFatCodFiscalOperacaoModel>(sql, new { empresa, revenda, codFiscalOperacao }) ?? new AuxiliarFatCodFiscalOperacaoModel();
        }

        /// <summary>
        /// Copies the packing, insurance, freight and charges of the imported invoice to the service's additional data
        /// (FAT_DADO_ADICIONAL, origin P), adding the row when there is none; with temFrete the freight is by the
        /// sender (FRETE_POR_CONTA 0).
        /// </summary>
        public void InsereValoresFatDadoAdicional(NotaFiscalEntradaModel nf, long contato, bool temFrete)
        {
            var parametros = new
            {
                nf.Empresa,
                nf.Revenda,
                Contato = contato,
                ValorFrete = nf.ValorFrete ?? 0,
                ValorSeguro = nf.ValorSeguro ?? 0,
                ValorEmbalagem = nf.ValorEmbalagem ?? 0,
                ValorEncFinanceiros = nf.ValorEncFinanceiros ?? 0,
                FretePorConta = temFrete ? "0" : null
            };

            const string sqlExiste = "SELECT COUNT(*) FROM FAT_DADO_ADICIONAL WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato AND ORIGEM = 'P'";

            string sql = DbContext.ObterScalar<int>(sqlExiste, parametros) == 0
                ? @"INSERT INTO FAT_DADO_ADICIONAL (EMPRESA, REVENDA, CONTATO, ORIGEM, VAL_FRETE, VAL_SEGURO, VAL_EMBALAGEM, VAL_ENCARGOS_FINANCEIROS, FRETE_POR_CONTA)
                    VALUES (:Empresa, :Revenda, :Contato, 'P', :ValorFrete, :ValorSeguro, :ValorEmbalagem, :ValorEncFinanceiros, :FretePorConta)"
                : @"UPDATE FAT_DADO_ADICIONAL
                       SET VAL_FRETE = :ValorFrete,
                           VAL_SEGURO = :ValorSeguro,
                           VAL_EMBALAGEM = :ValorEmbalagem,
                           VAL_ENCARGOS_FINANCEIROS = :ValorEncFinanceiros,
                           FRETE_POR_CONTA = COALESCE(:FretePorConta, FRETE_POR_CONTA)
                     WHERE EMPRESA = :Empresa
                       AND REVENDA = :Revenda
                       AND CONTATO = :Contato
                       AND ORIGEM = 'P'";

            DbContext.Execute(sql, parametros);
        }

        /// <summary>
        /// Adds "texto" and the value (two places) to the invoice note of the service's additional data
        /// (FAT_DADO_ADICIONAL.OBSERVACAO_CAPA_NOTA, origin P, at most 400 characters), adding the row when there is none.
        /// </summary>
        public void InsereObservacaoFatDadoAdicional(int empresa, int revenda, long contato, decimal valor, string texto)
        {
            const string sqlObservacao = "SELECT OBSERVACAO_CAPA_NOTA FROM FAT_DADO_ADICIONAL WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato AND ORIGEM = 'P'";
            const string sqlExiste = "SELECT COUNT(*) FROM FAT_DADO_ADICIONAL WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato AND ORIGEM = 'P'";

            bool existe = DbContext.ObterScalar<int>(sqlExiste, new { empresa, revenda, contato }) > 0;
            string atual = existe ? DbContext.ObterScalar<string>(sqlObservacao, new { empresa, revenda, contato }) : null;

            string observacao = (string.IsNullOrEmpty(atual) ? "" : atual + " ") + texto + valor.ToString("N2");
            if (observacao.Length > 400)
            {
                observacao = observacao.Substring(0, 400);
            }

            string sql = existe
                ? "UPDATE FAT_DADO_ADICIONAL SET OBSERVACAO_CAPA_NOTA = :observacao WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato AND ORIGEM = 'P'"
                : "INSERT INTO FAT_DADO_ADICIONAL (EMPRESA, REVENDA, CONTATO, ORIGEM, OBSERVACAO_CAPA_NOTA) VALUES (:empresa, :revenda, :contato, 'P', :observacao)";

            DbContext.Execute(sql, new { empresa, revenda, contato, observacao });
        }

        /// <summary>
        /// Marks (S) or unmarks (N) that the service refers to another, cancelled invoice (CAC_CONTATO.REFERE_OUTRA_NF, as
        /// the counter invoicing writes it); the contact of the improper cancellation is left as it is.
        /// </summary>
        public void AtualizaCheckBoxRefereNotaFiscalCancelada(AtualizaCheckBoxRefereNFCanceladaModel dados)
        {
            const string sql = @"UPDATE CAC_CONTATO
                                    SET REFERE_OUTRA_NF = :RefereOutraNotaFiscal
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato";

            DbContext.Execute(sql, new { dados.RefereOutraNotaFiscal, dados.Empresa, dados.Revenda, dados.Contato });
        }
    }
}
