/*
 * Reads and writes one table of per-dealer stock rows for parts, each row keyed by company, dealer
 * and stock item, through the shared DbContext. Full-row reads, inserts and updates share one
 * column list that maps each SQL column to a model property, and every keyed statement appends the
 * same WHERE clause. Narrow updates go through a private helper that adds the three key parameters
 * to the values of each call. Quantity movements and cost lookups are handed on to
 * MovimentaItemModulo. Every method takes an optional transaction and passes it down, so several
 * calls can run as one unit when the caller supplies one.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Estoque do item na revenda (PEC_ITEM_REVENDA): o registro, as quantidades por situação
    /// (contábil, pedida, reservada para a oficina, em negociação, alocada, orçada...), o valor
    /// do estoque e as locações. As movimentações de quantidade passam por MovimentaItemModulo.
    /// </summary>
    public partial class PecItemRevendaModulo : BaseModulo, IPecItemRevendaModulo
    {
        /// <summary>
        /// Each alias must match a property name of PecItemRevendaModel exactly, because the mapper
        /// fills properties by alias; QTD_NEGOCIACAO_FULFILLMEN maps to QtdFulfillmentNeg, not to a
        /// name built from the column. Keep this list, the INSERT column and value lists and the
        /// UPDATE SET list in step: a column added to one but not the others is silently left
        /// unread or unwritten.
        /// </summary>
        private const string SelectItemRevenda = @"SELECT
                   EMPRESA Empresa,
                   REVENDA Revenda,
                   ITEM_ESTOQUE ItemEstoque,
                   CLASS_ABC ClassAbc,
                   CLASS_XYZ ClassXyz,
                   LOCACAO_ZONA LocacaoZona,
                   LOCACAO_RUA LocacaoRua,
                   LOCACAO_ESTANTE LocacaoEstante,
                   LOCACAO_PRATELEIRA LocacaoPrateleira,
                   LOCACAO_NUMERO LocacaoNumero,
                   DTA_SAIDA DtaSaida,
                   DTA_ULT_ENTRADA DtaUltEntrada,
                   QTD_ULT_ENTRADA QtdUltEntrada,
                   CUS_ULT_ENTRADA CusUltEntrada,
                   DTA_ULT_COMPRA DtaUltCompra,
                   QTD_ULT_COMPRA QtdUltCompra,
                   CUS_ULT_COMPRA CusUltCompra,
                   DEMANDA_MES DemandaMes,
                   DEMANDA_MEDIA DemandaMedia,
                   DEMANDA_AJUSTADA DemandaAjustada,
                   DEMANDA_BALCAO DemandaBalcao,
                   DEMANDA_OFICINA DemandaOficina,
                   DEMANDA_TELEMARK DemandaTelemark,
                   OCORRENCIA_VENDAS OcorrenciaVendas,
                   VAL_ESTOQUE ValEstoque,
                   QTD_CONTABIL QtdContabil,
                   QTD_PEDIDA QtdPedida,
                   QTD_RES_OFICINA QtdResOficina,
                   QTD_NEGOCIACAO QtdNegociacao,
                   QTD_ALOCADA QtdAlocada,
                   QTD_ORCADA QtdOrcada,
                   QTD_LITIGIO QtdLitigio,
                   QTD_TRANSITO QtdTransito,
                   QTD_TERCEIROS QtdTerceiros,
                   QTD_CONFERENCIA QtdConferencia,
                   QTD_COMPROMETIDA QtdComprometida,
                   QTD_FABRICACAO QtdFabricacao,
                   VAL_EST_MOEDA1 ValEstMoeda1,
                   VAL_EST_MOEDA2 ValEstMoeda2,
                   VAL_EST_MOEDA3 ValEstMoeda3,
                   SITUACAO_ITEM SituacaoItem,
                   DTA_ULT_ALTERACAO DtaUltAlteracao,
                   BASE_ICMS_RETIDO BaseIcmsRetido,
                   TIPO_BLOQUEIO TipoBloqueio,
                   DTA_PRIM_ENTRADA DtaPrimEntrada,
                   TIPO_PRIM_ENTRADA TipoPrimEntrada,
                   TIPO_FABRICACAO TipoFabricacao,
                   ORDEM_TRANSACAO OrdemTransacao,
                   TAXA_ESGOTAMENTO TaxaEsgotamento,
                   QTD_RESERVA QtdReserva,
                   PONTO_REPOSICAO PontoReposicao,
                   ESTOQUE_MEDIO EstoqueMedio,
                   ESTOQUE_MAXIMO EstoqueMaximo,
                   DTA_PRIM_SAIDA DtaPrimSaida,
                   LOCACAO_ZONA_A LocacaoZonaA,
                   LOCACAO_RUA_A LocacaoRuaA,
                   LOCACAO_ESTANTE_A LocacaoEstanteA,
                   LOCACAO_PRATELEIRA_A LocacaoPrateleiraA,
                   LOCACAO_NUMERO_A LocacaoNumeroA,
                   VAL_ESTOQUE_SEM_ICMSRET ValEstoqueSemIcmsret,
                   PCT_MARGEM_LUCRO PctMargemLucro,
                   DTA_ENVIO_VOLVO DtaEnvioVolvo,
                   VAL_ICMS_RETIDO ValIcmsRetido,
                   COD_ITEM_TRANSFERENCIA CodItemTransferencia,
                   CODIGO_FCI CodigoFci,
                   PRC_IMPORTACAO_CI PrcImportacaoCi,
                   QTD_PERTENCE_TERCEIROS QtdPertenceTerceiros,
                   QTD_BOUTIQUE QtdBoutique,
                   QTD_NEGOCIACAO_BOUTIQUE QtdNegociacaoBoutique,
                   QTD_FULFILLMENT QtdFulfillment,
                   QTD_NEGOCIACAO_FULFILLMEN QtdFulfillmentNeg,
                   QTD_ENTREGA_FUTURA QtdEntregaFutura,
                   QTD_VENDA_FUTURA QtdVendaFutura,
                   QTD_ORDEM QtdOrdem,
                   ENVIADO_DATALAKE EnviadoDatalake,
                   DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
                   QTDE_REPOS_ATUAL_AUTOPART_VW QtdeReposAtualAutopartVw,
                   VAL_ESTOQUE_TERCEIROS ValEstoqueTerceiros,
                   INTEGRA_ECOMMERCE IntegraEcommerce,
                   ESTOQUE_IDEAL_MAD_FIXO_TOY EstoqueIdealMadFixoToy,
                   AGRUPO_ITEM AgrupoItem,
                   DTA_ESTOQUE_ALTERADO DtaEstoqueAlterado,
                   CODIGO_ITEM_ALVODOR CodigoItemAlvodor,
                   VAL_FRETE_ECOMMERCE ValFreteEcommerce,
                   NIVEL_MAXIMO NivelMaximo,
                   NIVEL_MINIMO NivelMinimo,
                   DSM_ENVIO_LOCACAO DsmEnvioLocacao,
                   QTD_MOV_INTERNA QtdMovInterna,
                   DSM_ENVIO_CORRECAO DsmEnvioCorrecao,
                   NOME_INTEGRACAO NomeIntegracao,
                   INTEGRACAO Integracao,
                   INTEGRADO Integrado,
                   SALDO_MINIMO SaldoMinimo
              FROM PEC_ITEM_REVENDA";

        /// <summary>
        /// Starts with a line break so it can be appended straight after "FROM PEC_ITEM_REVENDA" or
        /// after a SET list. Every statement that uses it must bind the Empresa, Revenda and
        /// ItemEstoque parameters, and together they pick out at most one row of the table.
        /// </summary>
        private const string WhereChave = @"
             WHERE EMPRESA = :Empresa
               AND REVENDA = :Revenda
               AND ITEM_ESTOQUE = :ItemEstoque";

        /// <summary>
        /// Leaves the choice of DbContext to BaseModulo's parameterless constructor.
        /// </summary>
        public PecItemRevendaModulo() : base()
        {
        }

        /// <summary>
        /// The given DbContext is the one later handed to MovimentaItemModulo and FuncoesGerais, so
        /// their statements run through the same context as this module's.
        /// </summary>
        public PecItemRevendaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #region Registro

        /// <summary>
        /// The anonymous object carries only the three key fields, named to match the :Empresa,
        /// :Revenda and :ItemEstoque parameters of WhereChave; other properties of
        /// identificadorRegistro are ignored.
        /// </summary>
        public PecItemRevendaModel ObterRegistroPecItemRevenda(PecItemRevendaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Obter maps the first row into PecItemRevendaModel through the aliases of
            // SelectItemRevenda.
            return DbContext.Obter<PecItemRevendaModel>(SelectItemRevenda + WhereChave,
                new { identificadorRegistro.Empresa, identificadorRegistro.Revenda, identificadorRegistro.ItemEstoque }, transaction);
        }

        /// <summary>
        /// Convenience overload for callers that hold the key as three integers; it builds the base
        /// model and reuses the query above.
        /// </summary>
        public PecItemRevendaModel ObterRegistroPecItemRevenda(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Builds only the key, so exactly the same SQL and parameters are used as in the model
            // overload.
            return ObterRegistroPecItemRevenda(new PecItemRevendaBaseModel { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
        }

        /// <summary>
        /// O registro do item na revenda; null quando o item não tem estoque na revenda.
        /// </summary>
        public PecItemRevendaModel ObterItemRevenda(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Same query as ObterRegistroPecItemRevenda; both names give the same result for the
            // same key.
            return ObterRegistroPecItemRevenda(empresa, revenda, itemEstoque, transaction);
        }

        /// <summary>
        /// Registro novo, ainda não gravado, com os valores iniciais do item na revenda (quantidades
        /// zeradas, locação A/1/1/A/1, situação ativa).
        /// </summary>
        public PecItemRevendaModel InicializaItemRevenda(int empresa, int revenda, int itemEstoque)
        {
            // The model's three-argument constructor supplies the starting values; this method
            // adds nothing to them, and the caller still has to call CriaRegistroPecItemRevenda to
            // store the row.
            return new PecItemRevendaModel(empresa, revenda, itemEstoque);
        }

        /// <summary>
        /// Grava o registro do item na revenda. Com verificaExistente, um registro que já existe
        /// com a mesma chave é mantido e nada é gravado. Com o identificador do atendimento, a
        /// inclusão fica no log de alterações de cadastro em nome do usuário dele.
        /// </summary>
        public string CriaRegistroPecItemRevenda(PecItemRevendaModel registro, IdentificadorBaseAtendimentoModel identificadorAtendimento = null,
                                                 IDbTransaction transaction = null, bool verificaExistente = false)
        {
            // The existence check runs only when verificaExistente is true; without it a duplicate
            // key reaches the INSERT and the database's own behaviour decides the outcome. Passing
            // the same transaction lets the check see rows inserted earlier in that transaction.
            if (verificaExistente && ObterRegistroPecItemRevenda(registro.Empresa, registro.Revenda, registro.ItemEstoque, transaction) != null)
            {
                // Callers tell the outcome apart by these returned strings, so changing the text
                // changes their behaviour wherever they compare it.
                return "Registro já existente";
            }

            // Set before the INSERT so the stored row and the log entry below carry the same
            // modification time; this overwrites any value the caller put in registro.
            registro.DtaUltAlteracao = DateTime.Now;

            // Dapper binds each :Name from the registro property of the same name, so every value
            // here needs a matching property on PecItemRevendaModel, including QtdFulfillmentNeg
            // for QTD_NEGOCIACAO_FULFILLMEN.
            const string sql = @"INSERT INTO PEC_ITEM_REVENDA (
                   EMPRESA,
                   REVENDA,
                   ITEM_ESTOQUE,
                   CLASS_ABC,
                   CLASS_XYZ,
                   LOCACAO_ZONA,
                   LOCACAO_RUA,
                   LOCACAO_ESTANTE,
                   LOCACAO_PRATELEIRA,
                   LOCACAO_NUMERO,
                   DTA_SAIDA,
                   DTA_ULT_ENTRADA,
                   QTD_ULT_ENTRADA,
                   CUS_ULT_ENTRADA,
                   DTA_ULT_COMPRA,
                   QTD_ULT_COMPRA,
                   CUS_ULT_COMPRA,
                   DEMANDA_MES,
                   DEMANDA_MEDIA,
                   DEMANDA_AJUSTADA,
                   DEMANDA_BALCAO,
                   DEMANDA_OFICINA,
                   DEMANDA_TELEMARK,
                   OCORRENCIA_VENDAS,
                   VAL_ESTOQUE,
                   QTD_CONTABIL,
                   QTD_PEDIDA,
                   QTD_RES_OFICINA,
                   QTD_NEGOCIACAO,
                   QTD_ALOCADA,
                   QTD_ORCADA,
                   QTD_LITIGIO,
                   QTD_TRANSITO,
                   QTD_TERCEIROS,
                   QTD_CONFERENCIA,
                   QTD_COMPROMETIDA,
                   QTD_FABRICACAO,
                   VAL_EST_MOEDA1,
                   VAL_EST_MOEDA2,
                   VAL_EST_MOEDA3,
                   SITUACAO_ITEM,
                   DTA_ULT_ALTERACAO,
                   BASE_ICMS_RETIDO,
                   TIPO_BLOQUEIO,
                   DTA_PRIM_ENTRADA,
                   TIPO_PRIM_ENTRADA,
                   TIPO_FABRICACAO,
                   ORDEM_TRANSACAO,
                   TAXA_ESGOTAMENTO,
                   QTD_RESERVA,
                   PONTO_REPOSICAO,
                   ESTOQUE_MEDIO,
                   ESTOQUE_MAXIMO,
                   DTA_PRIM_SAIDA,
                   LOCACAO_ZONA_A,
                   LOCACAO_RUA_A,
                   LOCACAO_ESTANTE_A,
                   LOCACAO_PRATELEIRA_A,
                   LOCACAO_NUMERO_A,
                   VAL_ESTOQUE_SEM_ICMSRET,
                   PCT_MARGEM_LUCRO,
                   DTA_ENVIO_VOLVO,
                   VAL_ICMS_RETIDO,
                   COD_ITEM_TRANSFERENCIA,
                   CODIGO_FCI,
                   PRC_IMPORTACAO_CI,
                   QTD_PERTENCE_TERCEIROS,
                   QTD_BOUTIQUE,
                   QTD_NEGOCIACAO_BOUTIQUE,
                   QTD_FULFILLMENT,
                   QTD_NEGOCIACAO_FULFILLMEN,
                   QTD_ENTREGA_FUTURA,
                   QTD_VENDA_FUTURA,
                   QTD_ORDEM,
                   ENVIADO_DATALAKE,
                   DTA_ENVIADO_DATALAKE,
                   QTDE_REPOS_ATUAL_AUTOPART_VW,
                   VAL_ESTOQUE_TERCEIROS,
                   INTEGRA_ECOMMERCE,
                   ESTOQUE_IDEAL_MAD_FIXO_TOY,
                   AGRUPO_ITEM,
                   DTA_ESTOQUE_ALTERADO,
                   CODIGO_ITEM_ALVODOR,
                   VAL_FRETE_ECOMMERCE,
                   NIVEL_MAXIMO,
                   NIVEL_MINIMO,
                   DSM_ENVIO_LOCACAO,
                   QTD_MOV_INTERNA,
                   DSM_ENVIO_CORRECAO,
                   NOME_INTEGRACAO,
                   INTEGRACAO,
                   INTEGRADO,
                   SALDO_MINIMO)
            VALUES (
                   :Empresa,
                   :Revenda,
                   :ItemEstoque,
                   :ClassAbc,
                   :ClassXyz,
                   :LocacaoZona,
                   :LocacaoRua,
                   :LocacaoEstante,
                   :LocacaoPrateleira,
                   :LocacaoNumero,
                   :DtaSaida,
                   :DtaUltEntrada,
                   :QtdUltEntrada,
                   :CusUltEntrada,
                   :DtaUltCompra,
                   :QtdUltCompra,
                   :CusUltCompra,
                   :DemandaMes,
                   :DemandaMedia,
                   :DemandaAjustada,
                   :DemandaBalcao,
                   :DemandaOficina,
                   :DemandaTelemark,
                   :OcorrenciaVendas,
                   :ValEstoque,
                   :QtdContabil,
                   :QtdPedida,
                   :QtdResOficina,
                   :QtdNegociacao,
                   :QtdAlocada,
                   :QtdOrcada,
                   :QtdLitigio,
                   :QtdTransito,
                   :QtdTerceiros,
                   :QtdConferencia,
                   :QtdComprometida,
                   :QtdFabricacao,
                   :ValEstMoeda1,
                   :ValEstMoeda2,
                   :ValEstMoeda3,
                   :SituacaoItem,
                   :DtaUltAlteracao,
                   :BaseIcmsRetido,
                   :TipoBloqueio,
                   :DtaPrimEntrada,
                   :TipoPrimEntrada,
                   :TipoFabricacao,
                   :OrdemTransacao,
                   :TaxaEsgotamento,
                   :QtdReserva,
                   :PontoReposicao,
                   :EstoqueMedio,
                   :EstoqueMaximo,
                   :DtaPrimSaida,
                   :LocacaoZonaA,
                   :LocacaoRuaA,
                   :LocacaoEstanteA,
                   :LocacaoPrateleiraA,
                   :LocacaoNumeroA,
                   :ValEstoqueSemIcmsret,
                   :PctMargemLucro,
                   :DtaEnvioVolvo,
                   :ValIcmsRetido,
                   :CodItemTransferencia,
                   :CodigoFci,
                   :PrcImportacaoCi,
                   :QtdPertenceTerceiros,
                   :QtdBoutique,
                   :QtdNegociacaoBoutique,
                   :QtdFulfillment,
                   :QtdFulfillmentNeg,
                   :QtdEntregaFutura,
                   :QtdVendaFutura,
                   :QtdOrdem,
                   :EnviadoDatalake,
                   :DtaEnviadoDatalake,
                   :QtdeReposAtualAutopartVw,
                   :ValEstoqueTerceiros,
                   :IntegraEcommerce,
                   :EstoqueIdealMadFixoToy,
                   :AgrupoItem,
                   :DtaEstoqueAlterado,
                   :CodigoItemAlvodor,
                   :ValFreteEcommerce,
                   :NivelMaximo,
                   :NivelMinimo,
                   :DsmEnvioLocacao,
                   :QtdMovInterna,
                   :DsmEnvioCorrecao,
                   :NomeIntegracao,
                   :Integracao,
                   :Integrado,
                   :SaldoMinimo)";

            // Execute returns the number of rows affected; zero or less means nothing was
            // inserted, and the method then stops before writing any log.
            if (DbContext.Execute(sql, registro, transaction) <= 0)
            {
                // Returned without an exception, so callers must inspect the string to notice the
                // failure.
                return "Nenhum registro foi gravado";
            }

            // The log is written only when an attendance identifier is passed;
            // CriaNovoRegistroSaldoMinimo passes null and so inserts without a log entry.
            if (identificadorAtendimento != null)
            {
                // The call passes "I" with the table name, a key text joined by hyphens (company
                // 1, dealer 2, item 345 gives "1-2-345"), a freshly built empty model as the
                // before state and registro as the after state, all in the same transaction as the
                // INSERT.
                new FuncoesGerais(DbContext).GravaLogAlteracao(registro.Empresa, registro.Revenda, "I", "PEC_ITEM_REVENDA",
                    $"{registro.Empresa}-{registro.Revenda}-{registro.ItemEstoque}", new PecItemRevendaModel(), registro, transaction);
            }

            // Reached only after a successful insert and, when requested, the log call.
            return "Registro gravado com sucesso";
        }

        /// <summary>
        /// Altera o registro achado pela chave do identificador; a chave também pode mudar.
        /// </summary>
        public string AlteraRegistroPecItemRevenda(PecItemRevendaModel registro, PecItemRevendaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The new time is written into the caller's model, so after the call registro holds
            // the value that was stored.
            registro.DtaUltAlteracao = DateTime.Now;

            // The SET list also rewrites EMPRESA, REVENDA and ITEM_ESTOQUE from registro, while
            // the row is found by the :Original parameters; when the two keys are equal the key
            // columns keep their values, and when they differ the row is moved to the new key.
            const string sql = @"UPDATE PEC_ITEM_REVENDA SET
                   EMPRESA = :Empresa,
                   REVENDA = :Revenda,
                   ITEM_ESTOQUE = :ItemEstoque,
                   CLASS_ABC = :ClassAbc,
                   CLASS_XYZ = :ClassXyz,
                   LOCACAO_ZONA = :LocacaoZona,
                   LOCACAO_RUA = :LocacaoRua,
                   LOCACAO_ESTANTE = :LocacaoEstante,
                   LOCACAO_PRATELEIRA = :LocacaoPrateleira,
                   LOCACAO_NUMERO = :LocacaoNumero,
                   DTA_SAIDA = :DtaSaida,
                   DTA_ULT_ENTRADA = :DtaUltEntrada,
                   QTD_ULT_ENTRADA = :QtdUltEntrada,
                   CUS_ULT_ENTRADA = :CusUltEntrada,
                   DTA_ULT_COMPRA = :DtaUltCompra,
                   QTD_ULT_COMPRA = :QtdUltCompra,
                   CUS_ULT_COMPRA = :CusUltCompra,
                   DEMANDA_MES = :DemandaMes,
                   DEMANDA_MEDIA = :DemandaMedia,
                   DEMANDA_AJUSTADA = :DemandaAjustada,
                   DEMANDA_BALCAO = :DemandaBalcao,
                   DEMANDA_OFICINA = :DemandaOficina,
                   DEMANDA_TELEMARK = :DemandaTelemark,
                   OCORRENCIA_VENDAS = :OcorrenciaVendas,
                   VAL_ESTOQUE = :ValEstoque,
                   QTD_CONTABIL = :QtdContabil,
                   QTD_PEDIDA = :QtdPedida,
                   QTD_RES_OFICINA = :QtdResOficina,
                   QTD_NEGOCIACAO = :QtdNegociacao,
                   QTD_ALOCADA = :QtdAlocada,
                   QTD_ORCADA = :QtdOrcada,
                   QTD_LITIGIO = :QtdLitigio,
                   QTD_TRANSITO = :QtdTransito,
                   QTD_TERCEIROS = :QtdTerceiros,
                   QTD_CONFERENCIA = :QtdConferencia,
                   QTD_COMPROMETIDA = :QtdComprometida,
                   QTD_FABRICACAO = :QtdFabricacao,
                   VAL_EST_MOEDA1 = :ValEstMoeda1,
                   VAL_EST_MOEDA2 = :ValEstMoeda2,
                   VAL_EST_MOEDA3 = :ValEstMoeda3,
                   SITUACAO_ITEM = :SituacaoItem,
                   DTA_ULT_ALTERACAO = :DtaUltAlteracao,
                   BASE_ICMS_RETIDO = :BaseIcmsRetido,
                   TIPO_BLOQUEIO = :TipoBloqueio,
                   DTA_PRIM_ENTRADA = :DtaPrimEntrada,
                   TIPO_PRIM_ENTRADA = :TipoPrimEntrada,
                   TIPO_FABRICACAO = :TipoFabricacao,
                   ORDEM_TRANSACAO = :OrdemTransacao,
                   TAXA_ESGOTAMENTO = :TaxaEsgotamento,
                   QTD_RESERVA = :QtdReserva,
                   PONTO_REPOSICAO = :PontoReposicao,
                   ESTOQUE_MEDIO = :EstoqueMedio,
                   ESTOQUE_MAXIMO = :EstoqueMaximo,
                   DTA_PRIM_SAIDA = :DtaPrimSaida,
                   LOCACAO_ZONA_A = :LocacaoZonaA,
                   LOCACAO_RUA_A = :LocacaoRuaA,
                   LOCACAO_ESTANTE_A = :LocacaoEstanteA,
                   LOCACAO_PRATELEIRA_A = :LocacaoPrateleiraA,
                   LOCACAO_NUMERO_A = :LocacaoNumeroA,
                   VAL_ESTOQUE_SEM_ICMSRET = :ValEstoqueSemIcmsret,
                   PCT_MARGEM_LUCRO = :PctMargemLucro,
                   DTA_ENVIO_VOLVO = :DtaEnvioVolvo,
                   VAL_ICMS_RETIDO = :ValIcmsRetido,
                   COD_ITEM_TRANSFERENCIA = :CodItemTransferencia,
                   CODIGO_FCI = :CodigoFci,
                   PRC_IMPORTACAO_CI = :PrcImportacaoCi,
                   QTD_PERTENCE_TERCEIROS = :QtdPertenceTerceiros,
                   QTD_BOUTIQUE = :QtdBoutique,
                   QTD_NEGOCIACAO_BOUTIQUE = :QtdNegociacaoBoutique,
                   QTD_FULFILLMENT = :QtdFulfillment,
                   QTD_NEGOCIACAO_FULFILLMEN = :QtdFulfillmentNeg,
                   QTD_ENTREGA_FUTURA = :QtdEntregaFutura,
                   QTD_VENDA_FUTURA = :QtdVendaFutura,
                   QTD_ORDEM = :QtdOrdem,
                   ENVIADO_DATALAKE = :EnviadoDatalake,
                   DTA_ENVIADO_DATALAKE = :DtaEnviadoDatalake,
                   QTDE_REPOS_ATUAL_AUTOPART_VW = :QtdeReposAtualAutopartVw,
                   VAL_ESTOQUE_TERCEIROS = :ValEstoqueTerceiros,
                   INTEGRA_ECOMMERCE = :IntegraEcommerce,
                   ESTOQUE_IDEAL_MAD_FIXO_TOY = :EstoqueIdealMadFixoToy,
                   AGRUPO_ITEM = :AgrupoItem,
                   DTA_ESTOQUE_ALTERADO = :DtaEstoqueAlterado,
                   CODIGO_ITEM_ALVODOR = :CodigoItemAlvodor,
                   VAL_FRETE_ECOMMERCE = :ValFreteEcommerce,
                   NIVEL_MAXIMO = :NivelMaximo,
                   NIVEL_MINIMO = :NivelMinimo,
                   DSM_ENVIO_LOCACAO = :DsmEnvioLocacao,
                   QTD_MOV_INTERNA = :QtdMovInterna,
                   DSM_ENVIO_CORRECAO = :DsmEnvioCorrecao,
                   NOME_INTEGRACAO = :NomeIntegracao,
                   INTEGRACAO = :Integracao,
                   INTEGRADO = :Integrado,
                   SALDO_MINIMO = :SaldoMinimo
             WHERE EMPRESA = :OriginalEmpresa
               AND REVENDA = :OriginalRevenda
               AND ITEM_ESTOQUE = :OriginalItemEstoque";

            // PecItemRevendaUpdateModel is built from both arguments and has to supply every :Name
            // of the SET list plus OriginalEmpresa, OriginalRevenda and OriginalItemEstoque for
            // the WHERE clause.
            if (DbContext.Execute(sql, new PecItemRevendaUpdateModel(registro, identificadorRegistro), transaction) <= 0)
            {
                // Zero rows affected means no row had the original key; nothing is written and no
                // exception is thrown.
                return "Nenhum registro foi atualizado";
            }
            // No change log is written on update, unlike the insert path.
            return "Registro atualizado com sucesso";
        }

        /// <summary>
        /// O código do item quando ele tem registro na revenda; 0 quando não tem (ou sem item).
        /// </summary>
        public int RetornaItemEstoque(int empresa, int revenda, int? itemEstoque, IDbTransaction transaction = null)
        {
            // A null item short-circuits before any database call, giving the same 0 as a missing
            // row.
            if (!itemEstoque.HasValue)
            {
                // 0 serves as the "not found" value, so an item coded 0 cannot be told apart from
                // a missing one.
                return 0;
            }

            // COUNT(*) always returns one row, so ObterScalar gets a number even when the key does
            // not exist.
            const string sql = @"SELECT COUNT(*) FROM PEC_ITEM_REVENDA" + WhereChave;
            // With item 345 and one matching row the count is 1 and the method returns 345; with
            // no row the count is 0 and it returns 0.
            return DbContext.ObterScalar<int>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque.Value }, transaction) > 0
                ? itemEstoque.Value
                : 0;
        }

        /// <summary>
        /// Os itens com registro na revenda, em ordem; com itemEstoque, só ele (se tiver registro).
        /// </summary>
        public List<int> RetornaListaItemEstoque(int empresa, int revenda, int? itemEstoque, IDbTransaction transaction = null)
        {
            // Built as a mutable string because the item filter is optional; company and dealer
            // are always required.
            string sql = @"SELECT ITEM_ESTOQUE
                             FROM PEC_ITEM_REVENDA
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda";
            // Only when itemEstoque has a value is the filter added, so the list then holds that
            // one item or is empty.
            if (itemEstoque.HasValue)
            {
                // The leading space keeps the appended clause apart from the previous text.
                sql += " AND ITEM_ESTOQUE = :ItemEstoque";
            }
            // Added last so it follows the optional filter; the ORDER BY gives callers the items
            // in ascending code order.
            sql += " ORDER BY ITEM_ESTOQUE";

            // ItemEstoque is always present in the parameter object, even when the SQL has no
            // :ItemEstoque placeholder because itemEstoque was null.
            return DbContext.ObterListaScalar<int>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
        }

        /// <summary>
        /// As revendas da empresa em que o item tem registro (só a chave de cada uma).
        /// </summary>
        public List<PecItemRevendaBaseModel> RetornaRevendaItemEstoque(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            // Filters on company and item only, so each returned key is a different dealer for the
            // same item, in ascending dealer order; an item with no rows gives an empty list.
            const string sql = @"SELECT EMPRESA Empresa,
                                        REVENDA Revenda,
                                        ITEM_ESTOQUE ItemEstoque
                                   FROM PEC_ITEM_REVENDA
                                  WHERE EMPRESA = :Empresa
                                    AND ITEM_ESTOQUE = :ItemEstoque
                                  ORDER BY REVENDA";

            // Only the three key columns are read, so other properties of the returned models stay
            // at their defaults.
            return DbContext.ObterLista<PecItemRevendaBaseModel>(sql, new { Empresa = empresa, ItemEstoque = itemEstoque }, transaction);
        }

        #endregion

        #region Quantidades

        /// <summary>
        /// Movimenta ou consulta uma quantidade do item na revenda (campo e opção como em
        /// MovimentaItemModulo.MovimentaItem); devolve a quantidade resultante.
        /// </summary>
        public double MovimentaItem(int empresa, int revenda, int itemEstoque, string campo, string opcao, double quantidade,
                                    DateTime? dataProcessamento = null, IDbTransaction transaction = null)
        {
            // A new MovimentaItemModulo is built on this module's DbContext for every call and the
            // transaction is passed on, so the movement runs in the caller's unit of work; the
            // meaning of campo and opcao is defined there.
            return new MovimentaItemModulo(DbContext).MovimentaItem(empresa, revenda, itemEstoque, campo, opcao, quantidade, dataProcessamento, transaction);
        }

        /// <summary>
        /// Custos do item na revenda (médio, reposição...), com o teste das permissões do usuário.
        /// </summary>
        public static InfoCustoNaItemRevendaModel ObtemInfoCustoItem(int empresa, int revenda, int itemEstoque, int usuario,
                                                                      bool testaPermissoes = true, IDbTransaction transaction = null)
        {
            // Being static, this method cannot use an instance DbContext, so it builds
            // MovimentaItemModulo with the parameterless constructor; only the transaction
            // argument ties it to the caller's work.
            return new MovimentaItemModulo().ObtemInfoCustoItem(empresa, revenda, itemEstoque, usuario, testaPermissoes, transaction);
        }

        /// <summary>
        /// Quantidade disponível do item para a oficina; negativa quando os compromissos passam
        /// do estoque.
        /// </summary>
        public double SelecionaItemRevendaQuantidades(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Asks for the "DISPONIVEL" field with option "OFICINA" and a quantity of 0 and no
            // processing date, so nothing is added; the call only reports the resulting quantity.
            return MovimentaItem(empresa, revenda, itemEstoque, "DISPONIVEL", "OFICINA", 0, null, transaction);
        }

        /// <summary>
        /// Reads QTD_COMPROMETIDA through the checked column reader, so a missing row gives 0.
        /// </summary>
        public double SelecionaQtdComprometida(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // The column name is a literal in CamposQuantidade, so validation always passes here.
            return ObterQuantidadeItem(empresa, revenda, itemEstoque, "QTD_COMPROMETIDA", transaction);
        }

        /// <summary>
        /// The only column names ObterQuantidadeItem will place into its SQL text; a quantity
        /// column added to the table must be added here before it can be read that way. Names are
        /// upper case because the input is upper-cased before the lookup.
        /// </summary>
        private static readonly string[] CamposQuantidade =
        {
            "QTD_CONTABIL", "QTD_PEDIDA", "QTD_RES_OFICINA", "QTD_NEGOCIACAO", "QTD_ALOCADA", "QTD_ORCADA",
            "QTD_LITIGIO", "QTD_TRANSITO", "QTD_TERCEIROS", "QTD_CONFERENCIA", "QTD_COMPROMETIDA", "QTD_FABRICACAO",
            "QTD_BOUTIQUE", "QTD_NEGOCIACAO_BOUTIQUE", "QTD_FULFILLMENT", "QTD_NEGOCIACAO_FULFILLMEN", "QTD_ORDEM",
            "QTD_PERTENCE_TERCEIROS", "QTD_ENTREGA_FUTURA", "QTD_VENDA_FUTURA", "QTD_MOV_INTERNA", "QTD_RESERVA"
        };

        /// <summary>
        /// O valor de uma coluna de quantidade (QTD_...) do item na revenda; 0 sem registro. Só as
        /// colunas de quantidade são aceitas.
        /// </summary>
        public double ObterQuantidadeItem(int empresa, int revenda, int itemEstoque, string campo, IDbTransaction transaction = null)
        {
            // Normalises the input so that null becomes empty and, for example, " qtd_orcada "
            // becomes "QTD_ORCADA" before the lookup.
            string coluna = (campo ?? string.Empty).Trim().ToUpperInvariant();
            // Exact match against the list (LINQ Contains), so an empty or unlisted name is
            // rejected before any SQL is built.
            if (!CamposQuantidade.Contains(coluna))
            {
                // The message shows the raw argument, not the normalised name, so the caller sees
                // what was passed.
                throw new ArgumentException($"Campo de quantidade inválido: {campo}", nameof(campo));
            }

            // The column name is placed into the text because a column cannot be a bind parameter;
            // only names from CamposQuantidade ever reach this point. COALESCE turns a NULL column
            // into 0.
            string sql = $"SELECT COALESCE({coluna}, 0) FROM PEC_ITEM_REVENDA" + WhereChave;
            // Reading as double? and falling back to 0 covers a null scalar result as well as the
            // coalesced column, so a missing row and an empty quantity both give 0.
            return DbContext.ObterScalar<double?>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction) ?? 0;
        }

        /// <summary>
        /// Same as SelecionaQtdComprometida but for QTD_ORCADA; the write counterpart is
        /// AtualizarQtdeOrcada.
        /// </summary>
        public double ObterQtdeOrcada(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Goes through the column list check, so a missing row reads as 0.
            return ObterQuantidadeItem(empresa, revenda, itemEstoque, "QTD_ORCADA", transaction);
        }

        /// <summary>
        /// Todas as quantidades do item na revenda; zeradas quando o item não tem registro.
        /// </summary>
        public PecItemRevendaQuantidadesModel ObtemQuantidadesItemRevenda(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // The first sixteen columns are wrapped in COALESCE and arrive as 0 when NULL;
            // QTD_ORDEM, QTD_PERTENCE_TERCEIROS, the future-delivery quantities, the two levels
            // and QTD_MOV_INTERNA come as stored. Aliases follow PecItemRevendaQuantidadesModel's
            // property names, which differ from the full-row model (QuantidadeContabil, not
            // QtdContabil).
            const string sql = @"SELECT COALESCE(QTD_CONTABIL, 0) QuantidadeContabil,
                                        COALESCE(QTD_PEDIDA, 0) QuantidadePedida,
                                        COALESCE(QTD_RES_OFICINA, 0) QuantidadeReservadoOficina,
                                        COALESCE(QTD_NEGOCIACAO, 0) QuantidadeNegociacao,
                                        COALESCE(QTD_ALOCADA, 0) QuantidadeAlocada,
                                        COALESCE(QTD_ORCADA, 0) QuantidadeOrcada,
                                        COALESCE(QTD_LITIGIO, 0) QuantidadeLitigio,
                                        COALESCE(QTD_TRANSITO, 0) QuantidadeTransito,
                                        COALESCE(QTD_TERCEIROS, 0) QuantidadeTerceiros,
                                        COALESCE(QTD_FULFILLMENT, 0) QtdFulfillment,
                                        COALESCE(QTD_NEGOCIACAO_FULFILLMEN, 0) QtdFulfillmentNeg,
                                        COALESCE(QTD_CONFERENCIA, 0) QuantidadeConferencia,
                                        COALESCE(QTD_COMPROMETIDA, 0) QuantidadeComprometida,
                                        COALESCE(QTD_FABRICACAO, 0) QuantidadeFabricacao,
                                        COALESCE(QTD_NEGOCIACAO_BOUTIQUE, 0) QuantidadeNegociacaoBoutique,
                                        COALESCE(QTD_BOUTIQUE, 0) QuantidadeBoutique,
                                        QTD_ORDEM QuantidadeOrdem,
                                        QTD_PERTENCE_TERCEIROS QuantidadePertenceTerceiros,
                                        QTD_ENTREGA_FUTURA QuantidadeEntregaFutura,
                                        QTD_VENDA_FUTURA QuantidadeSaidaFutura,
                                        NIVEL_MAXIMO NivelMaximo,
                                        NIVEL_MINIMO NivelMinimo,
                                        QTD_MOV_INTERNA QtdMovInterna
                                   FROM PEC_ITEM_REVENDA" + WhereChave;

            // When no row matches, a new model with default property values is returned instead of
            // null, so callers can read the fields without a null check.
            return DbContext.Obter<PecItemRevendaQuantidadesModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction)
                   ?? new PecItemRevendaQuantidadesModel();
        }

        /// <summary>
        /// Valor do estoque (VAL_ESTOQUE) do item na revenda; null sem registro.
        /// </summary>
        public decimal? ConsultaValorTotalItemRevenda(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Reads the stored value as it is, without COALESCE, so a row with NULL VAL_ESTOQUE
            // also returns null.
            const string sql = "SELECT VAL_ESTOQUE FROM PEC_ITEM_REVENDA" + WhereChave;
            // decimal? keeps money values exact and lets "no row" stay null instead of becoming 0.
            return DbContext.ObterScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
        }

        /// <summary>
        /// Valor do estoque do item na revenda, ou de todos os itens da revenda quando o item é
        /// nulo; null sem registro.
        /// </summary>
        public decimal? ConsultaValorTotalItemRevenda(int empresa, int revenda, int? itemEstoque, IDbTransaction transaction = null)
        {
            // A value goes to the single-item overload; the int overload is the one the compiler
            // picks for plain int arguments, so this branch does not recurse.
            if (itemEstoque.HasValue)
                return ConsultaValorTotalItemRevenda(empresa, revenda, itemEstoque.Value, transaction);

            // SUM over zero rows yields NULL in SQL, so a dealer with no items returns null, not
            // 0; NULL values in single rows are skipped by SUM.
            const string sql = "SELECT SUM(VAL_ESTOQUE) FROM PEC_ITEM_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            // Only company and dealer are bound because the statement has no item filter.
            return DbContext.ObterScalar<decimal?>(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Builds UPDATE PEC_ITEM_REVENDA SET &lt;set&gt; WHERE &lt;key&gt;; set is raw SQL text
        /// and every caller in this class passes literals, with the values themselves kept in the
        /// parameter object. Returns the rows affected, which is 0 when the key has no row, and
        /// CriaNovoRegistroSaldoMinimo relies on that.
        /// </summary>
        private int AtualizaColunas(string set, int empresa, int revenda, int itemEstoque, object valores, IDbTransaction transaction)
        {
            // DynamicParameters copies the properties of the anonymous object; ZeraCadastro passes
            // null because its SET list uses only literal values.
            var parametros = new Dapper.DynamicParameters(valores);
            // Added after the caller's values, so the key always comes from the method arguments.
            parametros.Add("Empresa", empresa);
            // Part of the three-column key that WhereChave requires.
            parametros.Add("Revenda", revenda);
            // With these three, the UPDATE can touch at most the one row of that key.
            parametros.Add("ItemEstoque", itemEstoque);

            // WhereChave begins with a line break, so it joins the SET text without needing a
            // space.
            return DbContext.Execute("UPDATE PEC_ITEM_REVENDA SET " + set + WhereChave, parametros, transaction);
        }

        /// <summary>
        /// Replaces QTD_TERCEIROS with the given value instead of adding to it, and does not touch
        /// any date column.
        /// </summary>
        public void AlteraQtdTerceirosPecItemRevenda(int empresa, int revenda, int itemEstoque, double qtdTerceiros, IDbTransaction transaction = null)
        {
            // No row for the key means nothing is changed and nothing is reported.
            AtualizaColunas("QTD_TERCEIROS = :QtdTerceiros", empresa, revenda, itemEstoque, new { QtdTerceiros = qtdTerceiros }, transaction);
        }

        /// <summary>
        /// Quantidade pedida do item: somada à atual (somaQuantidade) ou substituindo-a.
        /// </summary>
        public void AlteraQtdePedidaPecItemRevenda(int empresa, int revenda, int itemEstoque, double quantidade, bool somaQuantidade, IDbTransaction transaction = null)
        {
            // The summing form treats a NULL column as 0: with QTD_PEDIDA NULL and quantidade 5
            // the result is 5, with 3 and quantidade -1 it is 2. The replace form simply stores
            // quantidade. Both forms stamp DTA_ULT_ALTERACAO.
            string set = somaQuantidade
                ? "QTD_PEDIDA = COALESCE(QTD_PEDIDA, 0) + :Quantidade, DTA_ULT_ALTERACAO = :Agora"
                : "QTD_PEDIDA = :Quantidade, DTA_ULT_ALTERACAO = :Agora";
            // DateTime.Now is the local clock of the application server, not the database time.
            AtualizaColunas(set, empresa, revenda, itemEstoque, new { Quantidade = quantidade, Agora = DateTime.Now }, transaction);
        }

        /// <summary>
        /// Quantidade pedida do item informada na manutenção do pedido (substitui a atual).
        /// </summary>
        public string AlteraQtdePecItemRevenda(MelveLin.DTO.Requests.Pecas.EditarPecItemRevendaRequest request, IDbTransaction transaction = null)
        {
            // Always replaces QTD_PEDIDA with the request's QtdPedida; the key comes from the
            // request's Empresa, Revenda and ItemEstoque.
            int retorno = AtualizaColunas("QTD_PEDIDA = :Quantidade, DTA_ULT_ALTERACAO = :Agora", request.Empresa, request.Revenda, request.ItemEstoque,
                new { Quantidade = request.QtdPedida, Agora = DateTime.Now }, transaction);
            // The result is reported as text from the affected row count; a missing key gives the
            // "nothing changed" message.
            return retorno > 0 ? "Registro alterado com sucesso" : "Nenhum registro foi alterado";
        }

        /// <summary>
        /// Overwrites QTD_COMPROMETIDA; neither DTA_ULT_ALTERACAO nor DTA_ESTOQUE_ALTERADO is
        /// changed.
        /// </summary>
        public void AtualizaQtdComprometida(int empresa, int revenda, int itemEstoque, double qtdComprometida, IDbTransaction transaction = null)
        {
            // Uses the shared helper, so the update is limited to the single keyed row.
            AtualizaColunas("QTD_COMPROMETIDA = :QtdComprometida", empresa, revenda, itemEstoque, new { QtdComprometida = qtdComprometida }, transaction);
        }

        /// <summary>
        /// Overwrites QTD_ORCADA; ObterQtdeOrcada reads the same column back.
        /// </summary>
        public void AtualizarQtdeOrcada(int empresa, int revenda, int itemEstoque, double quantidade, IDbTransaction transaction = null)
        {
            // The result of the helper is discarded, so a missing row goes unnoticed.
            AtualizaColunas("QTD_ORCADA = :Quantidade", empresa, revenda, itemEstoque, new { Quantidade = quantidade }, transaction);
        }

        /// <summary>
        /// Soma a quantidade ao estoque contábil e o valor (quantidade x custo médio) ao valor do
        /// estoque; quantidade negativa baixa os dois.
        /// </summary>
        public void AtualizaQtdeContabil(int empresa, int revenda, int itemEstoque, decimal quantidade, decimal custoMedio, IDbTransaction transaction = null)
        {
            // Quantity and value move together in one statement, so they cannot fall out of step
            // within it. Valor is quantidade times custoMedio rounded to 2 places with decimal
            // Math.Round's default to-even rule: 3 x 10.555 = 31.665 gives 31.66; -3 gives -31.66.
            AtualizaColunas(@"QTD_CONTABIL = COALESCE(QTD_CONTABIL, 0) + :Quantidade,
                              VAL_ESTOQUE = COALESCE(VAL_ESTOQUE, 0) + :Valor,
                              DTA_ESTOQUE_ALTERADO = :Agora",
                empresa, revenda, itemEstoque,
                new { Quantidade = quantidade, Valor = Math.Round(quantidade * custoMedio, 2), Agora = DateTime.Now }, transaction);
        }

        /// <summary>
        /// Ajuste de inventário: soma o ajuste à quantidade contábil e o valor do ajuste, pelo
        /// custo médio com e sem ICMS retido, aos valores do estoque.
        /// </summary>
        public void ItemInventarioAtualizaQtdeContabil(int empresa, int revenda, int itemEstoque, decimal qtdeAjuste,
                                                       decimal custoMedio, decimal custoMedioSemIcmsret, IDbTransaction transaction = null)
        {
            // Like AtualizaQtdeContabil, but also moves VAL_ESTOQUE_SEM_ICMSRET, each value
            // rounded separately: an adjustment of -2 at 12.345 and 10 gives Valor -24.69 and
            // ValorSemIcmsret -20.00, with QTD_CONTABIL lowered by 2.
            AtualizaColunas(@"QTD_CONTABIL = COALESCE(QTD_CONTABIL, 0) + :Quantidade,
                              VAL_ESTOQUE = COALESCE(VAL_ESTOQUE, 0) + :Valor,
                              VAL_ESTOQUE_SEM_ICMSRET = COALESCE(VAL_ESTOQUE_SEM_ICMSRET, 0) + :ValorSemIcmsret,
                              DTA_ESTOQUE_ALTERADO = :Agora",
                empresa, revenda, itemEstoque,
                new
                {
                    Quantidade = qtdeAjuste,
                    Valor = Math.Round(qtdeAjuste * custoMedio, 2),
                    ValorSemIcmsret = Math.Round(qtdeAjuste * custoMedioSemIcmsret, 2),
                    Agora = DateTime.Now
                }, transaction);
        }

        /// <summary>
        /// Soma ("+") ou subtrai (qualquer outro sinal) os valores ao valor do estoque com e sem
        /// ICMS retido.
        /// </summary>
        public void AtualizaQtdeValEstoque(int empresa, int revenda, int itemEstoque, decimal valor, decimal valorSemIcmsret, string sinal, IDbTransaction transaction = null)
        {
            // Only the exact string "+" adds; "-", null, an empty string or " +" all give -1 and
            // subtract.
            decimal fator = sinal == "+" ? 1 : -1;
            // With sinal "-", valor 50 and valorSemIcmsret 45 the stored values drop by 50 and 45;
            // NULL columns count as 0 first. No quantity column changes here.
            AtualizaColunas(@"VAL_ESTOQUE = COALESCE(VAL_ESTOQUE, 0) + :Valor,
                              VAL_ESTOQUE_SEM_ICMSRET = COALESCE(VAL_ESTOQUE_SEM_ICMSRET, 0) + :ValorSemIcmsret,
                              DTA_ESTOQUE_ALTERADO = :Agora",
                empresa, revenda, itemEstoque,
                new { Valor = fator * valor, ValorSemIcmsret = fator * valorSemIcmsret, Agora = DateTime.Now }, transaction);
        }

        /// <summary>
        /// Grava a quantidade e o valor do estoque apurados. Com recalculaQtd, também a
        /// quantidade em ordem e a comprometida.
        /// </summary>
        public void AtualizaEstoqueItemRevenda(int empresa, int revenda, int itemEstoque, bool recalculaQtd, double qtdContabil, double valEstoque,
                                               double qtdOrdemTotal, double qtdOrdemServico, double qtdComprometida, IDbTransaction transaction = null)
        {
            // Overwrites instead of adding: the caller passes the totals already worked out, and
            // DTA_ESTOQUE_ALTERADO is stamped.
            string set = "QTD_CONTABIL = :QtdContabil, VAL_ESTOQUE = :ValEstoque, DTA_ESTOQUE_ALTERADO = :Agora";
            // Without recalculaQtd, QTD_ORDEM and QTD_COMPROMETIDA keep their stored values.
            if (recalculaQtd)
            {
                // Appended with a leading comma so the list stays valid SQL.
                set += ", QTD_ORDEM = :QtdOrdem, QTD_COMPROMETIDA = :QtdComprometida";
            }

            // QtdOrdem is the sum of the two order quantities (4 + 2 = 6) and ValEstoque is
            // rounded to 2 places; the parameters QtdOrdem and QtdComprometida are bound even when
            // recalculaQtd leaves them out of the SQL.
            AtualizaColunas(set, empresa, revenda, itemEstoque, new
            {
                QtdContabil = qtdContabil,
                ValEstoque = Math.Round(valEstoque, 2),
                QtdOrdem = qtdOrdemTotal + qtdOrdemServico,
                QtdComprometida = qtdComprometida,
                Agora = DateTime.Now
            }, transaction);
        }

        /// <summary>
        /// Zera a quantidade contábil e os valores do estoque antes da reapuração; com
        /// recalculaQtd, também a quantidade em ordem e a comprometida.
        /// </summary>
        public void ZeraCadastro(int empresa, int revenda, int itemEstoque, bool recalculaQtd, IDbTransaction transaction = null)
        {
            // Clears quantity and both stock values but leaves DTA_ESTOQUE_ALTERADO alone, unlike
            // AtualizaEstoqueItemRevenda.
            string set = "QTD_CONTABIL = 0, VAL_ESTOQUE = 0, VAL_ESTOQUE_SEM_ICMSRET = 0";
            // Follows the same flag rule as AtualizaEstoqueItemRevenda, so both are called with
            // the same recalculaQtd value for the order and committed quantities to be cleared and
            // then rewritten.
            if (recalculaQtd)
            {
                // Literal zeros, so no extra parameters are needed.
                set += ", QTD_ORDEM = 0, QTD_COMPROMETIDA = 0";
            }

            // null valores: only the three key parameters are bound.
            AtualizaColunas(set, empresa, revenda, itemEstoque, null, transaction);
        }

        #endregion

        #region Datas, bloqueio e outros campos

        /// <summary>
        /// dtaEstoqueAlterado may be null, which writes NULL into DTA_ESTOQUE_ALTERADO;
        /// dtaUltEntrada is always written.
        /// </summary>
        public void AtualizaDtaEstoqueAlteradoEDtaUltimaEntrada(int empresa, int revenda, int itemEstoque, DateTime? dtaEstoqueAlterado, DateTime dtaUltEntrada, IDbTransaction transaction = null)
        {
            // Both dates come from the caller; nothing here reads the clock.
            AtualizaColunas("DTA_ESTOQUE_ALTERADO = :DtaEstoqueAlterado, DTA_ULT_ENTRADA = :DtaUltEntrada",
                empresa, revenda, itemEstoque, new { DtaEstoqueAlterado = dtaEstoqueAlterado, DtaUltEntrada = dtaUltEntrada }, transaction);
        }

        /// <summary>
        /// Data de alteração para o e-commerce: o estoque do item na revenda conta como alterado.
        /// </summary>
        public void AtualizarDtaEcommerce(int empresa, int revenda, int itemEstoque, DateTime dtaEcommerce, IDbTransaction transaction = null)
        {
            // Writes the given date into DTA_ESTOQUE_ALTERADO, the same column the quantity and
            // value methods stamp with DateTime.Now.
            AtualizaColunas("DTA_ESTOQUE_ALTERADO = :DtaEcommerce", empresa, revenda, itemEstoque, new { DtaEcommerce = dtaEcommerce }, transaction);
        }

        /// <summary>
        /// Both values may be null, which clears the stored FCI code and import percentage.
        /// </summary>
        public void AtualizaFCIItem(int empresa, int revenda, int itemEstoque, string codigoFci, double? prcImportacaoCi, IDbTransaction transaction = null)
        {
            // Writes both columns together, so one is never changed without the other.
            AtualizaColunas("CODIGO_FCI = :CodigoFci, PRC_IMPORTACAO_CI = :PrcImportacaoCi",
                empresa, revenda, itemEstoque, new { CodigoFci = codigoFci, PrcImportacaoCi = prcImportacaoCi }, transaction);
        }

        /// <summary>
        /// Tipo de bloqueio do item em todas as revendas da empresa (M = manual, P = promoção,
        /// N = sem bloqueio).
        /// </summary>
        public void AtualizaTipoBloqueio(int empresa, int itemEstoque, string tipoBloqueio, IDbTransaction transaction = null)
        {
            // The WHERE clause has no REVENDA, so one call changes the row of every dealer of the
            // company that holds the item.
            const string sql = @"UPDATE PEC_ITEM_REVENDA
                                    SET TIPO_BLOQUEIO = :TipoBloqueio
                                  WHERE EMPRESA = :Empresa
                                    AND ITEM_ESTOQUE = :ItemEstoque";

            // The affected row count is ignored, and the value passed is stored without any check
            // against the three codes.
            DbContext.Execute(sql, new { TipoBloqueio = tipoBloqueio, Empresa = empresa, ItemEstoque = itemEstoque }, transaction);
        }

        /// <summary>
        /// Saldo mínimo do item na revenda: grava no registro existente ou cria o registro com os
        /// valores iniciais e o saldo.
        /// </summary>
        public void CriaNovoRegistroSaldoMinimo(int empresa, int revenda, int itemEstoque, int saldoMinimo, IDbTransaction transaction = null)
        {
            // Tries an update first; a count above zero means the row exists and now holds the new
            // minimum balance.
            if (AtualizaColunas("SALDO_MINIMO = :SaldoMinimo", empresa, revenda, itemEstoque, new { SaldoMinimo = saldoMinimo }, transaction) > 0)
            {
                // Existing row updated, so no insert is attempted.
                return;
            }

            // Zero rows updated means there is no row for the key, so a new one is built with the
            // starting values.
            PecItemRevendaModel registro = InicializaItemRevenda(empresa, revenda, itemEstoque);
            // Only SaldoMinimo differs from the starting values.
            registro.SaldoMinimo = saldoMinimo;
            // No attendance identifier and no existence check are passed, so the insert is not
            // logged, and the returned status text is discarded.
            CriaRegistroPecItemRevenda(registro, null, transaction);
        }

        /// <summary>
        /// Classificação ABC do item na revenda; "N" sem registro.
        /// </summary>
        public string ObterClassificacaoAbc(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Reads one column through the shared key clause.
            const string sql = "SELECT CLASS_ABC FROM PEC_ITEM_REVENDA" + WhereChave;
            // A missing row and a NULL column both arrive here as null.
            string classe = DbContext.ObterScalar<string>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
            // Null, empty or blank become "N"; anything else is trimmed, so " B " gives "B".
            return string.IsNullOrWhiteSpace(classe) ? "N" : classe.Trim();
        }

        /// <summary>
        /// Ordem de transação do item na revenda, usada para ordenar as movimentações do mesmo
        /// dia; 1 sem registro.
        /// </summary>
        public int BuscaBrirazoOrdemTR(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Reads one column through the shared key clause.
            const string sql = "SELECT ORDEM_TRANSACAO FROM PEC_ITEM_REVENDA" + WhereChave;
            // int? lets a missing row or a NULL column fall back to 1 instead of 0.
            return DbContext.ObterScalar<int?>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction) ?? 1;
        }

        #endregion
    }
}
