/*
 * Reads, writes and deletes OFI_TIPO_SERVICO rows for one company and branch, and builds the fixed
 * code lists, brand gates and SelRegistro pickers that screens use around those rows. Insert and
 * update trim the code, default ScaContratoManutencao to 'N' and write the row. When the branch
 * brand is "SCA" and the OS type is "G" or "C", they then copy goodwill and warranty data through
 * the injected Sca module, and last they log the change through FuncoesGerais. The brand is
 * fetched from GerRevendaModulo on each call and switches filters such as the Selrozo flag.
 * Pickers fill a SelRegistro, call execute and return it.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Lists, creates, edits and deletes workshop service types in OFI_TIPO_SERVICO, keyed by
    /// EMPRESA, REVENDA and TIPO_SERVICO. It also holds brand code lists, brand gates and record
    /// pickers. Most brand checks compare GerRevendaModulo.Marca against fixed codes such as
    /// "TOYO", "SCA", "RENNOTIA" and "NISS".
    /// </summary>
    public class OfiTipoServicoModulo : BaseModulo
    {
        /// <summary>
        /// Assigned only by the two-argument constructor. UpsertDadosScania calls through it, so
        /// any instance that saves "SCA" types with OS type "G" or "C" has to be built with that
        /// constructor.
        /// </summary>
        private readonly IScaOfiTipoServicoModulo moduloScaOfiTipoServico;

        #region [ Construtores ]
        /// <summary>
        /// Chains to the context-only constructor first, so the base class receives the context
        /// before the Sca module field is set.
        /// </summary>
        public OfiTipoServicoModulo(IScaOfiTipoServicoModulo moduloScaOfiTipoServico, IMelveLinDbContext dbContext) : this(dbContext)
        {
            this.moduloScaOfiTipoServico = moduloScaOfiTipoServico;
        }
        /// <summary>
        /// Passes null as the context. Members that go through DbContext depend on how BaseModulo
        /// handles that null. Members that use Conexao.GetInstance() or static helpers do not touch
        /// the injected context at all.
        /// </summary>
        public OfiTipoServicoModulo() : this(null)
        {
        }

        /// <summary>
        /// Per-instance helper shared by the three write methods, for the change log, and by
        /// UsuarioPodeIncluirOuEditarTipoServico, for the permission check. No constructor assigns
        /// it, so every constructor path gets one.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// The only constructor that talks to BaseModulo. The other two chain into it.
        /// </summary>
        public OfiTipoServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        #endregion

        #region [ Métodos Get ]
        /// <summary>
        /// Returns only active types: a null INATIVO counts as 'N'. For a "TOYO" branch it also
        /// keeps only rows flagged TIPO_OS_PADRAO_SELROZO = 'S'.
        /// </summary>
        public List<OfiTipoServicoSimplesModel> GetOfiTipoServicoSimples(int empresa, int revenda)
        {
            // The brand lookup runs before the SQL is built because it decides whether the Selrozo
            // fragment is spliced into the text.
            var marca = new GerRevendaModulo(empresa, revenda).Marca;

            // empresa and revenda are ints, so they go into the text as plain numeric literals.
            // For a brand other than "TOYO", the conditional yields an empty string and no extra
            // condition is added. For example, empresa 1 and revenda 2 give "where EMPRESA = 1 and
            // REVENDA = 2" followed by the INATIVO test.
            string command = $@"
                            select  TIPO_SERVICO as CodigoTipoServico, 
                                    DES_TIPO_SERVICO as DescricaoTipoServico,
                                    TIPO_SERVICO_OS as TipoServicoOs,
                                    VALORIZACAO as Valorizacao
                              from OFI_TIPO_SERVICO 
                            where EMPRESA = {empresa}
                              and REVENDA = {revenda}
                              and coalesce(INATIVO,'N') = 'N'
                            {(marca == "TOYO" ? " AND TIPO_OS_PADRAO_SELROZO = 'S'" : "")}
                            order by TIPO_SERVICO";

            // Runs on the shared Conexao instance rather than on the injected DbContext, so this
            // read does not go through the context this module was built with.
            return Conexao.GetInstance().ObterLista<OfiTipoServicoSimplesModel>(command);
        }

        /// <summary>
        /// Unlike GetOfiTipoServicoSimples, this overload applies no INATIVO or Selrozo filter. It
        /// returns every type of the branch with the full joined projection, ordered by code.
        /// </summary>
        public List<OfiTipoServicoModel> GetOfiTipoServico(int empresa, int revenda)
        {
            // GetSelectString ends at its last join, so the WHERE and ORDER BY must be appended
            // here. They must use the ots alias because the joined tables have the same key column
            // names.
            string query = GetSelectString() + " where ots.EMPRESA = :empresa and ots.REVENDA = :revenda order by ots.TIPO_SERVICO";

            return DbContext.ObterLista<OfiTipoServicoModel>(query, new { empresa, revenda });
        }

        /// <summary>
        /// The optional transaction lets a caller inside an open unit of work read a row it has
        /// just written. PadraoRevisoes calls this overload with no transaction, after the row is
        /// saved.
        /// </summary>
        public OfiTipoServicoModel GetOfiTipoServico(int empresa, int revenda, string tipoServico, IDbTransaction transaction = null)
        {
            string query = GetSelectString() + @" WHERE ots.EMPRESA = :empresa and
                                                           ots.REVENDA = :revenda and 
                                                           ots.TIPO_SERVICO = :tipoServico ";

            return this.DbContext.Obter<OfiTipoServicoModel>(query, new { empresa, revenda, tipoServico }, transaction);
        }

        /// <summary>
        /// Maps the stored TIPO_SERVICO_OS text to TipoServicoOficinaEnum by comparing it with each
        /// member's ObterDescricao text, in the order Externa, Revisao, ContratoManutencaoPMS,
        /// Garantia, Interna.
        /// </summary>
        public TipoServicoOficinaEnum GetOfiTipoServicoOs(int pEmpresa, int pRevenda, string pTipoServico, IDbTransaction transaction = null)
        {
            const string sql = "Select TIPO_SERVICO_OS From OFI_TIPO_SERVICO Where EMPRESA = :Empresa and REVENDA = :Revenda and TIPO_SERVICO = :TipoServico";

            // The letter is read as a string scalar inside the caller's transaction when one is
            // given. This is the same query RetornaTipoServicoSelecionado runs, but here the
            // result is mapped to the enum.
            var tipoServicoOs = this.DbContext.ObterScalar<string>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, TipoServico = pTipoServico }, transaction);

            // String equality is ordinal and case-sensitive, so a stored value differing only in
            // case from a description matches no member and falls through to the exception.
            if (TipoServicoOficinaEnum.Externa.ObterDescricao() == tipoServicoOs)
                return TipoServicoOficinaEnum.Externa;

            if (TipoServicoOficinaEnum.Revisao.ObterDescricao() == tipoServicoOs)
                return TipoServicoOficinaEnum.Revisao;

            if (TipoServicoOficinaEnum.ContratoManutencaoPMS.ObterDescricao() == tipoServicoOs)
                return TipoServicoOficinaEnum.ContratoManutencaoPMS;

            if (TipoServicoOficinaEnum.Garantia.ObterDescricao() == tipoServicoOs)
                return TipoServicoOficinaEnum.Garantia;

            if (TipoServicoOficinaEnum.Interna.ObterDescricao() == tipoServicoOs)
                return TipoServicoOficinaEnum.Interna;

            // Any stored value that matches none of the five descriptions ends here, so callers
            // must expect a BeltaroException rather than a default enum value.
            throw new BeltaroException("Tipo de Serviço selecionado não existe.");
        }

        /// <summary>
        /// Shared projection for full-model reads: the list and single-row reads, the before image
        /// in PutOfiTipoServico and the read before delete. The left joins keep types that have no
        /// SCA_OFI_TIPO_SERVICO row. For those rows, Goodwill and CodTipoGarantia come back empty
        /// and the rest of the row is still filled.
        /// </summary>
        private static string GetSelectString()
        {
            // Each alias must equal an OfiTipoServicoModel property for the mapping to fill it.
            // The same property names serve as parameter names in the insert and update. For
            // example, PER_PRECO_REP maps to PercentualPrecoRepos and is written back through
            // :PercentualPrecoRepos.
            return @"select ots.EMPRESA as Empresa,
                            ots.REVENDA as Revenda,
                            ots.TIPO_SERVICO as TipoServico,
                            ots.DES_TIPO_SERVICO as DesTipoServico,
                            ots.PRODUTIVO as Produtivo,
                            ots.TIPO_SERVICO_OS as TipoServicoOS,
                            ots.PERMITIR_APONTAMENTO as PermitirApontamento,
                            ots.PERMITIR_CCC as PermitirCCC,
                            ots.TIPO_OS_H3S as TipoOSH3S,
                            ots.INATIVO as Inativo,
                            ots.BLOQUEAR_PECA as BloquearPeca,
                            ots.PADRAO_REVISOES as PadraoRevisoes,
                            ots.VALORIZACAO as Valorizacao,
                            ots.FORD_PROTECT as FordProtect,
                            ots.TIPO_SERV_GM as TipoServGM,
                            ots.TRIBUTA_PISST_COFINSST_CSLL as TributaPISSTCOFINSSTCSLL,
                            ots.EH_SERVICO_REVISAO as EHServicoRevisao,
                            ots.CATEGORIA_OS_PERMITIDA as CategoriaOSPermitida,
                            ots.IDENTIFICACAO as Identificacao,
                            ots.TIPO_MANUTENCAO as TipoManutencao,
                            ots.TIPO_SERVICO_RENNOTIA as TipoServicoRENNOTIA,
                            ots.TIPO_SERVICO_RIM_DRABETIX as TipoServicoRimDrabetix,
							ots.TRIBUTA_IR as TributaIR,
                            ots.TRIBUTA_ISSQN as TributaISSQN,
                            ots.POLITICA_PRECO_PECAS as PoliticaPrecoPecas,
                            ots.POLITICA_PRECO_SERVICOS as PoliticaPrecoServico,
                            ots.CLIENTE_EMISSAO_NF_PECAS as ClienteEmissaoNfPecas,
                            ots.CLIENTE_FATURAMENTO_PECAS as ClienteFaturamentoPecas,
                            ots.CLIENTE_EMISSAO_NF_SERVICOS as ClienteEmissaoNfServicos,
                            ots.CLIENTE_FATURAMENTO_SERVICOS as ClienteFaturamentoServicos,
                            ots.SCA_CONTRATO_MANUTENCAO as ScaContratoManutencao,
                            ots.SCA_TIPO_FATURAMENTO as ScaTipoFaturamento,
                            sots.GOOD_WILL as Goodwill,
                            scg.COD_TIPO_GARANTIA as CodTipoGarantia,
                            ots.SOMENTE_ORGAO_PUBLICO as SomenteOrgaoPublico,
                            ots.FONTE_PAGADORA_AUTOSERVICE as FontePagadoraAutoService,
                            ots.PER_PRECO_REP AS PercentualPrecoRepos, 
                            ots.CATEGORIAS_PECA AS CategoriasPeca,
                            ots.ENVIA_INDECX_RENNOTIA AS EnviaIndexCxRennotia,
                            ots.TIPO_OS_PADRAO_SELROZO AS TipoOsPadraoSelrozo
                       from OFI_TIPO_SERVICO  ots
                            left join SCA_OFI_TIPO_SERVICO  sots on
                                (ots.EMPRESA = sots.EMPRESA and
                                ots.REVENDA = sots.REVENDA and
                                ots.TIPO_SERVICO = sots.TIPO_SERVICO)
                            left join SCA_CAD_TIPO_GARANTIA  scg on
                                (sots.ID_TIPO_GARANTIA = scg.ID_TIPO_GARANTIA)";
        }

        /// <summary>
        /// Radio choices for TIPO_SERVICO_OS. The Value letters are the ones the rest of this class
        /// tests: "G" and "C" trigger the SCA mirroring on save, and the Hyundai and RENNOTIA
        /// combos branch on "E", "R", "G" and "I".
        /// </summary>
        public object[] GetRadioTipoServicoOS()
        {
            // The array is declared with size 5, so adding or removing an entry without changing
            // the size is a compile error.
            return new object[5] {
                                new { Value = "E", Text = "Externo" },
                                new { Value = "I", Text = "InternoGarantia" },
                                new { Value = "G", Text = "Garantia" },
                                new { Value = "R", Text = "Revisão" },
                                new { Value = "C", Text = "Contrato Manutenção PMS" }
                                };
        }

        /// <summary>
        /// Returns seventeen fixed two-letter codes. Nothing here checks LiberarTipoServicoRenault,
        /// so callers decide when to show the list.
        /// </summary>
        public object[] GetComboTipoServicoRenault()
        {
            // Unsized initializer, so entries can be added without touching a count. Array order
            // is display order.
            return new object[] {
                                new { Value = "RP", Text = "RP - Cliente Revisão Contrato" },
                                new { Value = "RR", Text = "RR - Cliente Revisão" },
                                new { Value = "RF", Text = "RF - Cliente Revisão Preço Fechado" },
                                new { Value = "CR", Text = "CR - Cliente Serviço Reparo" },
                                new { Value = "RC", Text = "RC - Cliente Serviço Reclames" },
                                new { Value = "CC", Text = "CC - Cliente Serviço Acessório" },
                                new { Value = "CF", Text = "CF - Cliente Serviço Funilaria" },
                                new { Value = "RT", Text = "RT - Cliente Serviço Retorno" },
                                new { Value = "IS", Text = "IS - Interno Serviços diversos" },
                                new { Value = "IN", Text = "IN - Interno Preparação VN" },
                                new { Value = "ID", Text = "ID - Interno Serviço Reclames" },
                                new { Value = "GP", Text = "GP - Subsídio Revisão Preço Fechado" },
                                new { Value = "GR", Text = "GR - Garantia Serviço Reparo" },
                                new { Value = "GD", Text = "GD - Garantia Reclames Diagnóstico" },
                                new { Value = "GF", Text = "GF - Garantia Funilaria" },
                                new { Value = "GC", Text = "GC - Garantia Acessório" },
                                new { Value = "GO", Text = "GO - Garantia OTS" }
                              };
        }

        /// <summary>
        /// Empty for brands outside the LANRERIA group. "PRO" is added only for RALRETOR, and it goes before
        /// the two Mopar entries so the display order stays fixed.
        /// </summary>
        public object[] GetComboTipoServicoLANRERIA(string marca)
        {
            // The gate upper-cases the brand, so "jeep" and "JEEP" both pass. A brand outside the
            // five codes gets a zero-length array, not null.
            if (!LiberarTipoServicoLANRERIA(marca))
                return new object[] { };
            // Unlike the other combos, the entries are TipoServicoCombo instances rather than
            // anonymous Value/Text objects. The list is turned into object[] at the end so the
            // return type matches them.
            List<TipoServicoCombo> listaTipos = new List<TipoServicoCombo>();
            // Insertion order is display order. For "CHRY" the result has ten entries. For
            // "RALRETOR" it has eleven, with "PRO" in ninth place between "INT" and "MEL".
            listaTipos.Add(new TipoServicoCombo("CLI", "Cliente"));
            listaTipos.Add(new TipoServicoCombo("REV", "Revisão"));
            listaTipos.Add(new TipoServicoCombo("ACE", "Acessório"));
            listaTipos.Add(new TipoServicoCombo("GAR", "Garantia"));
            listaTipos.Add(new TipoServicoCombo("MVP", "Contrato MVP"));
            listaTipos.Add(new TipoServicoCombo("RET", "Retorno"));
            listaTipos.Add(new TipoServicoCombo("FUN", "Funilaria"));
            listaTipos.Add(new TipoServicoCombo("INT", "Interna"));
            // marca is dereferenced here without a null check, and LiberarTipoServicoLANRERIA does the
            // same.
            if (marca.ToUpper() == "RALRETOR")
                listaTipos.Add(new TipoServicoCombo("PRO", "Ralretor Professional"));
            listaTipos.Add(new TipoServicoCombo("MEL", "MEL - Mopar Express Lane"));
            listaTipos.Add(new TipoServicoCombo("MEC", "MEC - Mopar Express Care"));
            // ToArray copies the list into a new object[], so the list is not reachable by the
            // caller.
            object[] retorno = listaTipos.ToArray();
            return retorno;
        }

        /// <summary>
        /// Declared with size 8, so the element count is fixed at compile time. The trailing comma
        /// after the last entry is allowed and does not count.
        /// </summary>
        public object[] GetComboTipoManutencao()
        {
            // Single-letter maintenance codes, matched by
            // SelRegistroOfiTipoServico(SelRegistroOfiTipoServicoRequest) when it filters on
            // TIPO_MANUTENCAO.
            return new object[8] {
                                new { Value = "P", Text = "Periódica" },
                                new { Value = "C", Text = "Corretiva" },
                                new { Value = "O", Text = "Outros" },
                                new { Value = "R", Text = "Retrabalho" },
                                new { Value = "A", Text = "Avaria" },
                                new { Value = "I", Text = "Instalação de Acessórios" },
                                new { Value = "E", Text = "Preparação" },
                                new { Value = "S", Text = "Revisão sem Agenda" },
                                };
        }

        #endregion

        #region [ Métodos Post/Put/Delete ]
        /// <summary>
        /// TipoServico must be non-null, because it is trimmed before anything else. Trimming makes
        /// a code typed as " 10 " stored as "10", which is the form later key lookups and the log
        /// key use.
        /// </summary>
        public void PostOfiTipoServico(OfiTipoServicoModel model)
        {
            model.TipoServico = model.TipoServico.Trim();

            // ScaContratoManutencao is nullable, and a missing value becomes 'N'. Through this
            // path the column is never written empty.
            if (!model.ScaContratoManutencao.HasValue)
            {
                model.ScaContratoManutencao = 'N';
            }

            // Parameters bind by name to model properties, so each placeholder must keep the exact
            // property name. GoodWill and CodTipoGarantia live in other tables and are not part of
            // this insert; only the SCA mirroring below writes them.
            var command = @"insert into OFI_TIPO_SERVICO ( EMPRESA, 
                                                               REVENDA, 
                                                               TIPO_SERVICO, 
                                                               DES_TIPO_SERVICO, 
                                                               PRODUTIVO, 
                                                               TIPO_SERVICO_OS, 
                                                               PERMITIR_APONTAMENTO, 
                                                               PERMITIR_CCC, 
                                                               TIPO_OS_H3S, 
                                                               INATIVO,BLOQUEAR_PECA,                                       
                                                               PADRAO_REVISOES, 
                                                               VALORIZACAO, 
                                                               FORD_PROTECT, 
                                                               TIPO_SERV_GM, 
                                                               TRIBUTA_PISST_COFINSST_CSLL, 
                                                               EH_SERVICO_REVISAO, 
                                                               CATEGORIA_OS_PERMITIDA, 
                                                               IDENTIFICACAO, 
                                                               TIPO_MANUTENCAO, 
                                                               TIPO_SERVICO_RENNOTIA, 
                                                               TIPO_SERVICO_RIM_DRABETIX, 
                                                               TRIBUTA_IR,
                                                               TRIBUTA_ISSQN,
                                                               POLITICA_PRECO_PECAS, 
                                                               POLITICA_PRECO_SERVICOS, 
                                                               CLIENTE_EMISSAO_NF_PECAS, 
                                                               CLIENTE_FATURAMENTO_PECAS, 
                                                               CLIENTE_EMISSAO_NF_SERVICOS, 
                                                               CLIENTE_FATURAMENTO_SERVICOS, 
                                                               SCA_CONTRATO_MANUTENCAO, 
                                                               SCA_TIPO_FATURAMENTO,
                                                               FONTE_PAGADORA_AUTOSERVICE,
                                                               PER_PRECO_REP, 
                                                               CATEGORIAS_PECA,
                                                               ENVIA_INDECX_RENNOTIA,
                                                               TIPO_OS_PADRAO_SELROZO)
                                                      values ( :Empresa, 
                                                               :Revenda, 
                                                               :TipoServico, 
                                                               :DesTipoServico, 
                                                               :Produtivo, 
                                                               :TipoServicoOS, 
                                                               :PermitirApontamento, 
                                                               :PermitirCCC, 
                                                               :TipoOSH3S, 
                                                               :Inativo, 
                                                               :BloquearPeca, 
                                                               :PadraoRevisoes, 
                                                               :Valorizacao, 
                                                               :FordProtect, 
                                                               :TipoServGM, 
                                                               :TributaPISSTCOFINSSTCSLL, 
                                                               :EHServicoRevisao, 
                                                               :CategoriaOSPermitida, 
                                                               :Identificacao,
                                                               :TipoManutencao, 
                                                               :TipoServicoRENNOTIA, 
                                                               :TipoServicoRimDrabetix, 
                                                               :TributaIR,
                                                               :TributaISSQN,
                                                               :PoliticaPrecoPecas, 
                                                               :PoliticaPrecoServico, 
                                                               :ClienteEmissaoNfPecas, 
                                                               :ClienteFaturamentoPecas, 
                                                               :ClienteEmissaoNfServicos, 
                                                               :ClienteFaturamentoServicos, 
                                                               :ScaContratoManutencao, 
                                                               :ScaTipoFaturamento,
                                                               :FontePagadoraAutoService,
                                                               :PercentualPrecoRepos,
                                                               :CategoriasPeca,
                                                               :EnviaIndexCxRennotia,
                                                               :TipoOsPadraoSelrozo)";
            // The main row is written before the brand check. The SCA detail row is therefore
            // written after the parent row exists, in the same call.
            this.DbContext.Execute(command, model);

            // The brand is taken from the model's own company and branch, not from any route
            // value.
            var modulo = new GerRevendaModulo(model.Empresa, model.Revenda);

            // Exact, case-sensitive comparison on Marca. Unlike the Liberar helpers, nothing is
            // upper-cased here.
            if (modulo.Marca == "SCA")
            {
                // Only warranty ("G") and maintenance-contract ("C") types carry goodwill and
                // warranty data. Types of other OS letters never reach the Sca module.
                if (model.TipoServicoOS == "G" || model.TipoServicoOS == "C")
                {
                    UpsertDadosScania(model);
                }
            }

            // Action "I" with key "empresa-revenda-code". For example, company 1, branch 2 and
            // code "10" are logged as "1-2-10". The same model is passed as both the old and the
            // new value because there is no prior row.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "OFI_TIPO_SERVICO", $"{model.Empresa}-{model.Revenda}-{model.TipoServico}", model, model);
        }

        /// <summary>
        /// The empresa, revenda and tipoServico arguments identify the existing row, and the model
        /// carries the new values. The update can rename TIPO_SERVICO: a call keyed on "10" with
        /// model.TipoServico "11" turns row 10 into 11. EMPRESA and REVENDA are never in the SET
        /// list.
        /// </summary>
        public void PutOfiTipoServico(OfiTipoServicoModel model, int empresa, int revenda, string tipoServico)
        {
            // Trimmed before the parameters are built, so the anonymous object below captures the
            // trimmed code.
            model.TipoServico = model.TipoServico.Trim();

            if (!model.ScaContratoManutencao.HasValue)
            {
                model.ScaContratoManutencao = 'N';
            }

            // EmpresaOld, RevendaOld and TipoServicoOld feed both the before-image read and the
            // update WHERE clause. Every other member keeps its model property name, which is also
            // its placeholder name.
            var parametros = new
            {
                EmpresaOld = empresa,
                RevendaOld = revenda,
                TipoServicoOld = tipoServico,
                model.TipoServico,
                model.DesTipoServico,
                model.Produtivo,
                model.TipoServicoOS,
                model.PermitirApontamento,
                model.PermitirCCC,
                model.TipoOSH3S,
                model.Inativo,
                model.BloquearPeca,
                model.PadraoRevisoes,
                model.Valorizacao,
                model.FordProtect,
                model.TipoServGM,
                model.TributaPISSTCOFINSSTCSLL,
                model.EHServicoRevisao,
                model.CategoriaOSPermitida,
                model.Identificacao,
                model.TipoManutencao,
                model.TipoServicoRENNOTIA,
                model.TipoServicoRimDrabetix,
                model.TributaIR,
                model.TributaISSQN,
                model.PoliticaPrecoPecas,
                model.PoliticaPrecoServico,
                model.ClienteEmissaoNfPecas,
                model.ClienteFaturamentoPecas,
                model.ClienteEmissaoNfServicos,
                model.ClienteFaturamentoServicos,
                model.ScaContratoManutencao,
                model.ScaTipoFaturamento,
                model.SomenteOrgaoPublico,
                model.FontePagadoraAutoService,
                model.PercentualPrecoRepos,
                model.CategoriasPeca,
                model.EnviaIndexCxRennotia,
                model.TipoOsPadraoSelrozo
            };
            // The before image is read before the update so the log can record the old values.
            var modelAntigo = this.DbContext.Obter<OfiTipoServicoModel>(GetSelectString() + " where ots.EMPRESA = :EmpresaOld and ots.REVENDA = :RevendaOld and ots.TIPO_SERVICO = :TipoServicoOld", parametros);

            // Keyed on the old values only, so a renamed code still finds its row. If the key
            // matches nothing, no row changes and the code still goes on to the SCA step and the
            // log.
            var command = @"update OFI_TIPO_SERVICO set
                                        TIPO_SERVICO = :TipoServico,
                                        DES_TIPO_SERVICO = :DesTipoServico,
                                        PRODUTIVO = :Produtivo,
                                        TIPO_SERVICO_OS = :TipoServicoOS,
                                        PERMITIR_APONTAMENTO = :PermitirApontamento,
                                        PERMITIR_CCC = :PermitirCCC,
                                        TIPO_OS_H3S = :TipoOSH3S,
                                        INATIVO = :Inativo,
                                        BLOQUEAR_PECA = :BloquearPeca,
                                        PADRAO_REVISOES = :PadraoRevisoes,
                                        VALORIZACAO = :Valorizacao,
                                        FORD_PROTECT = :FordProtect,
                                        TIPO_SERV_GM = :TipoServGM,
                                        TRIBUTA_PISST_COFINSST_CSLL = :TributaPISSTCOFINSSTCSLL,
                                        EH_SERVICO_REVISAO = :EHServicoRevisao,
                                        CATEGORIA_OS_PERMITIDA = :CategoriaOSPermitida,
                                        IDENTIFICACAO = :Identificacao,
                                        TIPO_MANUTENCAO = :TipoManutencao,
                                        TIPO_SERVICO_RENNOTIA = :TipoServicoRENNOTIA,
                                        TIPO_SERVICO_RIM_DRABETIX = :TipoServicoRimDrabetix,
										TRIBUTA_IR  = :TributaIR,
                                        TRIBUTA_ISSQN = :TributaISSQN,
										POLITICA_PRECO_PECAS = :PoliticaPrecoPecas,
                                        POLITICA_PRECO_SERVICOS = :PoliticaPrecoServico,
                                        CLIENTE_EMISSAO_NF_PECAS = :ClienteEmissaoNfPecas,
                                        CLIENTE_FATURAMENTO_PECAS = :ClienteFaturamentoPecas,
                                        CLIENTE_EMISSAO_NF_SERVICOS = :ClienteEmissaoNfServicos,
                                        CLIENTE_FATURAMENTO_SERVICOS = :ClienteFaturamentoServicos,
                                        SCA_CONTRATO_MANUTENCAO = :ScaContratoManutencao,
                                        SCA_TIPO_FATURAMENTO = :ScaTipoFaturamento,
                                        SOMENTE_ORGAO_PUBLICO = :SomenteOrgaoPublico,
                                        FONTE_PAGADORA_AUTOSERVICE = :FontePagadoraAutoService,
                                        PER_PRECO_REP = :PercentualPrecoRepos,
                                        CATEGORIAS_PECA = :CategoriasPeca,
                                        ENVIA_INDECX_RENNOTIA = :EnviaIndexCxRennotia,
                                        TIPO_OS_PADRAO_SELROZO = :TipoOsPadraoSelrozo
                                 where EMPRESA = :EmpresaOld and
                                       REVENDA = :RevendaOld and
                                       TIPO_SERVICO = :TipoServicoOld";

            // The same anonymous object is reused, so the update sees the same trimmed values that
            // the before-image read used for its key.
            this.DbContext.Execute(command, (object)parametros);

            // The brand lookup and the mirroring use model.Empresa, model.Revenda and the new
            // model.TipoServico. After a rename, the SCA detail row is looked up under the new
            // code.
            var modulo = new GerRevendaModulo(model.Empresa, model.Revenda);

            if (modulo.Marca == "SCA")
            {
                if (model.TipoServicoOS == "G" || model.TipoServicoOS == "C")
                {
                    UpsertDadosScania(model);
                }
            }

            // Action "A". The key string uses the new code, and modelAntigo holds the row as it
            // was before the update.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "OFI_TIPO_SERVICO", $"{model.Empresa}-{model.Revenda}-{model.TipoServico}", (object)modelAntigo, (object)model);
        }

        /// <summary>
        /// The Sca module has separate create and update calls, so this method looks up the detail
        /// row by key first. A null result means a create and anything else means an update, which
        /// lets a type saved again after an OS type change to "G" or "C" get its detail row on
        /// first need.
        /// </summary>
        private void UpsertDadosScania(OfiTipoServicoModel model)
        {
            // Only the three key fields are set. The lookup needs nothing else.
            var ofiTipoSeviceSimpleScaFilter = new ScaOfiTipoServicoBaseModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                TipoServico = model.TipoServico
            };

            var service = moduloScaOfiTipoServico.ObterRegistroScaOfiTipoServico(ofiTipoSeviceSimpleScaFilter);

            if (service is null)
            {
                SalvaDadosScania(model);
            }
            else
            {
                AlteraDadosScania(model);
            }
        }

        /// <summary>
        /// The payload and the key object carry the same three key values. Goodwill and warranty
        /// code are replaced with whatever the model holds, including empty values.
        /// </summary>
        private void AlteraDadosScania(OfiTipoServicoModel model)
        {
            var ofiTipoSeviceScaUpdateModel = new ScaOfiTipoServicoModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                TipoServico = model.TipoServico,
                GoodWill = model.GoodWill,
                CodTipoGarantia = model.CodTipoGarantia
            };

            var ofiTipoSeviceScaKey = new ScaOfiTipoServicoBaseModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                TipoServico = model.TipoServico
            };

            moduloScaOfiTipoServico.AlteraRegistroScaOfiTipoServico(ofiTipoSeviceScaUpdateModel, ofiTipoSeviceScaKey);
        }

        /// <summary>
        /// Creates the detail row with the same three key fields plus goodwill and warranty code.
        /// UpsertDadosScania calls it only after the lookup came back null.
        /// </summary>
        private void SalvaDadosScania(OfiTipoServicoModel model)
        {
            var ofiTipoSeviceScaPostModel = new ScaOfiTipoServicoModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                GoodWill = model.GoodWill,
                TipoServico = model.TipoServico,
                CodTipoGarantia = model.CodTipoGarantia,
            };

            moduloScaOfiTipoServico.CriaRegistroScaOfiTipoServico(ofiTipoSeviceScaPostModel);
        }

        /// <summary>
        /// Reads the full row first so the log can hold what was removed, then deletes by the
        /// three-part key. Only OFI_TIPO_SERVICO is deleted here, and nothing in this method
        /// touches the SCA detail table.
        /// </summary>
        public void DeleteOfiTipoServico(int empresa, int revenda, string tipoServico)
        {
            var parametros = new { Empresa = empresa, Revenda = revenda, TipoServico = tipoServico };

            // Uses the same named parameters as the delete below, so the row read and the row
            // removed share one key.
            var model = this.DbContext.Obter<OfiTipoServicoModel>(GetSelectString() + " where ots.EMPRESA = :Empresa and ots.REVENDA = :Revenda and ots.TIPO_SERVICO = :TipoServico", parametros);

            var command = @"delete from OFI_TIPO_SERVICO 
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    TIPO_SERVICO = :TipoServico";

            this.DbContext.Execute(command, parametros);

            // Action "E". The captured row is passed as both the old and the new value, since
            // nothing remains after the delete.
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "OFI_TIPO_SERVICO", $"{empresa}-{revenda}-{tipoServico}", (object)model, (object)model);
        }
        #endregion

        #region [ Métodos de Validação ]

        /// <summary>
        /// Existence check through BaseModulo.ExisteRegistro with the table name and a WHERE
        /// fragment. The code is not trimmed here, unlike on insert, so " 10" does not match a
        /// stored "10".
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, string tipoServico)
        {
            return this.ExisteRegistro("OFI_TIPO_SERVICO", "EMPRESA = :Empresa and REVENDA = :Revenda and TIPO_SERVICO = :TipoServico", new { Empresa = empresa, Revenda = revenda, TipoServico = tipoServico });
        }

        /// <summary>
        /// Keeps the revision-default flag on at most one type per branch. It must run after the
        /// row is saved, because it reads the flag back from the table rather than from the model.
        /// For example, if types 10, 20 and 30 exist and 20 was just saved with 'S', then 10 and 30
        /// are set to 'N'.
        /// </summary>
        public void PadraoRevisoes(OfiTipoServicoModel model)
        {
            OfiTipoServicoModel tipoServicoPadrao = GetOfiTipoServico(model.Empresa, model.Revenda, model.TipoServico);
            // Contains tests for the letter anywhere in the stored value. A null flag skips the
            // reset, so other rows keep their flags.
            if (tipoServicoPadrao.PadraoRevisoes != null && tipoServicoPadrao.PadraoRevisoes.Contains("S"))
            {
                string query = @"update OFI_TIPO_SERVICO 
                  set PADRAO_REVISOES = 'N'
                   where EMPRESA = :Empresa
                  and REVENDA = :Revenda
                  and TIPO_SERVICO <> :TipoServico";
                // The filter uses <> on the code, so the row that holds the flag is left alone
                // while every other type of the same company and branch is cleared.
                this.DbContext.Execute(query, new { model.Empresa, model.Revenda, model.TipoServico });
            }
        }

        /// <summary>
        /// Chooses a list from the OS letter alone. No brand gate runs here, and
        /// LiberarTipoServicoHyundai is separate. "E" and "R" share the customer list, and letters
        /// with no branch, such as "C", get a zero-length array.
        /// </summary>
        public object[] GetComboHyundaiTipoServico(string TipoServicoOs)
        {
            if (TipoServicoOs == "E" || TipoServicoOs == "R")
            {
                return new object[] {
                    new { Value = "CSR", Text = "CSR - Reparo"},
                    new { Value = "CSP", Text = "CSP – Manutenção Periódica"},
                    new { Value = "CSG", Text = "CSG - Gratuita"},
                    new { Value = "CSS", Text = "CSS - Seguradora"},
                    new { Value = "CSF", Text = "CSF - Franquia"},
                    new { Value = "CSO", Text = "CSO - Óleo"},
                    new { Value = "CFS", Text = "CFS - Seguradora"},
                    new { Value = "CFF", Text = "CFF - Franquia"},
                    new { Value = "CFP", Text = "CFP - Particular"},
                    new { Value = "CAI", Text = "CAI – Instalação"},
                    new { Value = "CAR", Text = "CAR – Reparo"},
                    new { Value = "CAV", Text = "CAV – Venda"}
                };
            }
            else if (TipoServicoOs == "G")
            {
                return new object[] {
                    new { Value = "GSS", Text = "GSS - Garantia Serviços"},
                    new { Value = "GSP", Text = "GSP – Manutenção Periódica"},
                    new { Value = "GSR", Text = "GSR - Recall"},
                    new { Value = "GSC", Text = "GSC – Campanha"},
                    new { Value = "GFF", Text = "GFF – Garantia Funilaria"},
                    new { Value = "GAA", Text = "GAA – Garantia Acessórios"},
                };
            }
            else if (TipoServicoOs == "I")
            {
                return new object[] {
                    new { Value = "ISN", Text = "ISN - Novo"},
                    new { Value = "ISU", Text = "ISU – Usados"},
                    new { Value = "ISG", Text = "ISG – Garantia usados"},
                    new { Value = "ISA", Text = "ISA - Administração"},
                    new { Value = "ISP", Text = "ISP - Peças"},
                    new { Value = "ISS", Text = "ISS - Serviços"},
                    new { Value = "ISR", Text = "ISR - Retorno"},
                    new { Value = "ISE", Text = "ISE - PDI"},
                    new { Value = "IFN", Text = "IFN – Novos"},
                    new { Value = "IFU", Text = "IFU – Usados"},
                    new { Value = "IFG", Text = "IFG – Garantia Usados"},
                    new { Value = "IFA", Text = "IFA – Administração"},
                    new { Value = "IFP", Text = "IFP – Peças"},
                    new { Value = "IFS", Text = "IFS – Serviços"},
                    new { Value = "IFR", Text = "IFR – Retorno"},
                    new { Value = "IAN", Text = "IAN – Novos"},
                    new { Value = "IAU", Text = "IAU – Usados"},
                    new { Value = "IAG", Text = "IAG – Garantia Usados"},
                    new { Value = "IAA", Text = "IAA – Administração"},
                    new { Value = "IAP", Text = "IAP – Peças"},
                    new { Value = "IAS", Text = "IAS – Serviços"},
                    new { Value = "IAR", Text = "IAR – Retorno"},
                    new { Value = "IAC", Text = "IAC – Cortesia"}
                };
            }
            else if (TipoServicoOs == "O")
            {
                // "O" is not one of the radio letters from GetRadioTipoServicoOS, so this branch
                // applies only when a caller passes that letter.
                return new object[]
                {
                    new { Value = "OSF", Text = "OSF - Oficina" },
                    new { Value = "OSC", Text = "OSC - Comissão" }
                };
            }
            else
            {
                return new object[] { };
            }
        }

        /// <summary>
        /// The letter blocks below are independent ifs, not else-ifs, so some letters collect more
        /// than one block. For example, "R" with Produtivo "N" returns 30 + 24 + 6 + 8 = 68
        /// entries. "I" with Produtivo "S" returns 15 + 6 = 21, and "C" with "S" returns only the 6
        /// that are always added.
        /// </summary>
        public List<TipoServicoCombo> GetComboRENNOTIATipoServico(int Empresa, int Revenda, string TipoServicoOs, string Produtivo)
        {
            // The list is created before the gate, so a failed gate returns an empty list rather
            // than null.
            List<TipoServicoCombo> itens = new List<TipoServicoCombo>();

            // Returns an empty list for branches that are not RENNOTIA or whose TipoMarca is not A or
            // C.
            if (!LiberarTipoServicoRENNOTIA(Empresa, Revenda))
                return itens;

            // "E" and "R" get the thirty customer codes. Each short code is followed by a matching
            // "0" code with the same wording plus "Mão-de-Obra".
            if (TipoServicoOs == "E" || TipoServicoOs == "R")
            {
                itens.Add(new TipoServicoCombo("C1p", "C1p - Serviços Aplicação de peças em veículos"));
                itens.Add(new TipoServicoCombo("C1h", "C1h - Serviços Aplicação de Acessórios "));
                itens.Add(new TipoServicoCombo("C1a", "C1a - Serviços de Revisão A "));
                itens.Add(new TipoServicoCombo("C1b", "C1b - Serviços de Revisão B "));
                itens.Add(new TipoServicoCombo("C1cm", "C1cm - Contrato de Manutenção"));
                itens.Add(new TipoServicoCombo("C1d", "C1d - Serviços de Revisão Declarada A"));
                itens.Add(new TipoServicoCombo("C1rf", "C1rf - Serviços executados em veículos Funilaria/ Pintura (Cobrança de Franquia - Seguradora)"));
                itens.Add(new TipoServicoCombo("C1se", "C1se - Serviço Expresso"));
                itens.Add(new TipoServicoCombo("C1fs", "C1fs - Franquia Seguradora"));
                itens.Add(new TipoServicoCombo("C1g", "C1g - Serviços de Mecânica e Elétrica em Geral. "));
                itens.Add(new TipoServicoCombo("C1i", "C1i - Serviços executados em veículos Fun/Pin. (pago p/ Seguradora)"));
                itens.Add(new TipoServicoCombo("C1sc", "C1sc - Serviços Clientes MB "));
                itens.Add(new TipoServicoCombo("C1t", "C1t - Serviços executados p/ Terceiros (plataforma, polimento, lavagem, etc. )"));
                itens.Add(new TipoServicoCombo("C1mb", "C1mb - Manutenção da frota Mercedes-Benz Cars & Vans | Frota da concessionária e ou Grupo Econômico"));
                itens.Add(new TipoServicoCombo("C2om", "C2om - Clientes outras marcas (não deve ser enviado OS. Pertence a outros sistemas das outras marcas e CIT da marca sem ser MB)"));

                itens.Add(new TipoServicoCombo("C10p", "C10p - Serviços Aplicação de peças em veículos Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C10h", "C10h - Serviços Aplicação de Acessórios Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C10a", "C10a - Serviços de Revisão A Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C10b", "C10b - Serviços de Revisão B Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C1ck", "C1ck - Serviço Check List"));
                itens.Add(new TipoServicoCombo("C10d", "C10d - Serviços de Revisão Declarada A Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C1rc", "C1rc - Serviços executados em veículos Funilaria/Pintura (Pago pelo cliente)"));
                itens.Add(new TipoServicoCombo("C10e", "C10e - Serviços do Express Service Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C10f", "C10f - Serviços executados em veículos Fun/Pin. (pago p/ Cliente) Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C10g", "C10g - Serviços de Mecânica e Elétrica em Geral. Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C10i", "C10i - Serviços executados em veículos Fun/Pin. (pago p/ Seguradora) Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C10s", "C10s - Serviços executados em Small Repair Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C10t", "C10t - Serviços executados p/ Terceiros (plataforma, polimento, lavagem, etc. ) Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C10m", "C10m - Manutenção da frota Mercedes-Benz Cars & Vans/Mercedes-Benz Brasil Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("C20", "C20 - Serviços executados em veículos de outras marcas Mão-de-Obra"));

            }
            // "R" also passes here, so revision types collect both the customer block and this
            // 24-entry warranty block.
            if (TipoServicoOs == "G" || TipoServicoOs == "R")
            {
                itens.Add(new TipoServicoCombo("I3p", "I3p - Serviços de revisões com mão-de-obra gratuita"));
                itens.Add(new TipoServicoCombo("I3a", "I3a - Serviços em garantia Adicional"));
                itens.Add(new TipoServicoCombo("I3d", "I3d - Serviços do Contrato de Manutenção A"));
                itens.Add(new TipoServicoCombo("I3e", "I3e - Serviços do Contrato de Manutenção executado no Express Service"));
                itens.Add(new TipoServicoCombo("I3rg", "I3rg - Revisão Gratuita"));
                itens.Add(new TipoServicoCombo("I3o", "I3o - Serviços do Contrato MB OIL CAR"));
                itens.Add(new TipoServicoCombo("I3n", "I3n - Serviços de Recall"));
                itens.Add(new TipoServicoCombo("I3s", "I3s - Serviços de Ações de Saneament"));

                itens.Add(new TipoServicoCombo("I5ga", "I5ga - Garantia"));
                itens.Add(new TipoServicoCombo("I5c", "I5c - Serviços em Cortesia Técnica/Comercial"));

                itens.Add(new TipoServicoCombo("I30p", "I30p - Serviços de revisões com mão-de-obra gratuita Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I30a", "I30a - Serviços em garantia Adicional Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I30d", "I30d - Serviços do Contrato de Manutenção A Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I30e", "I30e - Serviços do Contrato de Manutenção executado no Express Service Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I30r", "I30r - Serviços do Contrato de Manutenção B Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I30o", "I30o - Serviços do Contrato MB OIL CAR Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I30n", "I30n - Serviços de Recall Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I30s", "I30s - Serviços de Ações de Saneament Mão-de-Obra"));

                itens.Add(new TipoServicoCombo("I50p", "I50p - Serviços em garantia Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I50c", "I50c - Serviços em Cortesia Técnica/Comercial Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I5cs", "I5cs - Contrato Complete/Select"));
                itens.Add(new TipoServicoCombo("I5cm", "I5cm - Contrato de Manutenção BestBasic"));
                itens.Add(new TipoServicoCombo("I5ma", "I5ma - Mercedes Assistance"));
                itens.Add(new TipoServicoCombo("I5rc", "I5rc - Recall"));
            }
            // Only "I" gets the fifteen internal-department codes, and no other block also covers
            // "I".
            if (TipoServicoOs == "I")
            {
                itens.Add(new TipoServicoCombo("I1", "I1  - Serviços para depto. de Vendas de Veículos Novos"));
                itens.Add(new TipoServicoCombo("I2", "I2  - Serviços para depto. de Vendas de Veículos Usados"));
                itens.Add(new TipoServicoCombo("I4d", "I4d - Serviços para Diretoria"));
                itens.Add(new TipoServicoCombo("I4a", "I4a - Serviços para depto. de Administração"));
                itens.Add(new TipoServicoCombo("I6f", "I6f - Serviços para depto. de Funilaria/Pintura"));
                itens.Add(new TipoServicoCombo("I6p", "I6p - Serviços para depto. de Peças"));
                itens.Add(new TipoServicoCombo("I6o", "I6o - Serviços para depto. de Oficina"));

                itens.Add(new TipoServicoCombo("I10", "I10  - Serviços para depto. de Vendas de Veículos Novos Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I20", "I20  - Serviços para depto. de Vendas de Veículos Usados Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I40d", "I40d - Serviços para Diretoria Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I40a", "I40a - Serviços para depto. de Administração Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I60f", "I60f - Serviços para depto. de Funilaria/Pintura Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I60p", "I60p - Serviços para depto. de Peças Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I60o", "I60o - Serviços para depto. de Oficina Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("I7", "I7 - Serviços Depto Pneus"));
            }

            // These six "O" codes are added for every letter, including letters that matched no
            // block above.
            itens.Add(new TipoServicoCombo("O2", "O2 - Esperas e falta de serviço, energia ou peças"));
            itens.Add(new TipoServicoCombo("O4a", "O4a - Médico, social, atrasos, lanches, representações, férias, licença paternidade, etc."));
            itens.Add(new TipoServicoCombo("O4b", "O4b - Cursos e treinamentos profissionais, interno e externo, dentro da jornada normal de trabalho"));

            itens.Add(new TipoServicoCombo("O20", "O20 - Esperas e falta de serviço, energia ou peças Mão-de-Obra"));
            itens.Add(new TipoServicoCombo("O40a", "O40a - Médico, social, atrasos, lanches, representações, férias, licença paternidade, etc. Mão-de-Obra"));
            itens.Add(new TipoServicoCombo("O40b", "O40b - Cursos e treinamentos profissionais, interno e externo, dentro da jornada normal de trabalho Mão-de-Obra"));

            // Any Produtivo other than exactly "S", including null or "s", adds the eight
            // non-productive codes.
            if (Produtivo != "S")
            {
                itens.Add(new TipoServicoCombo("O1", "O1 - Serviços gerais - limpeza, manutenção de máquinas e ferramentas"));
                itens.Add(new TipoServicoCombo("O3a", "O3a - Serviços em veículos da Oficina ( frota específica da Oficina )"));
                itens.Add(new TipoServicoCombo("O3b", "O3b - Serviços em promoção e cortesia Customer Service (Oficina e ou Peças)"));
                itens.Add(new TipoServicoCombo("O5", "O5 - Serviço de retoques e retorno"));

                itens.Add(new TipoServicoCombo("O10", "O10 - Serviços gerais - limpeza, manutenção de máquinas e ferramentas Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("O30a", "O30a - Serviços em veículos da Oficina ( frota específica da Oficina ) Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("O30b", "O30b - Serviços em promoção e cortesia Customer Service (Oficina e ou Peças) Mão-de-Obra"));
                itens.Add(new TipoServicoCombo("O50", "O50 - Serviço de retoques e retorno Mão-de-Obra"));
            }

            return itens;
        }

        /// <summary>
        /// The first entry has null value and text, so the picker offers a blank choice. Without
        /// RIM Drabetix enabled, the list is empty and has no blank entry either.
        /// </summary>
        public List<TipoServicoCombo> GetComboNISSTipoServico(int Empresa, int Revenda)
        {
            // The list is created before the gate so a failed gate returns an empty list, not
            // null.
            List<TipoServicoCombo> itens = new List<TipoServicoCombo>();

            if (!this.LiberarTipoServicoNISS(Empresa, Revenda))
                return itens;
            // The blank entry goes first. With the gate open, the list holds 33 entries: the blank
            // one, N1–N7, F1–F3, G1–G6 and I1–I16.
            itens.Add(new TipoServicoCombo(null, null));
            itens.Add(new TipoServicoCombo("N1", "N1 - Revisões periódicas"));
            itens.Add(new TipoServicoCombo("N2", "N2 - Acessorização (Dep. Serviços)"));
            itens.Add(new TipoServicoCombo("N3", "N3 - Acessorização (Dep. Vendas)"));
            itens.Add(new TipoServicoCombo("N4", "N4 - Manutenção, desgaste e reparo (Cliente)"));
            itens.Add(new TipoServicoCombo("N5", "N5 - Manutenção, desgaste e reparo (Franquia)"));
            itens.Add(new TipoServicoCombo("N6", "N6 - Manutenção, desgaste e reparo (Seguradora) "));
            itens.Add(new TipoServicoCombo("N7", "N7 - Inspeção pré-entrega (PDI) paga pelo cliente"));
            itens.Add(new TipoServicoCombo("F1", "F1 - Funilaria (Cliente)"));
            itens.Add(new TipoServicoCombo("F2", "F2 - Funilaria (Franquia)"));
            itens.Add(new TipoServicoCombo("F3", "F3 - Funilaria (Seguradora)"));
            itens.Add(new TipoServicoCombo("G1", "G1 - Garantia (Revisões)"));
            itens.Add(new TipoServicoCombo("G2", "G2 - Garantia (Recall)"));
            itens.Add(new TipoServicoCombo("G3", "G3 - Garantia (Mecânica)"));
            itens.Add(new TipoServicoCombo("G4", "G4 - Garantia (Funilaria)"));
            itens.Add(new TipoServicoCombo("G5", "G5 - Garantia Adicional"));
            itens.Add(new TipoServicoCombo("G6", "G6 - Contrato de Serviços"));
            itens.Add(new TipoServicoCombo("I1", "I1 - Interno - Departamento Administrativo"));
            itens.Add(new TipoServicoCombo("I2", "I2 - Interno - Departamento Novos"));
            itens.Add(new TipoServicoCombo("I3", "I3 - Interno - Inspeção pré-entrega (PDI)"));
            itens.Add(new TipoServicoCombo("I4", "I4 - Interno - Acessorização Cortesia"));
            itens.Add(new TipoServicoCombo("I5", "I5 - Interno - Departamento Peças"));
            itens.Add(new TipoServicoCombo("I6", "I6 - Interno - Departamento Serviços"));
            itens.Add(new TipoServicoCombo("I7", "I7 - Interno - Retorno"));
            itens.Add(new TipoServicoCombo("I8", "I8 - Interno - Diretoria"));
            itens.Add(new TipoServicoCombo("I9", "I9 - Interno - Funilaria Dep. administrativo"));
            itens.Add(new TipoServicoCombo("I10", "I10 - Interno - Funilaria Dep. seminovos"));
            itens.Add(new TipoServicoCombo("I11", "I11 - Interno - Funilaria Dep. novos"));
            itens.Add(new TipoServicoCombo("I12", "I12 - Interno - Funilaria Dep. peças"));
            itens.Add(new TipoServicoCombo("I13", "I13 - Interno - Funilaria Dep. serviços"));
            itens.Add(new TipoServicoCombo("I14", "I14 - Interno - Funilaria Retorno"));
            itens.Add(new TipoServicoCombo("I15", "I15 - Interno - Funilaria Diretoria"));
            itens.Add(new TipoServicoCombo("I16", "I16 - Interno – Diversos"));

            return itens;

        }

        /// <summary>
        /// Lists every type of the branch, inactive ones included, ordered by code, through the
        /// shared Conexao instance rather than DbContext. The int arguments go into the text as
        /// numeric literals.
        /// </summary>
        public List<ComboTipoServico> OfiTipoServicoCombo(int Empresa, int Revenda)
        {
            String command = $@"Select 
                                TIPO_SERVICO as TipoServico,
                                DES_TIPO_SERVICO as DesTipoServico 
                             from OFI_TIPO_SERVICO WHERE EMPRESA = {Empresa} and REVENDA = {Revenda} order by TIPO_SERVICO";
            return Conexao.GetInstance().ObterLista<ComboTipoServico>(command);
        }

        /// <summary>
        /// Each single-brand gate below upper-cases its argument and compares it with one code, so
        /// marca must be non-null. The ternary returns the same value the comparison already gives.
        /// </summary>
        public bool LiberarInformarCCC(string marca)
        {
            return marca.ToUpper() == "FORD" ? true : false;
        }

        /// <summary>
        /// Same test as LiberarInformarCCC. Both Ford fields unlock together, and "ford" in any
        /// case passes.
        /// </summary>
        public bool LiberarFordProtect(string marca)
        {
            return marca.ToUpper() == "FORD" ? true : false;
        }

        public bool LiberarETipoDeServicoDeRevisao(string marca)
        {
            return marca.ToUpper() == "VW" ? true : false;
        }

        public bool LiberarTipoServicoGM(string marca)
        {
            return marca.ToUpper() == "GM" ? true : false;
        }

        /// <summary>
        /// LiberarTipoServicoSCA and LiberarInformarGoodwillSca test the same code, so the SCA type
        /// fields and the goodwill field always appear together.
        /// </summary>
        public bool LiberarTipoServicoSCA(string marca)
        {
            return marca.ToUpper() == "SCA" ? true : false;
        }

        public bool LiberarInformarGoodwillSca(string marca)
        {
            return marca.ToUpper() == "SCA" ? true : false;
        }

        public bool LiberarTipoServicoRenault(string marca)
        {
            return marca.ToUpper() == "RENA" ? true : false;
        }

        /// <summary>
        /// The same brand that gets the extra "PRO" entry in GetComboTipoServicoLANRERIA.
        /// </summary>
        public bool LiberarIntentificaoDGR(string marca)
        {
            return marca.ToUpper() == "RALRETOR" ? true : false;
        }

        /// <summary>
        /// Case-insensitive here. The "TOYO" checks that filter queries elsewhere in this class
        /// compare Marca exactly, without upper-casing.
        /// </summary>
        public bool LiberaTipoManutencao(string marca)
        {
            return marca.ToUpper() == "TOYO" ? true : false;
        }

        /// <summary>
        /// One of five codes opens the group. ToUpper is evaluated again for each comparison, and
        /// || stops at the first match.
        /// </summary>
        public bool LiberarTipoServicoLANRERIA(string marca)
        {
            return marca.ToUpper() == "RALRETOR" ||
                   marca.ToUpper() == "CHRY" ||
                   marca.ToUpper() == "JEEP" ||
                   marca.ToUpper() == "PEUG" ||
                   marca.ToUpper() == "CITR";
        }

        /// <summary>
        /// Passes the upper-cased brand and a pipe-separated list of codes to
        /// CNPMarcas.VerificaMarca. How the match is decided belongs to that helper.
        /// </summary>
        public bool LiberarTipoServicoHyundai(string marca)
        {
            return CNPMarcas.VerificaMarca(marca.ToUpper(), "HYUN|HYD|HYU|HMB");
        }

        /// <summary>
        /// Needs brand "RENNOTIA" and TipoMarca "A" or "C". LiberarPoliticaPrecoRENNOTIA is narrower and
        /// accepts only "C".
        /// </summary>
        public bool LiberarTipoServicoRENNOTIA(int Empresa, int Revenda)
        {
            // The brand is compared exactly, without upper-casing, and TipoMarca is checked only
            // after the brand matches.
            GerRevendaModulo revenda = new GerRevendaModulo(Empresa, Revenda);
            if (revenda.Marca == "RENNOTIA")
            {
                if (revenda.TipoMarca == "A" || revenda.TipoMarca == "C")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both conditions are required: brand NISS and the branch parameter UtilizaRimDrabetix equal
        /// to "S".
        /// </summary>
        public bool LiberarTipoServicoNISS(int Empresa, int Revenda)
        {
            // A fresh GerRevendaModulo and NisParametroModulo are built on every call, so repeated
            // checks repeat the lookups.
            GerRevendaModulo revenda = new GerRevendaModulo(Empresa, Revenda);
            NisParametroModulo parametroModulo = new NisParametroModulo();

            // && short-circuits, so the UtilizaRimDrabetix lookup runs only for "NISS" branches.
            // The flag must be exactly "S".
            if (revenda.Marca == "NISS" && parametroModulo.UtilizaRimDrabetix(Empresa, Revenda) == "S")
                return true;

            return false;
        }

        /// <summary>
        /// The count has no EMPRESA or REVENDA filter, so it counts empty RENNOTIA codes across every
        /// company and branch in the table. It returns null when there is nothing to report or the
        /// branch is not RENNOTIA.
        /// </summary>
        public string RetornaMensagemAviso(int Empresa, int Revenda)
        {
            if (LiberarTipoServicoRENNOTIA(Empresa, Revenda))
            {
                // Counts only NULL codes. ExisteTipoServicombbCitNaoVinculadas also treats an
                // empty string as missing, so the two checks can disagree on SQL Server, where ''
                // is not NULL.
                string command = "select count(EMPRESA) as TOTAL from OFI_TIPO_SERVICO where TIPO_SERVICO_RENNOTIA is NULL";
                // Reads the first row of the first table from GetData and turns the TOTAL cell
                // into a string. The same string is parsed for the zero test and reused unchanged
                // in the message.
                string total = Conexao.GetInstance().GetData(command).Tables[0].Rows[0]["TOTAL"].ToString();
                // For example, a total of 3 returns "Existem 3 registros ..." and a total of 0
                // falls through to null.
                if (Convert.ToInt32(total) != 0)
                {
                    return "Existem " + total + " registros que necessitam obrigatoriamente a inclusão do campo Tipo Servico RENNOTIA.";
                }
            }
            return null;
        }

        /// <summary>
        /// For "RENNOTIA" with TipoMarca "C", the client picker below drops its origin filter.
        /// </summary>
        public bool LiberarPoliticaPrecoRENNOTIA(int Empresa, int Revenda)
        {
            // Narrower than LiberarTipoServicoRENNOTIA: TipoMarca must be "C", and "A" alone is
            // not enough.
            GerRevendaModulo revenda = new GerRevendaModulo(Empresa, Revenda);
            if (revenda.Marca == "RENNOTIA" && revenda.TipoMarca == "C")
                return true;
            return false;
        }
        #endregion

        #region[ Métodos de Seleção de Registro]

        /// <summary>
        /// Normally lists clients whose origin is this company and branch. Under the RENNOTIA
        /// price-policy gate the query is replaced by one over every client.
        /// </summary>
        public SelRegistro SelRegistroClienteTipoServico(OfiSolicitacaoSelRegistro pFiltro)
        {
            // The default query filters on origin company and branch, with both ints written in as
            // literals.
            string query = $@"SELECT CLIENTE,NOME,FANTASIA FROM FAT_CLIENTE FC WHERE FC.EMPRESA_ORIGEM = {pFiltro.Empresa} AND FC.REVENDA_ORIGEM = {pFiltro.Revenda} ";
            // When the gate is open, the whole query text is replaced rather than extended, so the
            // origin filter disappears completely.
            if (LiberarPoliticaPrecoRENNOTIA(pFiltro.Empresa, pFiltro.Revenda))
                query = @"SELECT CLIENTE,NOME,FANTASIA FROM FAT_CLIENTE FC  ";

            // Colunas has three headers for the three selected columns, in query order.
            // fCampoChave and fCampoDescricao name entries of that list.
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cliente",
                fSeparadorCampo = ".",
                fCampoDescricao = "Nome",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Cliente", "Nome", "Fantasia" },
                fCommandText = query,
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
                fCaption = "Selecione o Cliente"
            };

            // execute runs before the return, so the caller receives a populated picker and not
            // just a configuration.
            selReg.execute();
            return selReg;

        }

        /// <summary>
        /// Multiple choice over every type of the branch, inactive ones included, with no ORDER BY.
        /// The OS letter is shown as the middle column, and Empresa and Revenda are bound by name.
        /// </summary>
        public SelRegistro SelRegistroOfiServicos(SelRegistroRevendaRequest pFiltro)
        {
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição dos Tipos de Serviços",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Cód.", "Tipo.", "Descrição dos Tipos de Serviços" },
                fCommandText = @"SELECT TIPO_SERVICO, TIPO_SERVICO_OS, DES_TIPO_SERVICO 
                                    FROM OFI_TIPO_SERVICO
                                   WHERE EMPRESA = :Empresa
                                     AND REVENDA = :Revenda",
                fIndice = 0,
                Parameters = new { pFiltro.Empresa, pFiltro.Revenda },
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };

            selReg.execute();
            return selReg;

        }

        /// <summary>
        /// The whole request object is bound as Parameters, so it must expose Empresa, Revenda and,
        /// when usaTipoServico is true, TipoServicoOs, matching the placeholders by name.
        /// </summary>
        public SelRegistro SelRegistroOfiTipoServico(SelRegistroTipoServicoTerceiro pFiltro, bool usaTipoServico = true)
        {

            string command = @"SELECT TIPO_SERVICO TipoServico, DES_TIPO_SERVICO DesTipoServico
                                    FROM OFI_TIPO_SERVICO
                                   WHERE EMPRESA = :Empresa
                                     AND REVENDA = :Revenda ";
            // With usaTipoServico false the OS-letter filter is left off and every type of the
            // branch is listed.
            if (usaTipoServico)
            {
                command += " AND TIPO_SERVICO_OS = :TipoServicoOs";
            }
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Cód.", "Descrição" },
                fCommandText = command,
                fIndice = 0,
                Parameters = pFiltro,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            selReg.execute();
            return selReg;
        }

        /// <summary>
        /// pFiltro is bound directly, so the TipoManutencao placeholder reads its TipoManutencao
        /// property. The filter is added only when that value is non-empty, and ORDER BY always
        /// comes last.
        /// </summary>
        public SelRegistro SelRegistroOfiTipoServico(SelRegistroOfiTipoServicoRequest pFiltro, bool campoCodigo = false)
        {
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Tipo Serviço",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Tipo Serviço", "Descrição" },
                fCommandText = @"SELECT TIPO_SERVICO, DES_TIPO_SERVICO 
                                    FROM OFI_TIPO_SERVICO
                                   WHERE EMPRESA = :Empresa
                                     AND REVENDA = :Revenda
                                    " + (!string.IsNullOrEmpty(pFiltro.TipoManutencao) ? " AND TIPO_MANUTENCAO = :TipoManutencao " : " ") + " ORDER BY TIPO_SERVICO",

                fIndice = 0,
                Parameters = pFiltro,
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            // campoCodigo changes the key header and the first column header together. The key
            // name has to stay equal to a Colunas entry, as it does in every picker here.
            if (campoCodigo)
            {
                selReg.fCampoChave = "Cód.";
                selReg.Colunas = new string[] { "Cód.", "Descrição" };
            }
            selReg.execute();
            return selReg;
        }

        /// <summary>
        /// The text starts at the column name, without SELECT. CNPUtils.MontaSQLTop completes it
        /// according to the IsOracle flag, so the text must stay in this shape. INATIVO is compared
        /// exactly, so rows whose INATIVO is null are not returned, unlike in
        /// GetOfiTipoServicoSimples.
        /// </summary>
        public string ObterTipoServicoPadraoRevisao(int pEmpresa, int pRevenda)
        {
            string command = @"TIPO_SERVICO 
                                    From OFI_TIPO_SERVICO
                                    Where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and PADRAO_REVISOES = 'S'
                                        and INATIVO = 'N'";

            command = CNPUtils.MontaSQLTop(command, DbContext.IsOracle());
            return DbContext.ObterScalar<string>(command, new { Empresa = pEmpresa, Revenda = pRevenda });
        }

        /// <summary>
        /// Returns the raw VALORIZACAO value for one type, inside the caller's transaction when one
        /// is given.
        /// </summary>
        public string ObterValorizacao(int pEmpresa, int pRevenda, string pTipoServico, IDbTransaction transaction = null)
        {
            string command = @" Select VALORIZACAO 
                                    From OFI_TIPO_SERVICO
                                    Where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and TIPO_SERVICO = :TipoServico";

            return DbContext.ObterScalar<string>(command, new { Empresa = pEmpresa, Revenda = pRevenda, TipoServico = pTipoServico }, transaction);

        }

        /// <summary>
        /// Static, unlike its overloads. It always opens the picker with fIndice 0; the indice
        /// parameter only chooses which query and columns are used. indice 0 lists active typed
        /// services for one branch, with the Selrozo flag filter added for "TOYO". indice 1 lists
        /// every branch of the company, or only those in Revendas, and drops the active and Selrozo
        /// filters.
        /// </summary>
        public static SelRegistro SelRegistroOfiTipoServico(OfiTipoServicoClienteSelRegistro pFiltro, bool multiplaEscolha = false, int indice = 0)
        {
            // The brand is read for the "TOYO" test. The method is static, so it builds
            // GerRevendaModulo with the filter's company and branch and no module context.
            GerRevendaModulo geralModulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
            string marca = geralModulo.Marca;

            // The default query lists active types that have an OS letter set. The company and
            // branch ints go into the text as literals.
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Tipo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Tipo", "Descrição" },
                fCommandText = $@"SELECT TIPO_SERVICO Tipo,
	                                     DES_TIPO_SERVICO Descrição
                                  FROM OFI_TIPO_SERVICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                     AND INATIVO = 'N' 
                                     AND TIPO_SERVICO_OS IS NOT NULL",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };

            // This append happens before the indice test. When indice is 1, the command text is
            // replaced below and the Selrozo condition is discarded along with it.
            if (marca == "TOYO")
            {
                selReg.fCommandText += " AND TIPO_OS_PADRAO_SELROZO = 'S'";

            }

            // Replaces the key, the separators, the columns and the whole query. The result is a
            // three-column, company-wide list with a composite key.
            if (indice == 1)
            {
                // Composite key of branch and code, matching the first two of the three columns.
                selReg.fCampoChave = "Rev.;Cód.";
                selReg.fCampoDescricao = "Descrição";
                selReg.fSeparadorCampo = ".";
                selReg.fSeparadorRegistro = ",";
                selReg.Colunas = new string[] { "Rev.", "Cód.", "Descrição" };
                selReg.fCommandText = $@"  SELECT
	                                                    REVENDA,
	                                                    TIPO_SERVICO,
	                                                    DES_TIPO_SERVICO
                                                    FROM
	                                                    OFI_TIPO_SERVICO
                                                    WHERE
	                                                    EMPRESA = {pFiltro.Empresa}";

                // Revendas such as "2, 3,,5" split into ["2", "3", "5"]. Empty pieces are dropped
                // and spaces trimmed, and the values are bound as a string array to :Revendas.
                // Without Revendas, every branch of the company is listed and no Parameters are
                // set.
                if (!string.IsNullOrEmpty(pFiltro.Revendas))
                {
                    selReg.fCommandText += " AND REVENDA IN :Revendas";
                    selReg.Parameters = new
                    {
                        Revendas = pFiltro.Revendas
                            .Split(',', StringSplitOptions.RemoveEmptyEntries)
                            .Select(r => r.Trim())
                            .ToArray()
                    };
                }
                // ORDER BY is appended after the optional IN filter, so any new condition must be
                // added before this line.
                selReg.fCommandText += " ORDER BY REVENDA, DES_TIPO_SERVICO";


            }

            selReg.execute();
            return selReg;
        }

        /// <summary>
        /// Single choice over every type of the branch, inactive ones included, ordered by code. No
        /// brand check is applied here.
        /// </summary>
        public SelRegistro SelRegistroTipoServico(OfiTipoServicoClienteSelRegistro pFiltro)
        {
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Tipo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Tipo", "Descrição" },
                fCommandText = $@"SELECT TIPO_SERVICO Tipo,
	                                     DES_TIPO_SERVICO Descrição
                                  FROM OFI_TIPO_SERVICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                   order by TIPO_SERVICO",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
                fCaption = "Selecione o Tipo de Serviço"
            };
            selReg.execute();
            return selReg;
        }

        /// <summary>
        /// The active and Selrozo filters apply only when indice is 0 and the brand is "TOYO". The
        /// indice does not reach fIndice.
        /// </summary>
        public SelRegistro SelRegistroTipoServico(SelRegistroTipoServicoRequest pFiltro, int indice = 0, bool fMultiplaEscolha = false)
        {
            // The brand is read on every call, although only the indice 0 path uses it.
            var marca = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda).Marca;
            // pFiltro is bound as Parameters below, so its Empresa and Revenda properties fill
            // these placeholders by name.
            string query = "select TIPO_SERVICO, DES_TIPO_SERVICO from OFI_TIPO_SERVICO where EMPRESA = :Empresa  AND REVENDA = :Revenda ";
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descricao",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = query,
                Colunas = new string[] { "Cód.", "Descricao" },
                fIndice = 0,
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
                Parameters = pFiltro
            };

            // For indice 0 with a brand other than "TOYO", and for any other indice, the query
            // stays unfiltered beyond company and branch.
            if (indice == 0)
            {
                if (marca == "TOYO")
                {
                    selReg.fCommandText += " AND INATIVO = 'N' AND TIPO_OS_PADRAO_SELROZO = 'S' ";
                }
            }
            selReg.execute();
            return selReg;
        }

        public SelRegistro SelRegistroMdoTipoServico(OfiTipoServicoClienteSelRegistro pFiltro)
        {
            // The base text has no WHERE clause. Exactly one of the two branches below adds it.
            var query = $@" SELECT TIPO_SERVICO Tipo,
	                                     DES_TIPO_SERVICO Descrição
                                  FROM OFI_TIPO_SERVICO ";

            // With no Revendas, the filter falls back to the single company and branch, both ints
            // written in as literals.
            if (pFiltro.Revendas.IsNullOrEmpty())
            {
                query += $@"  WHERE EMPRESA = {pFiltro.Empresa}
                                  AND REVENDA = {pFiltro.Revenda} ";
            }
            else
            {
                // CNPUtils.SQLEmpresaRevendaCNPUtils builds the condition from the Revendas string
                // and the two column names. The WHERE keyword and a trailing space are added
                // around its result here.
                query += " WHERE " + CNPUtils.SQLEmpresaRevendaCNPUtils(pFiltro.Revendas, "EMPRESA", "REVENDA", 2) + " ";
            }

            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Tipo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Tipo", "Descrição" },
                fCommandText = query,
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
                fCaption = "Selecione o Tipo de Serviço"
            };

            selReg.execute();
            return selReg;
        }

        /// <summary>
        /// The filter prefix ends in either "WHERE" or "AND", so the shared tail starting with
        /// OTS.EMPRESA continues it either way. NroOs wins over mechanic and date. With neither
        /// set, the prefix is a bare WHERE.
        /// </summary>
        public SelRegistro SelRegistroTipoServicoCdt(OfiTipoServicoCdtModel pFiltro)
        {
            var filtroWherePadrao = " WHERE ";
            if (pFiltro.NroOs > 0)
            {
                // The join to OFI_SERVICO_OS narrows the list to types used on that OS. One type
                // can appear on several service lines, which is why the query groups at the end.
                filtroWherePadrao = $@" INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OTS.EMPRESA
		                                         AND OSO.REVENDA = OTS.REVENDA
		                                         AND OSO.TIPO_SERVICO = OTS.TIPO_SERVICO)
                                   WHERE OSO.NRO_OS = {pFiltro.NroOs} AND ";
            }
            else if (pFiltro.Mecanico > 0 && pFiltro.DataCdt.HasValue)
            {
                // Passes the database family as a string so DataHoraPSql can write the date
                // literal in the matching dialect.
                var baseType = base.DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

                // The range covers the whole calendar day of DataCdt, whatever its time. It runs
                // from midnight to one second before the next midnight, which is 23:59:59 on the
                // same date.
                var dataInicial = pFiltro.DataCdt.Value.Date;
                var dataFinal = pFiltro.DataCdt.Value.Date.AddDays(1).AddSeconds(-1);
                filtroWherePadrao = $@" INNER JOIN OFI_CDT CDT ON (CDT.EMPRESA = OTS.EMPRESA
		                                  AND CDT.REVENDA = OTS.REVENDA
		                                  AND CDT.TIPO_SERVICO = OTS.TIPO_SERVICO)
                                   WHERE CDT.MECANICO = {pFiltro.Mecanico} 
                                     AND CDT.DTA_INICIO BETWEEN {CNPUtils.DataHoraPSql(dataInicial, baseType)}
                                                            and {CNPUtils.DataHoraPSql(dataFinal, baseType)} AND ";
            }

            // PRODUTIVO = 'S' applies in all three shapes. GROUP BY on code and description gives
            // one row per type even when the join matches many OS or CDT rows.
            var query = $@" SELECT OTS.TIPO_SERVICO, OTS.DES_TIPO_SERVICO
                                   FROM OFI_TIPO_SERVICO OTS
                                    {filtroWherePadrao}
                                    OTS.EMPRESA = {pFiltro.Empresa}
                                    AND OTS.REVENDA = {pFiltro.Revenda}
                                    AND OTS.PRODUTIVO = 'S'
                                  GROUP BY OTS.TIPO_SERVICO, OTS.DES_TIPO_SERVICO ";

            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Tipo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Tipo", "Descrição" },
                fCommandText = query,
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
                fCaption = "Selecione o Tipo de Serviço"
            };

            selReg.execute();
            return selReg;
        }

        public bool ExisteTipoServicombbCitNaoVinculadas(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // An empty string or NULL both count as not linked. On Oracle the empty-string test
            // adds nothing, since Oracle stores '' as NULL, while on SQL Server both tests matter.
            var query = $@"SELECT
	                                TIPO_SERVICO_RENNOTIA
                                FROM
	                                OFI_TIPO_SERVICO
                                WHERE
	                                EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND (TIPO_SERVICO_RENNOTIA = ''
		                                OR TIPO_SERVICO_RENNOTIA IS NULL)";

            // Any stops at the first element of the returned list, so one unlinked type is enough
            // to return true.
            return DbContext.ObterListaScalar<string>(query, new { Empresa = empresa, Revenda = revenda }, transaction).Any();
        }

        public List<ObterTipoServicoResult> ObterListaObterTipoServico(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Active types only, with INATIVO compared exactly, so rows whose INATIVO is null are
            // left out. Only the six columns needed for the result type are selected.
            var query = @"select Empresa, 
                                  Revenda, 
                                  Tipo_Servico as TipoServico,
                                  Des_Tipo_Servico as DesTipoServico, 
                                  Produtivo, 
                                  Tipo_Servico_OS as TipoServicoOS
                             from OFI_TIPO_SERVICO
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and inativo = 'N' ";

            var marca = new GerRevendaModulo(empresa, revenda).Marca;
            // The same "TOYO" restriction as GetOfiTipoServicoSimples, appended after the active
            // filter.
            if (marca == "TOYO")
            {
                query += " AND TIPO_OS_PADRAO_SELROZO = 'S'";
            }

            return DbContext.ObterLista<ObterTipoServicoResult>(query, new { empresa, revenda }, transaction);
        }

        public OfiTipoServicoPoliticaPrecoRENNOTIA ObterPoliticaPrecoTipoServicoRENNOTIA(int empresa, int revenda, string tipoServico, DbTransaction dbTransaction = null)
        {
            // coalesce turns missing policies into 0. For example, a NULL POLITICA_PRECO_PECAS
            // comes back as 0, so callers test for 0 rather than null.
            var query = @"Select coalesce(POLITICA_PRECO_PECAS, 0) as PoliticaPrecoPecas,
                                coalesce(POLITICA_PRECO_SERVICOS, 0) as PoliticaPrecoServicos
                           from OFI_TIPO_SERVICO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and TIPO_SERVICO = :tipoServico";

            return DbContext.Obter<OfiTipoServicoPoliticaPrecoRENNOTIA>(query, new { empresa, revenda, tipoServico }, dbTransaction);
        }

        /// <summary>
        /// The first query prefers a warranty type whose description contains "RECALL". Only when
        /// none exists is the first warranty type of any kind returned.
        /// </summary>
        public string ObterTipoServicoRecall(int pEmpresa, int pRevenda)
        {
            string command = @" TIPO_SERVICO From OFI_TIPO_SERVICO
                                                    Where EMPRESA = :Empresa
                                                        and REVENDA = :Revenda
                                                        and TIPO_SERVICO_OS = 'G'";

            // The shared fragment is extended with the RECALL filter and completed by MontaSQLTop.
            // The leading space keeps the fragment separate from whatever MontaSQLTop puts before
            // it.
            string query = CNPUtils.MontaSQLTop(" " + command + " and DES_TIPO_SERVICO like '%RECALL%'", DbContext.IsOracle());
            var tipoRecall = DbContext.ObterScalar<string>(query, new { Empresa = pEmpresa, Revenda = pRevenda });
            // Only a null result falls back. Any code found by the RECALL query is returned as is.
            if (tipoRecall != null)
                return tipoRecall;
            // The fallback reuses the fragment without the description filter, so it returns one
            // warranty type of the branch, or whatever the scalar read gives when none exists.
            return DbContext.ObterScalar<string>(CNPUtils.MontaSQLTop(command, DbContext.IsOracle()), new { Empresa = pEmpresa, Revenda = pRevenda });
        }

        public string RetornaTipoServicoSelecionado(int empresa, int revenda, string tipoServico, IDbTransaction transaction = null)
        {
            // Same query as GetOfiTipoServicoOs, but the raw letter is returned without enum
            // mapping and without an exception for unknown values.
            var command = @"SELECT TIPO_SERVICO_OS
                                                from OFI_TIPO_SERVICO
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and TIPO_SERVICO = :tipoServico";

            return DbContext.ExecuteScalar<string>(command, new { empresa, revenda, tipoServico }, transaction);
        }

        public OfiTipoServicoModel GetTipoServicoModelByTipoServico(int codigoEmpresa, int codigoRevenda, string tipoServico, DbTransaction dbTransaction = null)
        {
            // Only two columns are read, and they keep their table names instead of property
            // aliases, unlike GetSelectString. The other properties of the returned model are not
            // filled from the row, and a NULL PER_PRECO_REP comes back as 0.
            var codigoSQL = @"SELECT coalesce(OTS.PER_PRECO_REP, 0) as PER_PRECO_REP, OTS.CATEGORIAS_PECA
                        FROM OFI_TIPO_SERVICO OTS 
                        WHERE OTS.EMPRESA = :codigoEmpresa
                        AND OTS.REVENDA = :codigoRevenda
                        AND OTS.TIPO_SERVICO = :tipoServico";

            return DbContext.Obter<OfiTipoServicoModel>(codigoSQL, new { codigoEmpresa, codigoRevenda, tipoServico }, dbTransaction);
        }

        public List<TipoServicoAux> RetornaListaTipoServico(int empresa, int revenda)
        {
            // Lists only types that allow time logging (PERMITIR_APONTAMENTO = 'S'), with no
            // INATIVO filter and no ordering.
            string query = @" SELECT TIPO_SERVICO TipoServico,
                                 DES_TIPO_SERVICO DesTipoServico
                            from OFI_TIPO_SERVICO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and PERMITIR_APONTAMENTO = 'S'";

            return DbContext.ObterLista<TipoServicoAux>(query, new { empresa, revenda });
        }


        public SelRegistro SelRegistroTipoServicoOs(OfiTipoServicoClienteSelRegistro pFiltro)
        {
            // The key column is the OS letter, not the type code, so the selected value is a
            // TIPO_SERVICO_OS letter even though the header reads "Tipo Serviço".
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Tipo Serviço",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Tipo Serviço", "Descrição" },
                fCommandText = $@"SELECT TIPO_SERVICO_OS,
	                                     DES_TIPO_SERVICO
                                  FROM OFI_TIPO_SERVICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                   order by TIPO_SERVICO_OS",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados,
                fCaption = "Selecione o Tipo de Serviço"
            };
            selReg.execute();
            return selReg;
        }

        public string RetornaDesTipoServico(int empresa, int revenda, string tipoServico, IDbTransaction transaction = null)
        {
            // Returns the description of one type, inside the caller's transaction when one is
            // given.
            return DbContext.Obter<string>(@"SELECT DES_TIPO_SERVICO from OFI_TIPO_SERVICO 
                                               where EMPRESA = :empresa 
                                                 and REVENDA = :revenda
                                                 and TIPO_SERVICO = :tipoServico", new { empresa, revenda, tipoServico }, transaction);
        }

        public List<InicializaAbaMaoDeObraModel> InicializaAbaMaoDeObra(int empresa, int revenda, int nroOs)
        {

            // Loads the service lines of one OS. Each OFI_SERVICO field comes from its own
            // correlated subquery keyed on EMPRESA and SERVICO, with no REVENDA. ValTotal is
            // quantity times value minus the discount amount, with a null discount read as 0:
            // quantity 2 at 50 gives 100, or 90 with a discount of 10. PER_DESCONTO is returned
            // but not used in ValTotal.
            var query = $@"Select SOS.NRO_LANCAMENTO NroLancamento, 
                                    SOS.TIPO_SERVICO TipoServico,
                                    SOS.QUANTIDADE  Quantidade,
                                    SOS.VAL_SERVICO  ValServico,
                                    SOS.PER_DESCONTO  PerDesconto,
                                    SOS.VAL_DESCONTO ValDesconto,
                        (Select ACRESCIMO_DESCONTO from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) AcrescimoDesconto, 
                        (Select MODELO_SERVICO from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) ModeloServico, 
                        (Select MAODEOBRA from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) Maodeobra, 
                        (Select DETALHAMENTO_ENGENHARIA from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) DetalhamentoEngenharia, 
                        (Select ADICIONAL_SERVICO from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) AdicionalServico, 
                        (Select CODIGO_TRIBUTACAO from OFI_SERVICO where EMPRESA = SOS.EMPRESA and SERVICO = SOS.SERVICO) CodTribut, 
                        (Select MO.DES_RESUMIDA from OFI_SERVICO SE, OFI_MAODEOBRA MO where SE.EMPRESA = SOS.EMPRESA and SE.SERVICO = SOS.SERVICO and MO.EMPRESA = SE.EMPRESA and MO.MAODEOBRA = SE.MAODEOBRA) DesResumida, 
                        TIPO.TIPO_SERVICO_OS TipoServicoOs, 
                        (SOS.QUANTIDADE * SOS.VAL_SERVICO - COALESCE(SOS.VAL_DESCONTO, 0)) ValTotal 
                    from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TIPO 
                    where SOS.EMPRESA = :empresa 
                        and SOS.REVENDA = :revenda 
                        and SOS.NRO_OS = :nroOs 
                        and TIPO.EMPRESA = SOS.EMPRESA 
                        and TIPO.REVENDA = SOS.REVENDA 
                        and TIPO.TIPO_SERVICO = SOS.TIPO_SERVICO";

            return DbContext.ObterLista<InicializaAbaMaoDeObraModel>(query, new { empresa, revenda, nroOs });

        }

        public SelRegistro SelRegistroOfiTipoServicoPesquisa(OfiTipoServicoPesquisaSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            var validaTipoOs = "";
            var validaTipoOsSeparador = "";

            // At least one of the four flags must be set. With all four cleared, the picker is
            // never built.
            if (!pFiltro.OsExterna && !pFiltro.OsRevisao && !pFiltro.OsGarantia && !pFiltro.OsInterna)
            {
                throw new BeltaroException("Selecione um tipo de O.S.");
            }

            // The separator starts empty and becomes "," after the first flag, so the list never
            // begins with a comma. Externa and Garantia give "E,G".
            if (pFiltro.OsExterna)
            {
                validaTipoOs = "E";
                validaTipoOsSeparador = ",";
            }

            if (pFiltro.OsRevisao)
            {
                validaTipoOs += $"{validaTipoOsSeparador}R";
                validaTipoOsSeparador = ",";
            }

            if (pFiltro.OsGarantia)
            {
                validaTipoOs += $"{validaTipoOsSeparador}G";
                validaTipoOsSeparador = ",";
            }

            // Interna is the last flag checked, so it does not set the separator.
            if (pFiltro.OsInterna)
            {
                validaTipoOs += $"{validaTipoOsSeparador}I";
            }

            // TIPO_SERVICO_OS is matched against the letters bound as an array, and only
            // productive types are listed. "C" can never be selected here.
            string query = @"SELECT TIPO_SERVICO, DES_TIPO_SERVICO 
                         FROM OFI_TIPO_SERVICO
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND TIPO_SERVICO_OS in :validaTipoOs
                           AND PRODUTIVO = 'S'
                         ORDER BY DES_TIPO_SERVICO ";

            SelRegistro selReg = new SelRegistro
            {
                fCaption = "Seleção Tipo de Serviço",
                fChaveTipoString = true,
                fCampoChave = "Tipo Serviço",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Tipo Serviço", "Descrição" },
                Parameters = new { empresa = pFiltro.Empresa, revenda = pFiltro.Revenda, validaTipoOs = validaTipoOs.Split(',') },
                fCommandText = query,
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };
            selReg.execute();
            return selReg;
        }

        /// <summary>
        /// Lists price policies of the branch from OFI_POLITICA_PRECO, with the ints written in as
        /// literals. The aliases double as the key and description names.
        /// </summary>
        public SelRegistro SelRegistroOfiPoliticaPreco(OfiPoliticaPrecoSelRegistro pFiltro)
        {
            SelRegistro selReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "PoliticaPreco",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "DesPolitica",
                Colunas = new string[] { "PoliticaPreco", "DesPolitica" },
                fCommandText = $@"select POLITICA_PRECO as PoliticaPreco,
                                         DES_POLITICA as DesPolitica
                                  from OFI_POLITICA_PRECO
                                  WHERE EMPRESA = {pFiltro.Empresa}
                                    AND REVENDA = {pFiltro.Revenda}
                                  ORDER BY POLITICA_PRECO",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            selReg.execute();
            return selReg;
        }

        public bool UsuarioPodeIncluirOuEditarTipoServico()
        {
            // The context user is converted to an int, so it must be numeric. For a string value,
            // Convert.ToInt32 throws FormatException rather than returning false.
            var usuario = Convert.ToInt32(ContextRequest.ContextUser());
            // The permission is checked against fixed function number 985 through
            // FuncoesGerais.PermissaoFuncao.
            return _funcoesGerais.PermissaoFuncao(usuario, 985);
        }

        public bool VerificaTipoServicoGarantia(OfiTipoServicoBaseModel Filtro, IDbTransaction transaction = null)
        {
            // The brand comes from GerRevendaModulo.ObterMarca with the filter's company and
            // branch, not from the Marca property the other methods use.
            string marca = new GerRevendaModulo().ObterMarca(Filtro.Empresa, Filtro.Revenda);
            // This fragment closes the IN list. For "SCA" the condition becomes IN ('G' ,'C'), and
            // for any other brand it becomes IN ('G'). This matches the save path, which treats
            // "C" as a warranty-like type for "SCA" only.
            string scaCondicoesTipoGarantia = (CNPMarcas.VerificaMarca(marca, "SCA")) ? " ,'C') " : ")";
            var query = $@" SELECT TIPO_SERVICO TipoServico 
                          FROM OFI_TIPO_SERVICO 
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND TIPO_SERVICO = :TipoServico
                            AND TIPO_SERVICO_OS IN ('G' {scaCondicoesTipoGarantia}";

            // Filtro is bound as the parameters, so it must carry Empresa, Revenda and
            // TipoServico. A non-null row means the type qualifies.
            return DbContext.Obter<OfiTipoServicoBaseModel>(query, Filtro, transaction) != null;
        }

        public SelRegistro SelRegistroTipoServicoEmpRev(SelRegistroTipoServicoEmpRev pFiltro)
        {
            // pFiltro stays the parameter object unless the multi-branch path below replaces it
            // with the helper's own parameters.
            object parametros = pFiltro;
            var query = @"SELECT TIPO_SERVICO, DES_TIPO_SERVICO
                            FROM OFI_TIPO_SERVICO ";

            if (!string.IsNullOrWhiteSpace(pFiltro.EmpresaRevenda))
            {
                // CNPUtils.GetSqlInClauseEmpresaRevenda returns both the condition text and the
                // parameter object that goes with it. The two must be used together, because the
                // condition's placeholders belong to that object.
                var dataSql =  CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevenda, "EMPRESA", "REVENDA", pFiltro);
                query += $" WHERE {dataSql.Command} ";
                parametros = dataSql.Parameter;
            }
            else
            {
                query += " WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ";
            }
            // ConsideraProdutivoWhere is a char, so only an uppercase 'S' adds the productive
            // filter.
            if (pFiltro.ConsideraProdutivoWhere == 'S')
                query += " AND PRODUTIVO = 'S' ";

            // Sorts by column position: code first, then description. Changing the SELECT order
            // changes the sort.
            query += " ORDER BY 1, 2";

            var selReg = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "DesTipoServico",
                Colunas = new[] { "Código", "Descrição" },
                fCommandText = query,
                Parameters = parametros,
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
                fCaption = "Selecione o Tipo de Serviço"
            };
            selReg.execute();
            return selReg;
        }

        #endregion

    }
}
