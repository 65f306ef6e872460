/*
 * Reads, prices, creates, updates, deletes and copies kits in PEC_KIT, together with their rows in
 * PEC_PECAS_KIT, PEC_KIT_SERVICO and PEC_KIT_REVENDA. Every query goes through the database
 * context inherited from the base class, and a helper built on the same context hands out kit
 * numbers and writes the change log. Writes that touch several tables follow one pattern: open a
 * transaction, allocate the number and log inside it, then commit, or roll back and rethrow.
 * Prices are either the stored columns or sums over parts and services, depending on the
 * CALCULA_PRECO flag. The e-commerce routine chains the filtered search, the detail read and the
 * parts price breakdown, while the integration methods hand their work to other modules on the
 * same context.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Parts and services kits (PEC_KIT): search, registration, prices and copies. The parts of
    /// a kit are in PEC_PECAS_KIT, its services in PEC_KIT_SERVICO and the branches it is sold in
    /// in PEC_KIT_REVENDA. CALCULA_PRECO tells where the prices come from: N the stored
    /// PRECO_PECAS and PRECO_SERVICOS, P the parts recomputed, S the services recomputed, A both.
    /// ACRESCIMO_DESCONTO tells whether the kit's items take a surcharge (A), a discount (D),
    /// both (S) or neither (N).
    /// </summary>
    public class PecKitModulo : BaseModulo, IPecKitModulo
    {
        /// <summary>
        /// Table name passed both as the number sequence name to BuscaProximoNumeroTran and as the
        /// table name to GravaLogAlteracao, so renaming it changes both the numbering and where log
        /// entries are filed.
        /// </summary>
        private const string PEC_KIT = "PEC_KIT";

        /// <summary>
        /// Every column is aliased to the matching DetalhePecKitModel property name so the mapper
        /// fills the model by name. Callers append their own WHERE that uses the PK alias. A column
        /// added here is only read; it is written only if it is also added to InsereKit, the UPDATE
        /// in PutKit and both column lists in CopiaKit.
        /// </summary>
        private const string SelectKit = @"SELECT
                   PK.EMPRESA Empresa,
                   PK.KIT Kit,
                   PK.DES_KIT DesKit,
                   PK.TIPO Tipo,
                   PK.DES_NF_MO DesNfMo,
                   PK.PRECO_PECAS PrecoPecas,
                   PK.PRECO_SERVICOS PrecoServicos,
                   PK.CALCULA_PRECO CalculaPreco,
                   PK.FABRICACAO Fabricacao,
                   PK.CHASSI_INI ChassiIni,
                   PK.CHASSI_FIM ChassiFim,
                   PK.ACABAMENTO Acabamento,
                   PK.MOTOR1 Motor1,
                   PK.MOTOR2 Motor2,
                   PK.MOTOR3 Motor3,
                   PK.MOTOR4 Motor4,
                   PK.KIT_FABRICA KitFabrica,
                   PK.MODELO_VEICULO ModeloVeiculo,
                   PK.ACRESCIMO_DESCONTO AcrescimoDesconto,
                   PK.ANO_MODELO AnoModelo,
                   PK.ANO_FABRICACAO AnoFabricacao,
                   PK.KIT_ATIVO KitAtivo,
                   PK.DTA_INICIO DtaInicio,
                   PK.DTA_FIM DtaFim,
                   PK.DTA_CRIACAO DtaCriacao,
                   PK.TIPO_OFERTA TipoOferta,
                   PK.OFERTA_POR_CHASSI OfertaPorChassi,
                   PK.OFERTA_POR_CPF OfertaPorCpf,
                   PK.VAL_DESCONTO_SERV_MPS ValDescontoServMps,
                   PK.GRUPOAPLICACAO GrupoAplicacao,
                   PK.INF_ADICIONAIS InfAdicionais,
                   PK.DTA_VENCIMENTO DtaVencimento,
                   PK.VERSAO_CHECKLIST VersaoChecklist,
                   PK.COD_GARANTIA CodGarantia,
                   PK.TIPO_CONTRATO TipoContrato,
                   PK.DESCRICAO_CONTRATO DescricaoContrato,
                   PK.VAL_TOTAL ValTotal,
                   PK.TIPO_REGISTRO TipoRegistro,
                   PK.CODEDR CodEdr,
                   PK.PER_DESCONTO PerDesconto,
                   PK.PER_MONTADORA_MO PerMontadoraMo,
                   PK.PER_REDE_MO PerRedeMo,
                   PK.PER_CLI_FINAL_MO PerCliFinalMo,
                   PK.MODELO_SEMI_CLARO ModeloSemiClaro,
                   PK.TIPO_KIT_SELROZO TipoKitSelrozo,
                   PK.BLOQUEIA_EDICAO BloqueiaEdicao,
                   PK.DTA_ULTIMA_ALTERACAO DtaUltimaAlteracao,
                   PK.KILOMETRAGEM Kilometragem,
                   PK.INTEGRA_ECOMMERCE IntegraEcommerce,
                   PK.PESO_KIT PesoKit,
                   PK.ALTURAKIT AlturaKit,
                   PK.LARGURA_KIT LarguraKit,
                   PK.COMPRIMENTO_KIT ComprimentoKit,
                   PK.MESES Meses,
                   PK.DES_MOBILE DesMobile,
                   PK.DIAS_PREPARACAO_ENVIO DiasPreparacaoEnvio,
                   PK.DES_TITULO_ECOMMERCE DesTituloEcommerce,
                   PK.DES_LONGA_ECOMMERCE DesLongaEcommerce,
                   PK.VAL_FRETE_ECOMMERCE ValFreteEcommerce,
                   PK.ID_CICLO_TAB_PERODICOS IdCicloTabPeriodicos,
                   PK.TIPO_SERVICO_APP TipoServicoApp
              FROM PEC_KIT PK";

        /// <summary>
        /// Built from the same context argument as the base, so number allocation and log writes
        /// can join the transaction that each routine passes to them explicitly.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Delegates to the context constructor with null, so both the base class and the helper
        /// receive null.
        /// </summary>
        public PecKitModulo() : this(null)
        {
        }

        public PecKitModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // The helper receives the constructor argument as it was passed, not the base class's
            // DbContext property.
            funcoesGerais = new FuncoesGerais(dbContext);
        }

        #region Consultas

        /// <summary>
        /// Kits of the company matching the filter: kit number range, active flag, type, the
        /// description (from its start, or anywhere with pProcuraTodaDescricao), the vehicle
        /// model (or no model, with pProcuraModeloNull) and the manufacturer kit code. With
        /// pObrigaExistirRevenda and a branch in the filter, only kits linked to that branch in
        /// PEC_KIT_REVENDA. pObrigaFiltro refuses a search with no filter but the company and
        /// pExcecaoSemRetorno raises when nothing is found. pBuscaSimples leaves the kits without
        /// the active-flag restriction.
        /// </summary>
        public List<PecKitModel> GetPecKit(ConsultaKit pFiltro, bool pBuscaSimples = false, bool pExcecaoSemRetorno = true, bool pObrigaFiltro = true, bool pProcuraTodaDescricao = false, bool pProcuraModeloNull = false, bool pObrigaExistirRevenda = true)
        {
            // Only the kit range, type, description, manufacturer and model count as filters. A
            // branch or the active flag alone leaves temFiltro false, so a search by branch only
            // is refused while pObrigaFiltro is set.
            var temFiltro = pFiltro.NroInicialKit != null || pFiltro.NroFinalKit != null || pFiltro.TipoKit != null
                            || !string.IsNullOrWhiteSpace(pFiltro.Descricao) || !string.IsNullOrWhiteSpace(pFiltro.Fabricante)
                            || !string.IsNullOrWhiteSpace(pFiltro.Modelo);

            if (pObrigaFiltro && !temFiltro)
            {
                // Status 412 accompanies the message; the same code is used for every validation
                // failure in this class.
                throw new BeltaroException("Informe ao menos um filtro para a pesquisa de kits.", null, 412);
            }

            // Only the number and description are selected, so every other PecKitModel property
            // stays at its default. Callers that need prices or flags must call GetDetalhePecKit
            // per kit, as AtualizaPrecoKitECommerce does.
            var sql = @"SELECT PK.KIT Kit,
                               PK.DES_KIT DesKit
                          FROM PEC_KIT PK
                         WHERE PK.EMPRESA = :Empresa";

            // Both bounds are inclusive and each one is optional. For example, NroInicialKit 10
            // with no final number returns every kit from 10 upward.
            if (pFiltro.NroInicialKit != null)
                sql += " AND PK.KIT >= :NroInicialKit";

            if (pFiltro.NroFinalKit != null)
                sql += " AND PK.KIT <= :NroFinalKit";

            // COALESCE counts a null KIT_ATIVO as active. With kitAtivo true, null and S rows
            // match. With kitAtivo false, the parameter is N, so only rows stored explicitly as N
            // match.
            if (!pBuscaSimples)
                sql += " AND COALESCE(PK.KIT_ATIVO, 'S') = :KitAtivo";

            if (pFiltro.TipoKit != null)
                sql += " AND PK.TIPO = :TipoKit";

            // UPPER on the column, together with the upper-cased parameter below, makes the match
            // case-insensitive. For example, the description "filtro" becomes "FILTRO%" for a
            // prefix match, or "%FILTRO%" when pProcuraTodaDescricao is set.
            if (!string.IsNullOrWhiteSpace(pFiltro.Descricao))
                sql += " AND UPPER(PK.DES_KIT) LIKE :Descricao";

            // The manufacturer kit code is always a prefix match; there is no option to search
            // anywhere in the code.
            if (!string.IsNullOrWhiteSpace(pFiltro.Fabricante))
                sql += " AND UPPER(PK.KIT_FABRICA) LIKE :Fabricante";

            // The model is matched exactly after trimming. With pProcuraModeloNull, kits with no
            // model also match. With no model given but the flag set, only kits without a model
            // are returned.
            if (!string.IsNullOrWhiteSpace(pFiltro.Modelo))
                sql += pProcuraModeloNull ? " AND (PK.MODELO_VEICULO = :Modelo OR PK.MODELO_VEICULO IS NULL)" : " AND PK.MODELO_VEICULO = :Modelo";
            else if (pProcuraModeloNull)
                sql += " AND PK.MODELO_VEICULO IS NULL";

            // The branch restricts the result only when the flag and a branch are both present.
            // Otherwise the branch in the filter is ignored entirely.
            if (pObrigaExistirRevenda && !string.IsNullOrWhiteSpace(pFiltro.Revenda))
                sql += @" AND EXISTS (SELECT 1 FROM PEC_KIT_REVENDA PKR
                                       WHERE PKR.EMPRESA = PK.EMPRESA
                                         AND PKR.KIT = PK.KIT
                                         AND PKR.REVENDA = :Revenda)";

            sql += " ORDER BY PK.KIT";

            // The parameter object always carries every name, whether or not its clause was
            // appended. Descricao and Fabricante still become "%" when empty. Revenda becomes 0
            // when blank and otherwise goes through ToInt. TipoKit goes as a string because the
            // column is compared as text.
            var lista = DbContext.ObterLista<PecKitModel>(sql, new
            {
                pFiltro.Empresa,
                pFiltro.NroInicialKit,
                pFiltro.NroFinalKit,
                KitAtivo = pFiltro.kitAtivo ? "S" : "N",
                TipoKit = pFiltro.TipoKit?.ToString(),
                Descricao = (pProcuraTodaDescricao ? "%" : "") + pFiltro.Descricao?.Trim().ToUpper() + "%",
                Fabricante = pFiltro.Fabricante?.Trim().ToUpper() + "%",
                Modelo = pFiltro.Modelo?.Trim(),
                Revenda = string.IsNullOrWhiteSpace(pFiltro.Revenda) ? 0 : pFiltro.Revenda.ToInt()
            });

            // With pExcecaoSemRetorno false, an empty list is returned instead of an error.
            if (pExcecaoSemRetorno && !lista.Any())
            {
                throw new BeltaroException("Nenhum kit encontrado para os filtros informados.", null, 412);
            }

            return lista;
        }

        /// <summary>
        /// One kit of the company, or null when it is not registered.
        /// </summary>
        public PecKitModel GetPecKit(int empresa, int kit, IDbTransaction transaction = null)
        {
            // This is a lighter read than GetDetalhePecKit: only Kit and DesKit are filled. The
            // optional transaction lets it see rows written earlier in the same transaction.
            return DbContext.Obter<PecKitModel>(@"SELECT KIT Kit,
                                                          DES_KIT DesKit
                                                     FROM PEC_KIT
                                                    WHERE EMPRESA = :empresa
                                                      AND KIT = :kit", new { empresa, kit }, transaction);
        }

        /// <summary>
        /// The whole kit record, or null when it is not registered.
        /// </summary>
        public DetalhePecKitModel GetDetalhePecKit(int empresa, int kit, IDbTransaction transaction = null)
        {
            // Appends the key condition to SelectKit through its PK alias. PutKit, DeleteKit,
            // GetPrecos and AtualizaPrecoKitECommerce use this read both to test whether a kit
            // exists and to take its old state.
            return DbContext.Obter<DetalhePecKitModel>(SelectKit + " WHERE PK.EMPRESA = :empresa AND PK.KIT = :kit", new { empresa, kit }, transaction);
        }

        /// <summary>
        /// Returns true when COUNT(*) is greater than zero. GravarKit uses it to choose between
        /// update and insert, and CopiaKit uses it before opening its transaction.
        /// </summary>
        public bool ExisteKit(int empresa, int kit, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int>("SELECT COUNT(*) FROM PEC_KIT WHERE EMPRESA = :empresa AND KIT = :kit", new { empresa, kit }, transaction) > 0;
        }

        /// <summary>
        /// The kit's CALCULA_PRECO flag (N, P, S or A).
        /// </summary>
        public string ObterCalculaPreco(int empresa, int kit, IDbTransaction transaction = null)
        {
            // Returns the raw column, so the result is null when the kit is missing or the flag is
            // empty. Both CalculaPreco helpers then return false.
            return DbContext.ObterScalar<string>("SELECT CALCULA_PRECO FROM PEC_KIT WHERE EMPRESA = :empresa AND KIT = :kit", new { empresa, kit }, transaction);
        }

        /// <summary>
        /// True when the kit's parts are priced from the items (CALCULA_PRECO P or A), false when
        /// the kit keeps its own parts price.
        /// </summary>
        public bool CalculaPrecoPeca(int pEmpresa, int pKit, IDbTransaction transaction = null)
        {
            // For example, A gives true here and in CalculaPrecoServico, P gives true only here,
            // and N or a missing kit gives false in both.
            var calculaPreco = ObterCalculaPreco(pEmpresa, pKit, transaction);
            return calculaPreco == "P" || calculaPreco == "A";
        }

        /// <summary>
        /// True when the kit's services are priced from the services (CALCULA_PRECO S or A),
        /// false when the kit keeps its own services price.
        /// </summary>
        public bool CalculaPrecoServico(int pEmpresa, int pKit, IDbTransaction transaction = null)
        {
            var calculaPreco = ObterCalculaPreco(pEmpresa, pKit, transaction);
            return calculaPreco == "S" || calculaPreco == "A";
        }

        /// <summary>
        /// 1 when the kit lets its items take a discount (ACRESCIMO_DESCONTO D or S), 0 when its
        /// prices are fixed (A, N, or no kit).
        /// </summary>
        public int BuscaDescontoKit(int pEmpresa, int pKit, DbTransaction Transaction = null)
        {
            // Counting instead of reading the flag gives 0 for a missing kit without a null check.
            // The caller receives the count directly as its 1 or 0 answer.
            return DbContext.ObterScalar<int>(@"SELECT COUNT(*)
                                                 FROM PEC_KIT
                                                WHERE EMPRESA = :pEmpresa
                                                  AND KIT = :pKit
                                                  AND ACRESCIMO_DESCONTO IN ('D', 'S')", new { pEmpresa, pKit }, Transaction);
        }

        /// <summary>
        /// Prices of one item for the kit screen.
        /// </summary>
        public List<ListaPrecoPecasMarkup> GetItemEstoque(int Empresa, int ItemEstoque)
        {
            // Each price is coalesced to 0, so an item with no price comes back as 0 rather than
            // null. A list is returned even though the filter names one item; it is empty when the
            // item does not exist.
            return DbContext.ObterLista<ListaPrecoPecasMarkup>(@"SELECT ITEM_ESTOQUE ItemEstoque,
                                                                        MARCA Marca,
                                                                        GRUPO Grupo,
                                                                        ITEM_ESTOQUE_PUB ItemEstoquePub,
                                                                        DES_ITEM_ESTOQUE DesItemEstoque,
                                                                        COALESCE(PRECO_PUBLICO_ATUAL, 0) PrecoPublicoAtual,
                                                                        COALESCE(PRECO_A_VISTA, 0) PrecoAVista,
                                                                        COALESCE(PRECO_GARANTIA, 0) PrecoGarantia,
                                                                        COALESCE(PRECO_MARKUP, 0) PrecoMarkup
                                                                   FROM PEC_ITEM_ESTOQUE
                                                                  WHERE EMPRESA = :Empresa
                                                                    AND ITEM_ESTOQUE = :ItemEstoque", new { Empresa, ItemEstoque });
        }

        /// <summary>
        /// The kit's parts and services prices. Parts are recomputed (quantity times the item's
        /// public price) when CalculaPreco is P or A, services (time units times the service's
        /// unit value, or times the public price of the branch's default price policy when the
        /// service has none) when it is S or A; otherwise the prices stored on the kit are used.
        /// </summary>
        public PrecoKit GetPrecos(int Empresa, int Revenda, int Kit, char CalculaPreco)
        {
            // The kit is read outside any transaction. A missing kit stops the method with 412
            // before any price query runs.
            var kit = GetDetalhePecKit(Empresa, Kit);
            if (kit == null)
            {
                throw new BeltaroException("Kit não cadastrado.", null, 412);
            }

            // The stored prices are the defaults. The CalculaPreco argument, not the kit's own
            // CALCULA_PRECO column, decides which of them are replaced, so the caller must pass
            // the flag it wants applied.
            decimal pecas = kit.PrecoPecas;
            decimal servicos = kit.PrecoServicos;

            if (CalculaPreco == 'P' || CalculaPreco == 'A')
            {
                // Each part contributes QUANTIDADE times its public price, with a null price
                // counted as 0. The inner join drops parts whose item has no PEC_ITEM_ESTOQUE row.
                // A kit with no parts gives a null SUM, which becomes 0. For example, 2 at 10.00
                // plus 1 at 5.50 gives 25.50.
                pecas = DbContext.ObterScalar<decimal?>(@"SELECT SUM(PPK.QUANTIDADE * COALESCE(PIE.PRECO_PUBLICO_ATUAL, 0))
                                                           FROM PEC_PECAS_KIT PPK
                                                          INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPK.EMPRESA AND PIE.ITEM_ESTOQUE = PPK.ITEM_ESTOQUE)
                                                          WHERE PPK.EMPRESA = :Empresa
                                                            AND PPK.KIT = :Kit", new { Empresa, Kit }) ?? 0;
            }

            if (CalculaPreco == 'S' || CalculaPreco == 'A')
            {
                // A service with a positive VAL_SERVICO_UNITARIO uses time units times that value.
                // Otherwise it uses time units times PRC_PUBLICO of the branch's POLITICA_PADRAO.
                // The left join keeps services without an OFI_SERVICO row on the policy path. For
                // example, 1.5 units at 80 gives 120, and 2 units with no unit value and a policy
                // price of 60 gives 120. When the branch has no parameter row, the subquery is
                // null, and SUM skips that service.
                servicos = DbContext.ObterScalar<decimal?>(@"SELECT SUM(CASE WHEN COALESCE(OS.VAL_SERVICO_UNITARIO, 0) > 0
                                                                             THEN PKS.UNIDADE_TEMPO * OS.VAL_SERVICO_UNITARIO
                                                                             ELSE (SELECT COALESCE(PKS.UNIDADE_TEMPO * PP.PRC_PUBLICO, 0)
                                                                                     FROM OFI_PARAMETRO PAR, OFI_POLITICA_PRECO PP
                                                                                    WHERE PAR.EMPRESA = PKS.EMPRESA
                                                                                      AND PAR.REVENDA = :Revenda
                                                                                      AND PP.EMPRESA = PAR.EMPRESA
                                                                                      AND PP.REVENDA = PAR.REVENDA
                                                                                      AND PP.POLITICA_PRECO = PAR.POLITICA_PADRAO)
                                                                        END)
                                                              FROM PEC_KIT_SERVICO PKS
                                                              LEFT OUTER JOIN OFI_SERVICO OS ON (OS.EMPRESA = PKS.EMPRESA AND OS.SERVICO = PKS.SERVICO)
                                                             WHERE PKS.EMPRESA = :Empresa
                                                               AND PKS.KIT = :Kit", new { Empresa, Revenda, Kit }) ?? 0;
            }

            // The total is added in decimal before the cast to float. For example, parts of 25.50
            // and services of 240 give a PrecoTotal of 265.50.
            return new PrecoKit
            {
                Pecas = (float)pecas,
                Servicos = (float)servicos,
                PrecoTotal = (float)(pecas + servicos)
            };
        }

        /// <summary>
        /// Diagnosis kits (type O) for the kit picker of the diagnosis screen.
        /// </summary>
        public SelRegistro SelRegistroDiagnosticoKit(SelRegistroBaseModel pFiltro)
        {
            // Only type O kits are listed, with no active-flag condition. The company number is
            // written into the command text, which the picker runs later, and the previously
            // selected keys are passed through unchanged.
            return MontaSelRegistroKit($"SELECT KIT, DES_KIT FROM PEC_KIT WHERE EMPRESA = {pFiltro.Empresa} AND TIPO = 'O' ORDER BY KIT", pFiltro.Selecionados);
        }

        /// <summary>
        /// Active kits of the company for the kit picker, of the type asked for when one is given.
        /// </summary>
        public SelRegistro SelRegistroKit(SelRegistroKitModel pFiltro)
        {
            // Only the first character of the trimmed type is used, with any quote doubled so the
            // value stays inside its literal. For example, "P1" gives " AND TIPO = 'P'", and a
            // blank type adds no condition.
            var filtroTipo = string.IsNullOrWhiteSpace(pFiltro.Tipo) ? "" : $" AND TIPO = '{pFiltro.Tipo.Trim().Substring(0, 1).Replace("'", "''")}'";
            // Active here means KIT_ATIVO is S or null, the same rule GetPecKit applies when
            // kitAtivo is true.
            return MontaSelRegistroKit($"SELECT KIT, DES_KIT FROM PEC_KIT WHERE EMPRESA = {pFiltro.Empresa} AND COALESCE(KIT_ATIVO, 'S') = 'S'{filtroTipo} ORDER BY KIT", pFiltro.Selecionados);
        }

        /// <summary>
        /// Vehicle models of the company for the model picker of the kit screen.
        /// </summary>
        public SelRegistro SelRegistroModelo(SelRegistroBaseModel pFiltro)
        {
            SelRegistro oSelRegistro = new SelRegistro();

            // Model keys are text, so the key is flagged as string, whereas the kit pickers use a
            // numeric key.
            oSelRegistro.fChaveTipoString = true;
            oSelRegistro.fCampoChave = "Modelo";
            oSelRegistro.fSeparadorCampo = ".";
            oSelRegistro.fSeparadorRegistro = ",";
            oSelRegistro.Colunas = new String[]
            {
                "Modelo",
                "Descrição"
            };
            // Every model of the company is offered, ordered by code, with no filter on whether a
            // kit exists for it.
            oSelRegistro.fCommandText = $"SELECT MODELO, DES_MODELO FROM VEI_MODELO WHERE EMPRESA = {pFiltro.Empresa} ORDER BY MODELO";
            oSelRegistro.fIndice = 0;
            oSelRegistro.fMultiplaEscolha = false;
            oSelRegistro.fSelecionados = pFiltro.Selecionados;

            return oSelRegistro;
        }

        /// <summary>
        /// Shared by both kit pickers. It sets a single-choice picker keyed on the numeric Kit
        /// column, with "." between fields and "," between records, and starts from column index 0.
        /// </summary>
        private static SelRegistro MontaSelRegistroKit(string comando, string selecionados)
        {
            SelRegistro oSelRegistro = new SelRegistro();

            oSelRegistro.fChaveTipoString = false;
            oSelRegistro.fCampoChave = "Kit";
            oSelRegistro.fSeparadorCampo = ".";
            oSelRegistro.fSeparadorRegistro = ",";
            oSelRegistro.Colunas = new String[]
            {
                "Kit",
                "Descrição"
            };
            oSelRegistro.fCommandText = comando;
            oSelRegistro.fIndice = 0;
            oSelRegistro.fMultiplaEscolha = false;
            oSelRegistro.fSelecionados = selecionados;

            return oSelRegistro;
        }

        #endregion

        #region Rotinas

        /// <summary>
        /// Registers a new kit under the next kit number of the company, links it to the branch
        /// of the record and returns the number.
        /// </summary>
        public int PostKit(DetalhePecKitModel model)
        {
            // The transaction opens before the number is taken, so the allocation, the insert, the
            // branch link and the log commit together or are all undone.
            var transaction = DbContext.IniciaTransacao();
            try
            {
                // Any Kit value sent by the caller is overwritten with the next number from the
                // helper, taken inside the transaction.
                model.Kit = funcoesGerais.BuscaProximoNumeroTran(model.Empresa, 1, PEC_KIT, "KIT", 1, "", 0, transaction);
                // A creation date sent by the caller is kept; only the last-change date is always
                // set to now.
                model.DtaCriacao = model.DtaCriacao ?? DateTime.Now;
                model.DtaUltimaAlteracao = DateTime.Now;

                InsereKit(model, transaction);

                // The branch link is written only for a positive Revenda. A kit saved with Revenda
                // 0 has no PEC_KIT_REVENDA row, so GetPecKit with pObrigaExistirRevenda and a
                // branch filter will not find it.
                if (model.Revenda > 0)
                {
                    DbContext.Execute(@"INSERT INTO PEC_KIT_REVENDA (EMPRESA, KIT, REVENDA) VALUES (:Empresa, :Kit, :Revenda)",
                        new { model.Empresa, model.Kit, model.Revenda }, transaction);
                }

                // An empty model stands as the old state for an insert, so every filled property
                // is logged as new, under action I.
                funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", PEC_KIT, $"{model.Empresa}-{model.Kit}", new DetalhePecKitModel(), model, transaction);

                DbContext.CommitTransaction(transaction);
            }
            catch
            {
                // Undoes every write of the routine, then rethrows with the original stack.
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            return model.Kit.Value;
        }

        /// <summary>
        /// Updates the kit record; a kit whose edition is blocked (BLOQUEIA_EDICAO S) is refused.
        /// </summary>
        public void PutKit(DetalhePecKitModel model)
        {
            // The old record serves both the edit-block check and the log. A null Kit becomes 0,
            // so the lookup is for kit 0.
            var anterior = GetDetalhePecKit(model.Empresa, model.Kit.GetValueOrDefault());
            if (anterior == null)
            {
                throw new BeltaroException("Kit não cadastrado.", null, 412);
            }

            // The block is read from the stored record, not from the incoming model. Once a kit is
            // saved with BLOQUEIA_EDICAO S, later calls here are refused.
            if (anterior.BloqueiaEdicao == 'S')
            {
                throw new BeltaroException("A edição deste kit está bloqueada.", null, 412);
            }

            model.DtaUltimaAlteracao = DateTime.Now;

            // Every column except EMPRESA, KIT and DTA_CRIACAO is overwritten from the model,
            // bound by property name, so properties left empty in the model clear their columns.
            // The update and the log after it run without a transaction.
            DbContext.Execute(@"UPDATE PEC_KIT SET
                   DES_KIT = :DesKit,
                   TIPO = :Tipo,
                   DES_NF_MO = :DesNfMo,
                   PRECO_PECAS = :PrecoPecas,
                   PRECO_SERVICOS = :PrecoServicos,
                   CALCULA_PRECO = :CalculaPreco,
                   FABRICACAO = :Fabricacao,
                   CHASSI_INI = :ChassiIni,
                   CHASSI_FIM = :ChassiFim,
                   ACABAMENTO = :Acabamento,
                   MOTOR1 = :Motor1,
                   MOTOR2 = :Motor2,
                   MOTOR3 = :Motor3,
                   MOTOR4 = :Motor4,
                   KIT_FABRICA = :KitFabrica,
                   MODELO_VEICULO = :ModeloVeiculo,
                   ACRESCIMO_DESCONTO = :AcrescimoDesconto,
                   ANO_MODELO = :AnoModelo,
                   ANO_FABRICACAO = :AnoFabricacao,
                   KIT_ATIVO = :KitAtivo,
                   DTA_INICIO = :DtaInicio,
                   DTA_FIM = :DtaFim,
                   TIPO_OFERTA = :TipoOferta,
                   OFERTA_POR_CHASSI = :OfertaPorChassi,
                   OFERTA_POR_CPF = :OfertaPorCpf,
                   VAL_DESCONTO_SERV_MPS = :ValDescontoServMps,
                   GRUPOAPLICACAO = :GrupoAplicacao,
                   INF_ADICIONAIS = :InfAdicionais,
                   DTA_VENCIMENTO = :DtaVencimento,
                   VERSAO_CHECKLIST = :VersaoChecklist,
                   COD_GARANTIA = :CodGarantia,
                   TIPO_CONTRATO = :TipoContrato,
                   DESCRICAO_CONTRATO = :DescricaoContrato,
                   VAL_TOTAL = :ValTotal,
                   TIPO_REGISTRO = :TipoRegistro,
                   CODEDR = :CodEdr,
                   PER_DESCONTO = :PerDesconto,
                   PER_MONTADORA_MO = :PerMontadoraMo,
                   PER_REDE_MO = :PerRedeMo,
                   PER_CLI_FINAL_MO = :PerCliFinalMo,
                   MODELO_SEMI_CLARO = :ModeloSemiClaro,
                   TIPO_KIT_SELROZO = :TipoKitSelrozo,
                   BLOQUEIA_EDICAO = :BloqueiaEdicao,
                   DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao,
                   KILOMETRAGEM = :Kilometragem,
                   INTEGRA_ECOMMERCE = :IntegraEcommerce,
                   PESO_KIT = :PesoKit,
                   ALTURAKIT = :AlturaKit,
                   LARGURA_KIT = :LarguraKit,
                   COMPRIMENTO_KIT = :ComprimentoKit,
                   MESES = :Meses,
                   DES_MOBILE = :DesMobile,
                   DIAS_PREPARACAO_ENVIO = :DiasPreparacaoEnvio,
                   DES_TITULO_ECOMMERCE = :DesTituloEcommerce,
                   DES_LONGA_ECOMMERCE = :DesLongaEcommerce,
                   VAL_FRETE_ECOMMERCE = :ValFreteEcommerce,
                   ID_CICLO_TAB_PERODICOS = :IdCicloTabPeriodicos,
                   TIPO_SERVICO_APP = :TipoServicoApp
                 WHERE EMPRESA = :Empresa
                   AND KIT = :Kit", model);

            // The stored record before the update and the incoming model are logged as old and
            // new, under action A.
            funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", PEC_KIT, $"{model.Empresa}-{model.Kit}", anterior, model);
        }

        /// <summary>
        /// Deletes the kit with its parts, services and branch links.
        /// </summary>
        public bool DeleteKit(int Empresa, int Kit)
        {
            // Existence is checked before the transaction opens, so a missing kit raises 412
            // without touching any table.
            var anterior = GetDetalhePecKit(Empresa, Kit);
            if (anterior == null)
            {
                throw new BeltaroException("Kit não cadastrado.", null, 412);
            }

            var transaction = DbContext.IniciaTransacao();
            try
            {
                var chave = new { Empresa, Kit };
                // The child rows are removed before the PEC_KIT row. All four deletes and the log
                // entry commit together or are all rolled back.
                DbContext.Execute("DELETE FROM PEC_PECAS_KIT WHERE EMPRESA = :Empresa AND KIT = :Kit", chave, transaction);
                DbContext.Execute("DELETE FROM PEC_KIT_SERVICO WHERE EMPRESA = :Empresa AND KIT = :Kit", chave, transaction);
                DbContext.Execute("DELETE FROM PEC_KIT_REVENDA WHERE EMPRESA = :Empresa AND KIT = :Kit", chave, transaction);
                DbContext.Execute("DELETE FROM PEC_KIT WHERE EMPRESA = :Empresa AND KIT = :Kit", chave, transaction);

                // The old record against an empty model logs every value as removed, under action
                // E.
                funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", PEC_KIT, $"{Empresa}-{Kit}", anterior, new DetalhePecKitModel(), transaction);

                DbContext.CommitTransaction(transaction);
            }
            catch
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            // The result is always true; failures reach the caller as exceptions.
            return true;
        }

        /// <summary>
        /// Saves the short kit record: a new kit (under the next number) when Kit is empty,
        /// otherwise the kit's description, type, prices and flags. Returns the kit number.
        /// </summary>
        public int GravarKit(GravarKitModel model)
        {
            // The update path needs a positive number that already exists. A positive number that
            // does not exist falls through to the insert, which takes the next number instead. For
            // example, Kit 57 with no such kit creates a new kit under the next number, not under
            // 57.
            if (model.Kit.GetValueOrDefault() > 0 && ExisteKit(model.Empresa, model.Kit.Value))
            {
                // Only these nine columns are written, with no transaction and no log entry. Tipo,
                // CalculaPreco and KitAtivo are converted with ToString to match the text columns.
                DbContext.Execute(@"UPDATE PEC_KIT SET
                                           DES_KIT = :DesKit,
                                           TIPO = :Tipo,
                                           DES_NF_MO = :DesNfMo,
                                           PRECO_PECAS = :PrecoPecas,
                                           PRECO_SERVICOS = :PrecoServicos,
                                           CALCULA_PRECO = :CalculaPreco,
                                           ACRESCIMO_DESCONTO = :AcrescimoDesconto,
                                           KIT_ATIVO = :KitAtivo,
                                           DTA_ULTIMA_ALTERACAO = :Agora
                                     WHERE EMPRESA = :Empresa
                                       AND KIT = :Kit", new
                {
                    model.DesKit,
                    Tipo = model.Tipo.ToString(),
                    model.DesNfMo,
                    model.PrecoPecas,
                    model.PrecoServicos,
                    CalculaPreco = model.CalculaPreco.ToString(),
                    model.AcrescimoDesconto,
                    KitAtivo = model.KitAtivo.ToString(),
                    Agora = DateTime.Now,
                    model.Empresa,
                    model.Kit
                });

                return model.Kit.Value;
            }

            var transaction = DbContext.IniciaTransacao();
            try
            {
                // The number is allocated inside the transaction, as in PostKit, overwriting
                // whatever the model held.
                model.Kit = funcoesGerais.BuscaProximoNumeroTran(model.Empresa, 1, PEC_KIT, "KIT", 1, "", 0, transaction);

                // Both dates take the same Agora value. Columns not listed get whatever the table
                // gives unlisted columns.
                DbContext.Execute(@"INSERT INTO PEC_KIT (EMPRESA, KIT, DES_KIT, TIPO, DES_NF_MO, PRECO_PECAS, PRECO_SERVICOS,
                                                         CALCULA_PRECO, ACRESCIMO_DESCONTO, KIT_ATIVO, DTA_CRIACAO, DTA_ULTIMA_ALTERACAO)
                                    VALUES (:Empresa, :Kit, :DesKit, :Tipo, :DesNfMo, :PrecoPecas, :PrecoServicos,
                                            :CalculaPreco, :AcrescimoDesconto, :KitAtivo, :Agora, :Agora)", new
                {
                    model.Empresa,
                    model.Kit,
                    model.DesKit,
                    Tipo = model.Tipo.ToString(),
                    model.DesNfMo,
                    model.PrecoPecas,
                    model.PrecoServicos,
                    CalculaPreco = model.CalculaPreco.ToString(),
                    model.AcrescimoDesconto,
                    KitAtivo = model.KitAtivo.ToString(),
                    Agora = DateTime.Now
                }, transaction);

                // An empty GravarKitModel stands as the old state, so the log records only the
                // short fields of this model.
                funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", PEC_KIT, $"{model.Empresa}-{model.Kit}", new GravarKitModel(), model, transaction);

                DbContext.CommitTransaction(transaction);
            }
            catch
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            return model.Kit.Value;
        }

        /// <summary>
        /// Marks the kit as changed at the given moment (its parts or services were edited).
        /// </summary>
        public void AlteraDtaUltimaAlteracao(int empresa, int kit, DateTime dataAlteracao, IDbTransaction transaction = null)
        {
            // Nothing checks that the kit exists; for a missing kit the UPDATE simply changes no
            // row.
            DbContext.Execute("UPDATE PEC_KIT SET DTA_ULTIMA_ALTERACAO = :dataAlteracao WHERE EMPRESA = :empresa AND KIT = :kit",
                new { empresa, kit, dataAlteracao }, transaction);
        }

        /// <summary>
        /// Copies the kit, with its parts, services and branch links, under a new number.
        /// </summary>
        public string DuplicarKit(DuplicaKitRequestModel model)
        {
            // A null Kit becomes 0, and CopiaKit raises 412 unless kit 0 exists. The null model
            // keeps the source's own vehicle model.
            var novoKit = CopiaKit(model.Empresa, model.Kit.GetValueOrDefault(), null);
            return $"Kit duplicado com sucesso! Novo kit: {novoKit}.";
        }

        /// <summary>
        /// Copies the kit once for each vehicle model selected (a list separated by commas or
        /// semicolons), each copy bound to its model.
        /// </summary>
        public string DuplicaKitModelo(DuplicaKitModeloRequestModel model)
        {
            // Entries are split on commas and semicolons, trimmed of spaces and then of single
            // quotes, and empty pieces are dropped. For example, "'M1'; M2,,M3" gives M1, M2 and
            // M3.
            var modelos = (model.ModelosSelecionados ?? "")
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim().Trim('\''))
                .Where(x => x.Length > 0)
                .ToList();

            if (!modelos.Any())
            {
                throw new BeltaroException("Nenhum modelo selecionado.", null, 412);
            }

            // Each copy runs in its own transaction. If the third copy fails, the first two stay
            // in place and the exception reaches the caller without the summary message.
            var novosKits = modelos.Select(modelo => CopiaKit(model.Empresa, model.Kit.GetValueOrDefault(), modelo)).ToList();

            // For example, three models could produce "Kit duplicado com sucesso para 3 modelo(s)!
            // Novos kits: 101, 102, 103.".
            return $"Kit duplicado com sucesso para {novosKits.Count} modelo(s)! Novos kits: {string.Join(", ", novosKits)}.";
        }

        /// <summary>
        /// Copies with INSERT ... SELECT so the values never pass through the application. It
        /// returns the new number for the callers' messages.
        /// </summary>
        private int CopiaKit(int empresa, int kit, string modelo)
        {
            // This check runs before the transaction; the copies themselves read the source inside
            // it.
            if (!ExisteKit(empresa, kit))
            {
                throw new BeltaroException("Kit não cadastrado.", null, 412);
            }

            var transaction = DbContext.IniciaTransacao();
            try
            {
                var novoKit = funcoesGerais.BuscaProximoNumeroTran(empresa, 1, PEC_KIT, "KIT", 1, "", 0, transaction);
                // One parameter object serves all four statements; each statement uses only the
                // names it needs.
                var parametros = new { empresa, kit, novoKit, modelo, Agora = DateTime.Now };

                // The column list begins with KIT, both dates and MODELO_VEICULO, then follows the
                // SELECT list in the same order, so the two lists must stay aligned by position.
                // When modelo is null, the source's own model is copied; otherwise the given model
                // is bound. BLOQUEIA_EDICAO, KIT_ATIVO and the prices are copied as they are.
                DbContext.Execute(@"INSERT INTO PEC_KIT (KIT, DTA_CRIACAO, DTA_ULTIMA_ALTERACAO, MODELO_VEICULO, EMPRESA, DES_KIT, TIPO, DES_NF_MO, PRECO_PECAS, PRECO_SERVICOS, CALCULA_PRECO, FABRICACAO, CHASSI_INI, CHASSI_FIM, ACABAMENTO, MOTOR1, MOTOR2, MOTOR3, MOTOR4, KIT_FABRICA, ACRESCIMO_DESCONTO, ANO_MODELO, ANO_FABRICACAO, KIT_ATIVO, DTA_INICIO, DTA_FIM, TIPO_OFERTA, OFERTA_POR_CHASSI, OFERTA_POR_CPF, VAL_DESCONTO_SERV_MPS, GRUPOAPLICACAO, INF_ADICIONAIS, DTA_VENCIMENTO, VERSAO_CHECKLIST, COD_GARANTIA, TIPO_CONTRATO, DESCRICAO_CONTRATO, VAL_TOTAL, TIPO_REGISTRO, CODEDR, PER_DESCONTO, PER_MONTADORA_MO, PER_REDE_MO, PER_CLI_FINAL_MO, MODELO_SEMI_CLARO, TIPO_KIT_SELROZO, BLOQUEIA_EDICAO, KILOMETRAGEM, INTEGRA_ECOMMERCE, PESO_KIT, ALTURAKIT, LARGURA_KIT, COMPRIMENTO_KIT, MESES, DES_MOBILE, DIAS_PREPARACAO_ENVIO, DES_TITULO_ECOMMERCE, DES_LONGA_ECOMMERCE, VAL_FRETE_ECOMMERCE, ID_CICLO_TAB_PERODICOS, TIPO_SERVICO_APP)
                                    SELECT :novoKit, :Agora, :Agora, " + (modelo == null ? "MODELO_VEICULO" : ":modelo") + @", EMPRESA, DES_KIT, TIPO, DES_NF_MO, PRECO_PECAS, PRECO_SERVICOS, CALCULA_PRECO, FABRICACAO, CHASSI_INI, CHASSI_FIM, ACABAMENTO, MOTOR1, MOTOR2, MOTOR3, MOTOR4, KIT_FABRICA, ACRESCIMO_DESCONTO, ANO_MODELO, ANO_FABRICACAO, KIT_ATIVO, DTA_INICIO, DTA_FIM, TIPO_OFERTA, OFERTA_POR_CHASSI, OFERTA_POR_CPF, VAL_DESCONTO_SERV_MPS, GRUPOAPLICACAO, INF_ADICIONAIS, DTA_VENCIMENTO, VERSAO_CHECKLIST, COD_GARANTIA, TIPO_CONTRATO, DESCRICAO_CONTRATO, VAL_TOTAL, TIPO_REGISTRO, CODEDR, PER_DESCONTO, PER_MONTADORA_MO, PER_REDE_MO, PER_CLI_FINAL_MO, MODELO_SEMI_CLARO, TIPO_KIT_SELROZO, BLOQUEIA_EDICAO, KILOMETRAGEM, INTEGRA_ECOMMERCE, PESO_KIT, ALTURAKIT, LARGURA_KIT, COMPRIMENTO_KIT, MESES, DES_MOBILE, DIAS_PREPARACAO_ENVIO, DES_TITULO_ECOMMERCE, DES_LONGA_ECOMMERCE, VAL_FRETE_ECOMMERCE, ID_CICLO_TAB_PERODICOS, TIPO_SERVICO_APP
                                      FROM PEC_KIT
                                     WHERE EMPRESA = :empresa
                                       AND KIT = :kit", parametros, transaction);

                // Parts are copied with their stored unit values and discounts, not repriced.
                DbContext.Execute(@"INSERT INTO PEC_PECAS_KIT (KIT, EMPRESA, ITEM_ESTOQUE, QUANTIDADE, VAL_UNITARIO, VAL_DESCONTO_MPS, CODIGO_PACOTE, PER_DESCONTO)
                                    SELECT :novoKit, EMPRESA, ITEM_ESTOQUE, QUANTIDADE, VAL_UNITARIO, VAL_DESCONTO_MPS, CODIGO_PACOTE, PER_DESCONTO
                                      FROM PEC_PECAS_KIT
                                     WHERE EMPRESA = :empresa
                                       AND KIT = :kit", parametros, transaction);

                // Services keep their time units, unit values and discounts.
                DbContext.Execute(@"INSERT INTO PEC_KIT_SERVICO (EMPRESA, KIT, SERVICO, UNIDADE_TEMPO, VAL_UNITARIO, PER_DESCONTO)
                                    SELECT EMPRESA, :novoKit, SERVICO, UNIDADE_TEMPO, VAL_UNITARIO, PER_DESCONTO
                                      FROM PEC_KIT_SERVICO
                                     WHERE EMPRESA = :empresa
                                       AND KIT = :kit", parametros, transaction);

                // Copying the branch links keeps the copy visible to branch-filtered searches,
                // like its source.
                DbContext.Execute(@"INSERT INTO PEC_KIT_REVENDA (EMPRESA, KIT, REVENDA)
                                    SELECT EMPRESA, :novoKit, REVENDA
                                      FROM PEC_KIT_REVENDA
                                     WHERE EMPRESA = :empresa
                                       AND KIT = :kit", parametros, transaction);

                // No log entry is written for a copy, unlike PostKit and GravarKit.
                DbContext.CommitTransaction(transaction);

                return novoKit;
            }
            catch
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Binds every column from DetalhePecKitModel by property name. PostKit calls it only after
        /// setting Kit and both dates, inside its transaction.
        /// </summary>
        private void InsereKit(DetalhePecKitModel model, IDbTransaction transaction)
        {
            DbContext.Execute(@"INSERT INTO PEC_KIT (
                   EMPRESA,
                   KIT,
                   DES_KIT,
                   TIPO,
                   DES_NF_MO,
                   PRECO_PECAS,
                   PRECO_SERVICOS,
                   CALCULA_PRECO,
                   FABRICACAO,
                   CHASSI_INI,
                   CHASSI_FIM,
                   ACABAMENTO,
                   MOTOR1,
                   MOTOR2,
                   MOTOR3,
                   MOTOR4,
                   KIT_FABRICA,
                   MODELO_VEICULO,
                   ACRESCIMO_DESCONTO,
                   ANO_MODELO,
                   ANO_FABRICACAO,
                   KIT_ATIVO,
                   DTA_INICIO,
                   DTA_FIM,
                   DTA_CRIACAO,
                   TIPO_OFERTA,
                   OFERTA_POR_CHASSI,
                   OFERTA_POR_CPF,
                   VAL_DESCONTO_SERV_MPS,
                   GRUPOAPLICACAO,
                   INF_ADICIONAIS,
                   DTA_VENCIMENTO,
                   VERSAO_CHECKLIST,
                   COD_GARANTIA,
                   TIPO_CONTRATO,
                   DESCRICAO_CONTRATO,
                   VAL_TOTAL,
                   TIPO_REGISTRO,
                   CODEDR,
                   PER_DESCONTO,
                   PER_MONTADORA_MO,
                   PER_REDE_MO,
                   PER_CLI_FINAL_MO,
                   MODELO_SEMI_CLARO,
                   TIPO_KIT_SELROZO,
                   BLOQUEIA_EDICAO,
                   DTA_ULTIMA_ALTERACAO,
                   KILOMETRAGEM,
                   INTEGRA_ECOMMERCE,
                   PESO_KIT,
                   ALTURAKIT,
                   LARGURA_KIT,
                   COMPRIMENTO_KIT,
                   MESES,
                   DES_MOBILE,
                   DIAS_PREPARACAO_ENVIO,
                   DES_TITULO_ECOMMERCE,
                   DES_LONGA_ECOMMERCE,
                   VAL_FRETE_ECOMMERCE,
                   ID_CICLO_TAB_PERODICOS,
                   TIPO_SERVICO_APP)
                 VALUES (
                   :Empresa,
                   :Kit,
                   :DesKit,
                   :Tipo,
                   :DesNfMo,
                   :PrecoPecas,
                   :PrecoServicos,
                   :CalculaPreco,
                   :Fabricacao,
                   :ChassiIni,
                   :ChassiFim,
                   :Acabamento,
                   :Motor1,
                   :Motor2,
                   :Motor3,
                   :Motor4,
                   :KitFabrica,
                   :ModeloVeiculo,
                   :AcrescimoDesconto,
                   :AnoModelo,
                   :AnoFabricacao,
                   :KitAtivo,
                   :DtaInicio,
                   :DtaFim,
                   :DtaCriacao,
                   :TipoOferta,
                   :OfertaPorChassi,
                   :OfertaPorCpf,
                   :ValDescontoServMps,
                   :GrupoAplicacao,
                   :InfAdicionais,
                   :DtaVencimento,
                   :VersaoChecklist,
                   :CodGarantia,
                   :TipoContrato,
                   :DescricaoContrato,
                   :ValTotal,
                   :TipoRegistro,
                   :CodEdr,
                   :PerDesconto,
                   :PerMontadoraMo,
                   :PerRedeMo,
                   :PerCliFinalMo,
                   :ModeloSemiClaro,
                   :TipoKitSelrozo,
                   :BloqueiaEdicao,
                   :DtaUltimaAlteracao,
                   :Kilometragem,
                   :IntegraEcommerce,
                   :PesoKit,
                   :AlturaKit,
                   :LarguraKit,
                   :ComprimentoKit,
                   :Meses,
                   :DesMobile,
                   :DiasPreparacaoEnvio,
                   :DesTituloEcommerce,
                   :DesLongaEcommerce,
                   :ValFreteEcommerce,
                   :IdCicloTabPeriodicos,
                   :TipoServicoApp)", model, transaction);
        }

        #endregion

        #region ECommerce

        /// <summary>
        /// How the e-commerce price of the kit is formed: each part with its quantity, the item's
        /// public price and the subtotal.
        /// </summary>
        public List<FormatacaoPrecoKitEcommerceModel> GetFormacaoPrecoKitECommerce(GetFormacaoPrecoKitECommerceRequestModel pFiltro)
        {
            // The coefficient columns come back null and the value origin is a fixed literal, so
            // every line is priced at the item's public price. The inner join drops parts whose
            // item has no PEC_ITEM_ESTOQUE row, and a null price shows as 0, which
            // AtualizaPrecoKitECommerce reports as zero-priced.
            return DbContext.ObterLista<FormatacaoPrecoKitEcommerceModel>(@"SELECT PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                                                                    PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                                                                    PPK.QUANTIDADE Quantidade,
                                                                                    NULL Coefiencia,
                                                                                    NULL OrigemCoeficiente,
                                                                                    'PRECO PUBLICO' OrigemValor,
                                                                                    COALESCE(PIE.PRECO_PUBLICO_ATUAL, 0) ValUnitario,
                                                                                    PPK.QUANTIDADE * COALESCE(PIE.PRECO_PUBLICO_ATUAL, 0) SubTotal
                                                                               FROM PEC_PECAS_KIT PPK
                                                                              INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPK.EMPRESA AND PIE.ITEM_ESTOQUE = PPK.ITEM_ESTOQUE)
                                                                              WHERE PPK.EMPRESA = :Empresa
                                                                                AND PPK.KIT = :Kit
                                                                              ORDER BY PIE.ITEM_ESTOQUE_PUB", new { pFiltro.Empresa, pFiltro.Kit });
        }

        /// <summary>
        /// For each e-commerce kit (INTEGRA_ECOMMERCE S) matching the filter, forms the price from
        /// its parts (GetFormacaoPrecoKitECommerce) plus its e-commerce freight; when Calcular is
        /// not N and no part is priced at zero, the parts price is written to the kit.
        /// </summary>
        public List<AtualizaPrecoKitECommerce> AtualizaPrecoKitECommerce(AtualizaPrecoKitECommerceRequestModel pFiltro)
        {
            // The positional arguments mean the active filter applies, an empty result raises 412,
            // and a search by company alone is allowed. pObrigaExistirRevenda keeps its default,
            // so a branch filter requires a PEC_KIT_REVENDA link. A TipoKit of '\0' means no type
            // filter.
            var kits = GetPecKit(new ConsultaKit
            {
                Empresa = pFiltro.Empresa,
                NroInicialKit = pFiltro.NroInicialKit,
                NroFinalKit = pFiltro.NroFinalKit,
                kitAtivo = pFiltro.kitAtivo,
                TipoKit = pFiltro.TipoKit == '\0' ? (char?)null : pFiltro.TipoKit,
                Descricao = pFiltro.Descricao,
                Fabricante = pFiltro.Fabricante,
                Modelo = pFiltro.Modelo,
                Revenda = pFiltro.Revenda
            }, false, true, false);

            // The kits found are also stored on the request object, so the caller sees them after
            // the call returns.
            pFiltro.ResultKit = kits;

            var retorno = new List<AtualizaPrecoKitECommerce>();
            foreach (var kit in kits)
            {
                // The record is re-read for every kit because the search returns only number and
                // description. Kits not marked S for e-commerce are left out of the result.
                var detalhe = GetDetalhePecKit(pFiltro.Empresa, kit.Kit.GetValueOrDefault());
                if (detalhe == null || detalhe.IntegraEcommerce != 'S')
                    continue;

                // Calcular and TipoCalculoEcommerce both come from the stored CALCULA_PRECO, one
                // as a char and one as a string.
                var preco = new AtualizaPrecoKitECommerce
                {
                    Calcular = detalhe.CalculaPreco,
                    TipoCalculoEcommerce = detalhe.CalculaPreco.ToString(),
                    ResultPrecoKitEcommerce = GetFormacaoPrecoKitECommerce(new GetFormacaoPrecoKitECommerceRequestModel { Empresa = pFiltro.Empresa, Kit = kit.Kit.GetValueOrDefault() })
                };

                // A single part priced at zero flags the whole kit, and the message lists the
                // public codes of every zero-priced part.
                preco.PecasPrecoZerado = preco.ResultPrecoKitEcommerce.Any(x => x.ValUnitario == 0);
                if (preco.PecasPrecoZerado)
                {
                    preco.PecasPrecoZeradoText = $"O kit {kit.Kit} possui peças com preço zerado: {string.Join(", ", preco.ResultPrecoKitEcommerce.Where(x => x.ValUnitario == 0).Select(x => x.ItemEstoquePub))}.";
                }

                // Parts are summed from the breakdown, while services use the stored
                // PRECO_SERVICOS without recomputing. For example, parts 25.50, services 240 and
                // freight 15 give PrecoKit 265.50 and a total of 280.50.
                preco.PrecoKit = preco.ResultPrecoKitEcommerce.Sum(x => x.SubTotal) + detalhe.PrecoServicos;
                preco.FreteKit = detalhe.ValFreteEcommerce ?? 0;
                preco.ValorTotalEcommerce = preco.PrecoKit + preco.FreteKit;

                // Only PRECO_PECAS and the change date are written, and only when CALCULA_PRECO is
                // not N and no part is priced at zero. The stored services price is never changed
                // here.
                if (detalhe.CalculaPreco != 'N' && !preco.PecasPrecoZerado)
                {
                    DbContext.Execute(@"UPDATE PEC_KIT SET PRECO_PECAS = :PrecoPecas, DTA_ULTIMA_ALTERACAO = :Agora
                                         WHERE EMPRESA = :Empresa AND KIT = :Kit",
                        new { PrecoPecas = preco.ResultPrecoKitEcommerce.Sum(x => x.SubTotal), Agora = DateTime.Now, pFiltro.Empresa, kit.Kit });
                }

                // Kits skipped by the zero-price rule are still returned, carrying their flag and
                // message.
                retorno.Add(preco);
            }

            return retorno;
        }

        #endregion

        #region Integracoes

        /// <summary>
        /// The e-commerce integrations the kit is linked to (PEC_KITS_INTEGRADOS).
        /// </summary>
        public List<ObterIntegracaoEcommerceKitResponseModel> ObterEcommerceKit(ObterIntegracaoEcommerceKitRequestModel filtro, IDbTransaction dbTransaction = null)
        {
            // A new integrations module is built on the same context for each call, so it works
            // against the same connection and optional transaction.
            return new PecKitsIntegradosModulo(DbContext).ObterIntegracaoEcommerceKit(filtro, dbTransaction);
        }

        /// <summary>
        /// Saves the kit's link to an integration: a new link when it has no id, otherwise the
        /// link with that id.
        /// </summary>
        public string SalvarIntegracaoEcommerceKit(SalvarIntegracaoEcommerceKitRequestModel pfiltro, IDbTransaction dbTransaction = null)
        {
            var modulo = new PecKitsIntegradosModulo(DbContext);

            // A null or zero id both mean the link does not exist yet, so a new link is inserted.
            if (pfiltro.IdKitIntegrado.GetValueOrDefault() == 0)
            {
                return modulo.InserirIntegracaoEcommerceKit(new InserirIntegracaoEcommerceKitRequestModel
                {
                    Empresa = pfiltro.Empresa,
                    Revenda = pfiltro.Revenda,
                    Kit = pfiltro.Kit,
                    Integracao = pfiltro.Integracao,
                    Integrado = pfiltro.Integrado
                }, dbTransaction);
            }

            // Value is reached only when the id is nonzero, so it is not null here.
            return modulo.AlterarIntegracaoEcommerceKit(new AlterarIntegracaoEcommerceKitRequestModel
            {
                Empresa = pfiltro.Empresa,
                Revenda = pfiltro.Revenda,
                Kit = pfiltro.Kit,
                IdKitIntegrado = pfiltro.IdKitIntegrado.Value,
                Integracao = pfiltro.Integracao,
                Integrado = pfiltro.Integrado
            }, dbTransaction);
        }

        /// <summary>
        /// The delete is handed to the integrations module on the same context, using the caller's
        /// transaction when one is given.
        /// </summary>
        public string DeleteIntegracaoEcommerceKit(DeleteIntegracaoEcommerceKitRequestModel filtro, IDbTransaction dbTransaction = null)
        {
            return new PecKitsIntegradosModulo(DbContext).DeleteIntegracaoEcommerceKit(filtro, dbTransaction);
        }

        /// <summary>
        /// The integrations registered, filtered by name.
        /// </summary>
        public List<ObterIntegracoesResponseModel> ObterIntegracoes(ObterIntegracoesRequestModel filtro)
        {
            // Unlike the other integration calls, this one takes no transaction and reads through
            // the context's own connection.
            return new PecIntegracoesModulo(DbContext).ObterIntegracoes(filtro);
        }

        #endregion
    }
}
