/*
 * Reads, creates, changes and deletes chart-of-accounts rows in CTB_CONTA for an Empresa/Revenda
 * pair, and builds pick lists and paged lists of analytic accounts. Read paths build three fixed
 * in-memory lookup lists (indicators, natures, levels) once per call and pass them to
 * FormataDependenciaConta, which attaches the matching lookup objects to each row. Post and Put
 * run the same chain: take the accounting group from the first character of Conta, validate and
 * normalise, load the CTB_MASCARA mask for that group, derive ContaEditada, ContaSuperiora and
 * Nivel from the mask, write, then record a change log entry. The Empresa, Revenda and
 * Selecionados properties are read only when an instance is passed as the filter to
 * SelRegistroContaTransitoriaFilial.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade;


using MelveLin.DTO.Models.Financeiro.Titulo;


using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelveLin.Contabilidade.Modulo
{
    public class CTBContaModulo : BaseModulo
    {
        /// <summary>
        /// Filter values read by SelRegistroContaTransitoriaFilial from the instance passed as
        /// pFiltro; no other method here reads them from this instance.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }

        /// <summary>
        /// Used only for GravaLogAlteracao after each insert, update and delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new();
        /// <summary>
        /// Used only in Post, to obtain the next REDUZIDO number.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais = new();

        /// <summary>
        /// Returns every account of the Empresa/Revenda ordered by CONTA, each with its Indicador,
        /// NaturezaConta and NivelConta resolved from the in-memory lookup lists.
        /// </summary>
        public IList<CTBConta> GetCTBContas(int empresa, int revenda)
        {
            // The lookup lists are built once here and shared by every row, rather than being
            // rebuilt per row inside FormataDependenciaConta.
            var indicadores = this.GetContaIndicadores();
            var naturezas = this.GetNaturezasContas();
            var niveis = this.GetNiveisConta();

            var queryCTBContas = $"SELECT EMPRESA AS Empresa" +
                $",REVENDA  AS Revenda" +
                $",CONTA AS Conta" +
                $",CONTA_SUPERIORA  AS ContaSuperiora" +
                $",CONTA_EDITADA AS ContaEditada" +
                $",COSIF AS Cosif" +
                $",DES_CONTA AS DesConta" +
                $",NATUREZA AS Natureza" +
                $",NIVEL AS Nivel" +
                $",REDUZIDO AS Reduzido" +
                $",RELATORIOS AS Relatorios" +
                $",LANCAMENTO_DIVIDIDO AS LancamentoDividido" +
                $",ACEITA_SUMARIZACAO AS AceitaSumarizacao" +
                $",CODIGO AS Codigo" +
                $",OPERACAO AS Operacao" +
                $",CONTA_REFERENCIAL AS ContaReferencial" +
                $",COD_AGLUTINADORA AS CodAglutinadora" +
                $",NATUREZA_GRUPO AS NaturezaGrupo" +
                $",NIVEL_DIVISAO AS NivelDivisao" +
                $",CONTA_HARLEY AS ContaHarley" +
                $",CONTA_REFERENCIAL_FCONT AS ContaReferencialFcont" +
                $",INATIVO_CONSULTAS AS InativoConsultas" +
                $",DTA_INCLUSAO AS DtaInclusao" +
                $",CONTA_TRANSFERENCIA AS ContaTransferencia" +
                $",ANOMES_TRANSFERENCIA AS AnomesTransferencia " +
                $" FROM CTB_CONTA " +
                $" WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ORDER BY CONTA";
            var ctbContas = Conexao.GetInstance().ObterLista<CTBConta>(queryCTBContas, true).Select(c =>
            {
                this.FormataDependenciaConta(c, indicadores, naturezas, niveis);
                return c;
            }).ToList();

            return ctbContas;
        }

        /// <summary>
        /// Looks up one account by its exact code within an Empresa/Revenda; Put and Delete use it
        /// to check existence and to capture the before-image for the change log.
        /// </summary>
        public CTBConta GetCTBConta(int empresa, int revenda, string conta)
        {
            var indicadores = this.GetContaIndicadores();
            var naturezas = this.GetNaturezasContas();
            var niveis = this.GetNiveisConta();

            // Single quotes in conta are doubled so the value stays inside the SQL string literal.
            var queryCTBConta = $"SELECT EMPRESA AS Empresa" +
                $",REVENDA  AS Revenda" +
                $",CONTA AS Conta" +
                $",CONTA_SUPERIORA  AS ContaSuperiora" +
                $",CONTA_EDITADA AS ContaEditada" +
                $",COSIF AS Cosif" +
                $",DES_CONTA AS DesConta" +
                $",NATUREZA AS Natureza" +
                $",NIVEL AS Nivel" +
                $",REDUZIDO AS Reduzido" +
                $",RELATORIOS AS Relatorios" +
                $",LANCAMENTO_DIVIDIDO AS LancamentoDividido" +
                $",ACEITA_SUMARIZACAO AS AceitaSumarizacao" +
                $",CODIGO AS Codigo" +
                $",OPERACAO AS Operacao" +
                $",CONTA_REFERENCIAL AS ContaReferencial" +
                $",COD_AGLUTINADORA AS CodAglutinadora" +
                $",NATUREZA_GRUPO AS NaturezaGrupo" +
                $",NIVEL_DIVISAO AS NivelDivisao" +
                $",CONTA_HARLEY AS ContaHarley" +
                $",CONTA_REFERENCIAL_FCONT AS ContaReferencialFcont" +
                $",INATIVO_CONSULTAS AS InativoConsultas" +
                $",DTA_INCLUSAO AS DtaInclusao" +
                $",CONTA_TRANSFERENCIA AS ContaTransferencia" +
                $",ANOMES_TRANSFERENCIA AS AnomesTransferencia " +
                $" FROM CTB_CONTA " +
                $" WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND CONTA = '{conta?.Replace("'", "''")}' ORDER BY CONTA";
            var ctbConta = Conexao.GetInstance().Obter<CTBConta>(queryCTBConta, true);
            // FormataDependenciaConta returns early on null, so a lookup that finds no row passes
            // through without error.
            this.FormataDependenciaConta(ctbConta, indicadores, naturezas, niveis);

            return ctbConta;
        }

        /// <summary>
        /// Filters on CONTA alone, so rows of any Empresa and Revenda with that code match the
        /// query.
        /// </summary>
        public CTBConta GetCTBConta(string conta)
        {
            var indicadores = this.GetContaIndicadores();
            var naturezas = this.GetNaturezasContas();
            var niveis = this.GetNiveisConta();

            var queryCTBConta = $"SELECT EMPRESA AS Empresa" +
                $",REVENDA  AS Revenda" +
                $",CONTA AS Conta" +
                $",CONTA_SUPERIORA  AS ContaSuperiora" +
                $",CONTA_EDITADA AS ContaEditada" +
                $",COSIF AS Cosif" +
                $",DES_CONTA AS DesConta" +
                $",NATUREZA AS Natureza" +
                $",NIVEL AS Nivel" +
                $",REDUZIDO AS Reduzido" +
                $",RELATORIOS AS Relatorios" +
                $",LANCAMENTO_DIVIDIDO AS LancamentoDividido" +
                $",ACEITA_SUMARIZACAO AS AceitaSumarizacao" +
                $",CODIGO AS Codigo" +
                $",OPERACAO AS Operacao" +
                $",CONTA_REFERENCIAL AS ContaReferencial" +
                $",COD_AGLUTINADORA AS CodAglutinadora" +
                $",NATUREZA_GRUPO AS NaturezaGrupo" +
                $",NIVEL_DIVISAO AS NivelDivisao" +
                $",CONTA_HARLEY AS ContaHarley" +
                $",CONTA_REFERENCIAL_FCONT AS ContaReferencialFcont" +
                $",INATIVO_CONSULTAS AS InativoConsultas" +
                $",DTA_INCLUSAO AS DtaInclusao" +
                $",CONTA_TRANSFERENCIA AS ContaTransferencia" +
                $",ANOMES_TRANSFERENCIA AS AnomesTransferencia " +
                $" FROM CTB_CONTA " +
                $" WHERE CONTA = '{conta?.Replace("'", "''")}' ORDER BY CONTA";
            var ctbConta = Conexao.GetInstance().Obter<CTBConta>(queryCTBConta, true);
            this.FormataDependenciaConta(ctbConta, indicadores, naturezas, niveis);

            return ctbConta;
        }

        /// <summary>
        /// Inserts a new account. The group must be taken before the mask can be loaded, and
        /// validation must run before formatting, because ValidaCtbConta fills Natureza and Nivel
        /// from the lookup objects and rejects a blank Conta.
        /// </summary>
        public void Post(CTBConta conta)
        {
            var grupoContaBil = this.GetGrupoContabilConta(conta);
            this.ValidaCtbConta(conta);

            // Any Reduzido supplied by the caller is overwritten with the number returned by
            // BuscaProximoNumero for this Empresa/Revenda.
            conta.Reduzido = funcoesGerais.BuscaProximoNumero(conta.Empresa, conta.Revenda, "CTB_CONTA", "REDUZIDO", 1, "", 0);
            conta.DtaInclusao = DateTime.Now;

            var mascara = this.GetCTBMascara(conta.Empresa, conta.Revenda, grupoContaBil);

            var niveis = this.GetNiveisConta();
            // Formatting strips spaces from Conta and overwrites ContaEditada, ContaSuperiora and
            // Nivel when a mask is found, so values the caller sets for these are replaced.
            this.FormataCamposCtbConta(conta, mascara, niveis);

            var queryInsert = "INSERT INTO CTB_CONTA " +
                "(EMPRESA, " +
                "REVENDA, " +
                "CONTA, " +
                "CONTA_SUPERIORA, " +
                "CONTA_EDITADA, " +
                "COSIF, " +
                "DES_CONTA, " +
                "NATUREZA, " +
                "NIVEL, " +
                "REDUZIDO, " +
                "RELATORIOS, " +
                "LANCAMENTO_DIVIDIDO, " +
                "ACEITA_SUMARIZACAO, " +
                "CODIGO, " +
                "OPERACAO, " +
                "CONTA_REFERENCIAL, " +
                "COD_AGLUTINADORA, " +
                "NATUREZA_GRUPO, " +
                "NIVEL_DIVISAO, " +
                "CONTA_HARLEY, " +
                "CONTA_REFERENCIAL_FCONT, " +
                "INATIVO_CONSULTAS, " +
                "DTA_INCLUSAO, " +
                "CONTA_TRANSFERENCIA, " +
                "ANOMES_TRANSFERENCIA) " +
                "VALUES(" +
                ":empresa," +
                ":revenda," +
                ":conta," +
                ":conta_superiora," +
                ":conta_editada," +
                ":cosif," +
                ":des_conta," +
                ":natureza," +
                ":nivel," +
                ":reduzido," +
                ":relatorios," +
                ":lancamento_dividido," +
                ":aceita_sumarizacao," +
                ":codigo," +
                ":operacao," +
                ":conta_referencial," +
                ":cod_aglutinadora," +
                ":natureza_grupo," +
                ":nivel_divisao," +
                ":conta_harley," +
                ":conta_referencial_fcont," +
                ":inativo_consultas," +
                ":dta_inclusao," +
                ":conta_transferencia," +
                ":anomes_transferencia)";

            this.DbContext.Execute(queryInsert, new
            {
                empresa = conta.Empresa,
                revenda = conta.Revenda,
                conta = conta.Conta,
                conta_superiora = string.IsNullOrEmpty(conta.ContaSuperiora) ? null : conta.ContaSuperiora,
                conta_editada = conta.ContaEditada,
                cosif = conta.Cosif,
                des_conta = conta.DesConta,
                natureza = conta.Natureza,
                nivel = conta.Nivel,
                reduzido = conta.Reduzido,
                relatorios = conta.Relatorios,
                lancamento_dividido = conta.LancamentoDividido,
                aceita_sumarizacao = conta.AceitaSumarizacao,
                codigo = conta.Codigo,
                operacao = conta.Operacao,
                conta_referencial = conta.ContaReferencial,
                cod_aglutinadora = conta.CodAglutinadora,
                natureza_grupo = conta.NaturezaGrupo,
                nivel_divisao = conta.NivelDivisao,
                conta_harley = conta.ContaHarley,
                conta_referencial_fcont = conta.ContaReferencialFcont,
                inativo_consultas = conta.InativoConsultas,
                dta_inclusao = conta.DtaInclusao,
                conta_transferencia = conta.ContaTransferencia,
                anomes_transferencia = conta.AnomesTransferencia
            });

            // Insert is logged with action "I", passing the same object as both the before and
            // after values.
            _funcoesGerais.GravaLogAlteracao(conta.Empresa, conta.Revenda, "I", "CTB_CONTA", $"{conta.Empresa}-{conta.Revenda}-{conta.Conta}", conta, conta);
        }

        /// <summary>
        /// Returns the first character of Conta as a number, for example 3 for "3101". A non-digit
        /// first character gives 0, so GetCTBMascara then matches only the generic group '0' row.
        /// Conta must be non-empty here, because Substring(0, 1) throws on an empty string; this
        /// runs before ValidaCtbConta's blank check.
        /// </summary>
        private int GetGrupoContabilConta(CTBConta conta)
        {
            if (int.TryParse(conta.Conta.Substring(0, 1), out int grupoContaBil))
            {
                return grupoContaBil;
            }
            return 0;
        }

        /// <summary>
        /// Updates the row currently stored under contaRegistro. conta.Conta may hold a new code,
        /// so an account can be renamed; its level and parent are then recomputed from the new
        /// code.
        /// </summary>
        public void Put(CTBConta conta, string contaRegistro)
        {
            var contaExistente = this.GetCTBConta(conta.Empresa, conta.Revenda, contaRegistro);

            if (contaExistente == null)
            {
                throw new Exception("A Conta informada não existe");
            }

            // The stored row must have the same Reduzido, Empresa and Revenda as the incoming
            // object; a mismatch is reported with the same message as a missing row.
            if (contaExistente.Reduzido != conta.Reduzido || contaExistente.Empresa != conta.Empresa || contaExistente.Revenda != conta.Revenda)
            {
                throw new Exception("A Conta informada não existe");
            }


            var grupoContaBil = this.GetGrupoContabilConta(conta);
            this.ValidaCtbConta(conta);

            var mascara = this.GetCTBMascara(conta.Empresa, conta.Revenda, grupoContaBil);
            var niveis = this.GetNiveisConta();
            // The incoming object is reformatted with the mask exactly as in Post, so
            // ContaEditada, ContaSuperiora and Nivel follow the possibly new Conta.
            this.FormataCamposCtbConta(conta, mascara, niveis);

            // REDUZIDO, NATUREZA_GRUPO and COD_AGLUTINADORA are not in the SET list, so those
            // stored values stay unchanged. DTA_INCLUSAO is written from the incoming object.
            var queryInsert = " UPDATE CTB_CONTA SET " +
                "CONTA = :conta," +
                " CONTA_SUPERIORA = :conta_superiora," +
                " CONTA_EDITADA = :conta_editada," +
                " COSIF = :cosif," +
                " DES_CONTA = :des_conta," +
                " NATUREZA = :natureza," +
                " NIVEL = :nivel," +
                " RELATORIOS = :relatorios," +
                " LANCAMENTO_DIVIDIDO = :lancamento_dividido," +
                " ACEITA_SUMARIZACAO = :aceita_sumarizacao," +
                " CODIGO = :codigo," +
                " OPERACAO = :operacao," +
                " CONTA_REFERENCIAL = :conta_referencial," +
                " NIVEL_DIVISAO = :nivel_divisao," +
                " CONTA_HARLEY = :conta_harley," +
                " CONTA_REFERENCIAL_FCONT = :conta_referencial_fcont," +
                " INATIVO_CONSULTAS = :inativo_consultas," +
                " DTA_INCLUSAO = :dta_inclusao," +
                " CONTA_TRANSFERENCIA = :conta_transferencia," +
                " ANOMES_TRANSFERENCIA = :anomes_transferencia " +
                "WHERE EMPRESA = :param_empresa " +
                "AND REVENDA = :param_revenda " +
                "AND REDUZIDO = :param_reduzido " +
                "AND CONTA = :param_conta";

            this.DbContext.Execute(queryInsert, new
            {
                conta = conta.Conta,
                conta_superiora = string.IsNullOrEmpty(conta.ContaSuperiora) ? null : conta.ContaSuperiora,
                conta_editada = conta.ContaEditada,
                cosif = conta.Cosif,
                des_conta = conta.DesConta,
                natureza = conta.Natureza,
                nivel = conta.Nivel,
                relatorios = conta.Relatorios,
                lancamento_dividido = conta.LancamentoDividido,
                aceita_sumarizacao = conta.AceitaSumarizacao,
                codigo = conta.Codigo,
                operacao = conta.Operacao,
                conta_referencial = conta.ContaReferencial,
                nivel_divisao = conta.NivelDivisao,
                conta_harley = conta.ContaHarley,
                conta_referencial_fcont = conta.ContaReferencialFcont,
                inativo_consultas = conta.InativoConsultas,
                dta_inclusao = conta.DtaInclusao,
                conta_transferencia = conta.ContaTransferencia,
                anomes_transferencia = conta.AnomesTransferencia,

                param_empresa = conta.Empresa,
                param_revenda = conta.Revenda,
                param_conta = contaRegistro,
                param_reduzido = conta.Reduzido,
            });

            // Update is logged with action "A", the row read before the change as the old value
            // and the formatted incoming object as the new value.
            _funcoesGerais.GravaLogAlteracao(conta.Empresa, conta.Revenda, "A", "CTB_CONTA", $"{conta.Empresa}-{conta.Revenda}-{conta.Conta}", contaExistente, conta);
        }

        /// <summary>
        /// Deletes one account by Empresa, Revenda and code. It throws when the account is not
        /// found, and otherwise logs the removed row.
        /// </summary>
        public void Delete(int empresa, int revenda, string conta)
        {
            var contaExistente = this.GetCTBConta(empresa, revenda, conta);
            if (contaExistente == null)
            {
                throw new Exception("A Conta informada não existe");
            }

            var queryDelete = "DELETE FROM CTB_CONTA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTA = :conta";

            Conexao.GetInstance().Execute(queryDelete, new
            {
                empresa,
                revenda,
                conta
            });

            // Delete is logged with action "E", passing the row read before deletion as both the
            // before and after values.
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "CTB_CONTA", $"{empresa}-{revenda}-{conta}", contaExistente, contaExistente);
        }

        /// <summary>
        /// grupoContabil is the value from GetGrupoContabilConta. The first row returned by Obter
        /// is the mask that FormataCamposCtbConta uses; null means no mask exists for the pair.
        /// </summary>
        public CTBMascara GetCTBMascara(int empresa, int revenda, int grupoContabil)
        {
            // Fetches both the generic mask row (group '0') and the row for this group, ordered by
            // group descending so that the group-specific row sorts first.
            var query = " SELECT EMPRESA AS Empresa, REVENDA AS Revenda, GRUPO_CONTABIL AS GrupoContabil, MASCARA AS Mascara " +
                " FROM CTB_MASCARA " +
                $" WHERE Empresa = {empresa} AND REVENDA = {revenda} AND ((GRUPO_CONTABIL = '0') OR (GRUPO_CONTABIL = {grupoContabil})) " +
                " ORDER BY GRUPO_CONTABIL DESC ";
            var ctbMascara = Conexao.GetInstance().Obter<CTBMascara>(query);

            return ctbMascara;
        }

        /// <summary>
        /// Fixed list of indicator codes 1 to 22. FormataDependenciaConta matches CTBConta.Codigo
        /// against these codes, and some descriptions keep trailing spaces.
        /// </summary>
        public IList<CTBContaIndicador> GetContaIndicadores()
        {
            var indicadores = new List<CTBContaIndicador>()
            {
                new CTBContaIndicador("Ativo", 1),
                new CTBContaIndicador("Ativo Circulante ", 2),
                new CTBContaIndicador("Realizável a Longo Prazo", 3),
                new CTBContaIndicador("Passivo Circulante", 4),
                new CTBContaIndicador("Exigível a Longo Prazo", 5),
                new CTBContaIndicador("Estoques", 6),
                new CTBContaIndicador("Disponibilidade ", 7),
                new CTBContaIndicador("Lucro Líquido ", 8),
                new CTBContaIndicador("Patrimônio Líquido", 9),
                new CTBContaIndicador("Receita Operacional Bruta", 10),
                new CTBContaIndicador("Impostos s/ Vendas", 11),
                new CTBContaIndicador("Devoluções e Abatimentos", 12),
                new CTBContaIndicador("Custo Operacional", 13),
                new CTBContaIndicador("Outras Receitas Operacionais", 14),
                new CTBContaIndicador("Despesas com Pessoal", 15),
                new CTBContaIndicador("Encargos Sociais", 16),
                new CTBContaIndicador("Despesas Gerais", 17),
                new CTBContaIndicador("Receitas Não Operacionais", 18),
                new CTBContaIndicador("Receitas Financeiras", 19),
                new CTBContaIndicador("Despesas Não operacionais", 20),
                new CTBContaIndicador("Despesas Financeiras", 21),
                new CTBContaIndicador("Deduções Imposto de Renda", 22)
            };

            return indicadores;
        }

        /// <summary>
        /// Lists the division levels of the Empresa/Revenda with TIPO_DIVISAO translated to a
        /// label. A type letter outside the CASE gives a NULL Descricao.
        /// </summary>
        public IList<NivelDivisaoContabil> GetNiveisDivisaoContabil(int empresa, int revenda)
        {
            var queryNiveisDivisaoContabil = "SELECT NIVEL as Nivel, " +
                " CASE TIPO_DIVISAO " +
                "   WHEN 'G' THEN 'CATEGORIA' " +
                "   WHEN 'C' THEN 'CENTRO DE CUSTO' " +
                "   WHEN 'F' THEN 'FONTE FORNECEDORA' " +
                "   WHEN 'M' THEN 'MODALIDADE OPERAÇÃO' " +
                "   WHEN 'R' THEN 'REVENDA' " +
                "   WHEN 'O' THEN 'REVENDA ORIGEM' " +
                "   WHEN 'S' THEN 'SEÇÃO' " +
                "   WHEN 'T' THEN 'TIPO DO ITEM' " +
                "   WHEN 'X' THEN 'SEM DIVISÃO' " +
                " END as Descricao FROM CTB_DIVISAO_CONTABIL" +
                $" WHERE EMPRESA = {empresa}" +
                $" AND   REVENDA = {revenda}" +
                " ORDER BY NIVEL";

            return Conexao.GetInstance().ObterLista<NivelDivisaoContabil>(queryNiveisDivisaoContabil);
        }

        /// <summary>
        /// Natureza codes C, D and A. FormataDependenciaConta resolves NaturezaConta by comparing
        /// these codes with CTBConta.Natureza.
        /// </summary>
        public IList<NaturezaConta> GetNaturezasContas()
        {
            var naturezas = new List<NaturezaConta>()
            {
                new NaturezaConta("C", "Credora"),
                new NaturezaConta("D", "Devedora"),
                new NaturezaConta("A", "Ambos")
            };

            return naturezas;
        }

        /// <summary>
        /// Level codes "1" to "9", "S" and "A". These are the only values FormataCamposCtbConta can
        /// match; any other computed level leaves NivelConta null and Nivel empty.
        /// </summary>
        public IList<NivelConta> GetNiveisConta()
        {
            var niveis = new List<NivelConta>()
            {
                new  NivelConta("1", "Nível 1"),
                new  NivelConta("2", "Nível 2"),
                new  NivelConta("3", "Nível 3"),
                new  NivelConta("4", "Nível 4"),
                new  NivelConta("5", "Nível 5"),
                new  NivelConta("6", "Nível 6"),
                new  NivelConta("7", "Nível 7"),
                new  NivelConta("8", "Nível 8"),
                new  NivelConta("9", "Nível 9"),
                new  NivelConta("S", "Nível Sintético"),
                new  NivelConta("A", "Nível Analítico")
            };

            return niveis;
        }

        /// <summary>
        /// Builds the division-level pick list from the same query as GetNiveisDivisaoContabil, in
        /// single-choice mode with nivelDivisaoContabil preselected, and runs it before returning.
        /// </summary>
        public SelRegistro GetNiveisDivisaoContabilSelRegistro(int empresa, int revenda, string nivelDivisaoContabil)
        {
            var queryNiveisDivisaoContabil = "SELECT NIVEL as Nivel, " +
                " CASE TIPO_DIVISAO " +
                "   WHEN 'G' THEN 'CATEGORIA' " +
                "   WHEN 'C' THEN 'CENTRO DE CUSTO' " +
                "   WHEN 'F' THEN 'FONTE FORNECEDORA' " +
                "   WHEN 'M' THEN 'MODALIDADE OPERAÇÃO' " +
                "   WHEN 'R' THEN 'REVENDA' " +
                "   WHEN 'O' THEN 'REVENDA ORIGEM' " +
                "   WHEN 'S' THEN 'SEÇÃO' " +
                "   WHEN 'T' THEN 'TIPO DO ITEM' " +
                "   WHEN 'X' THEN 'SEM DIVISÃO' " +
                " END as Descricao FROM CTB_DIVISAO_CONTABIL" +
                $" WHERE EMPRESA = {empresa}" +
                $" AND   REVENDA = {revenda}" +
                " ORDER BY NIVEL";

            var result = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Nível;Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fCommandText = queryNiveisDivisaoContabil,
                Colunas = new string[] { "Nível", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = nivelDivisaoContabil
            };

            result.execute();

            return result;
        }

        #region Metodos Privados

        /// <summary>
        /// Checks and normalises the object in place before formatting. An Operacao without a
        /// Codigo is cleared. Natureza and Nivel are filled from the lookup objects only when the
        /// raw fields are null.
        /// </summary>
        private void ValidaCtbConta(CTBConta conta)
        {
            if (conta == null)
            {
                throw new InvalidOperationException("Objeto não pode ser nulo!");
            }
            // Clearing Operacao here happens before the '+'/'-' check, so an account without
            // Codigo never fails on Operacao.
            if (!conta.Codigo.HasValue && conta.Operacao != null)
            {
                conta.Operacao = null;
            }
            if (conta.NaturezaConta != null && conta.Natureza == null)
            {
                conta.Natureza = conta.NaturezaConta.Valor;
            }
            if (conta.NivelConta != null && conta.Nivel == null)
            {
                // When a mask is found, this Nivel is later overwritten by FormataCamposCtbConta.
                conta.Nivel = conta.NivelConta.Nivel;
            }

            //Campo Operação deve conter apenas + ou -
            if (!string.IsNullOrEmpty(conta.Operacao))
            {
                if (conta.Operacao != "+" && conta.Operacao != "-")
                {
                    throw new InvalidOperationException("Campo operação deve conter '+' ou '-'");
                }
            }

            if (string.IsNullOrWhiteSpace(conta.Conta))
            {
                throw new Exception("[Erro 2018] Descrição da Conta Contábil deve ser preenchida.");
            }
        }

        private void FormataCamposCtbConta(CTBConta ctbConta, CTBMascara mascara, IList<NivelConta> niveis)
        {
            // Spaces are removed before the early return, so Conta is compacted even when no mask
            // applies. ContaEditada, ContaSuperiora and Nivel then keep whatever the caller
            // supplied.
            ctbConta.Conta = ctbConta.Conta.Replace(" ", "");

            if (mascara == null || string.IsNullOrEmpty(mascara.Mascara) || string.IsNullOrEmpty(ctbConta.Conta))
            {
                return;
            }

            var contaMontada = "";
            var contadorContaBruta = 0;
            var contadorNivel = 1;
            // Starts at 1 and adds one per separator, so it equals the number of levels the mask
            // defines.
            var contadorQuantidadeNiveisFormatados = 1;
            var contaSuperior = "";
            // Collects the digits consumed so far. Its value at each separator becomes the parent
            // code, so the parent is the account truncated at the last completed level.
            var contaSuperiorVerify = "";

            for (int i = 0; i < mascara.Mascara.Length; i++)
            {
                if (mascara.Mascara[i] != '9')
                {
                    contadorQuantidadeNiveisFormatados += 1;
                }
            }

            for (int i = 0; i < mascara.Mascara.Length; i++)
            {
                // The walk stops as soon as the account digits run out, so a trailing separator is
                // not appended to ContaEditada and the level is not incremented. Digits beyond the
                // mask's '9' positions are not copied into ContaEditada.
                if (ctbConta.Conta.Length <= contadorContaBruta)
                {
                    break;
                }

                char charToVerify = mascara.Mascara[i];

                if (charToVerify == '9')
                {
                    contaMontada += ctbConta.Conta[contadorContaBruta].ToString();
                    contaSuperiorVerify += ctbConta.Conta[contadorContaBruta].ToString();
                    contadorContaBruta += 1;
                }
                else
                {
                    contaMontada += charToVerify.ToString();
                    contadorNivel += 1;
                    contaSuperior = contaSuperiorVerify;
                }
            }

            ctbConta.ContaEditada = contaMontada;
            ctbConta.ContaSuperiora = contaSuperior;
            // Reaching the last level gives "A" and the level just above it gives "S". Any
            // shallower level is used as its number, for example "2".
            var nivelValue = contadorNivel == contadorQuantidadeNiveisFormatados
                ? "A"
                : contadorNivel == contadorQuantidadeNiveisFormatados - 1
                ? "S"
                : contadorNivel.ToString();
            var nivel = niveis.Where(n => n.Nivel == nivelValue).FirstOrDefault();
            ctbConta.NivelConta = nivel;
            // When the level code is not in the list, for example level 10 from a mask with ten
            // levels, Nivel becomes an empty string.
            ctbConta.Nivel = nivel != null ? nivel.Nivel : "";

        }

        /// <summary>
        /// Attaches lookup objects to a row read from the database. Indicador is assigned only when
        /// Codigo has a value, so it is otherwise left as read. Natureza or Nivel values that are
        /// not in the lists give null objects.
        /// </summary>
        private void FormataDependenciaConta(CTBConta ctbConta, IList<CTBContaIndicador> indicadores, IList<NaturezaConta> naturezas, IList<NivelConta> niveis)
        {
            if (ctbConta == null)
            {
                return;
            }

            if (ctbConta.Codigo.HasValue)
            {
                ctbConta.Indicador = indicadores.Where(indicador => indicador.Codigo == ctbConta.Codigo).FirstOrDefault();
            }

            ctbConta.NaturezaConta = naturezas.Where(n => n.Valor == ctbConta.Natureza).FirstOrDefault();
            ctbConta.NivelConta = niveis.Where(n => n.Nivel == ctbConta.Nivel).FirstOrDefault();
        }

        /// <summary>
        /// Builds a safe ORDER BY from a comma list of CONTA, DES_CONTA and NATUREZA, each
        /// optionally followed by ASC or DESC, matched case-insensitively. For example, "des_conta
        /// desc, conta" becomes "DES_CONTA DESC, CONTA". A blank input gives "CONTA". Any other
        /// column, an extra word, or an empty entry such as a trailing comma throws
        /// ArgumentException.
        /// </summary>
        private static string MontaOrdenacaoContaTransitoria(string orderBy)
        {
            var colunas = new[] { "CONTA", "DES_CONTA", "NATUREZA" };
            if (string.IsNullOrWhiteSpace(orderBy))
            {
                return "CONTA";
            }

            var itens = new List<string>();
            foreach (var parte in orderBy.Split(','))
            {
                var tokens = parte.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2 || !colunas.Contains(tokens[0].ToUpperInvariant()))
                {
                    throw new ArgumentException("Ordenação inválida.", nameof(orderBy));
                }

                var item = tokens[0].ToUpperInvariant();
                if (tokens.Length == 2)
                {
                    var direcao = tokens[1].ToUpperInvariant();
                    if (direcao != "ASC" && direcao != "DESC")
                    {
                        throw new ArgumentException("Ordenação inválida.", nameof(orderBy));
                    }
                    item += " " + direcao;
                }
                itens.Add(item);
            }

            return string.Join(", ", itens);
        }

        #endregion Metodos Privados

        #region Conta Transitoria

        /// <summary>
        /// Pick list of analytic (NIVEL 'A') accounts for pFiltro's Empresa. The Revenda used is
        /// the one returned by RevendaIntegracaoContabil for that pair, and the pick list is
        /// executed before it is returned.
        /// </summary>
        public SelRegistro SelRegistroContaTransitoriaFilial(CTBContaModulo pFiltro, string orderBy = "CONTA")
        {
            var revendaModulo = new GerRevendaModulo();
            var result = new SelRegistro();
            result.fChaveTipoString = false;
            result.fSeparadorCampo = ".";
            result.fSeparadorRegistro = ",";
            result.fCampoChave = "Conta.";
            result.fCampoDescricao = "Descrição";
            result.Colunas = new string[] { "Conta.", "Descrição", "Natureza" };

            int? revenda = revendaModulo.RevendaIntegracaoContabil(pFiltro.Empresa, pFiltro.Revenda);
            int? rzi = 0;
            // A null integration revenda falls back to 0, so the query filters on REVENDA = 0.
            if (revenda != null) { rzi = revenda; }

            result.fCommandText = $" select " +
                                                 $"CONTA, " +
                                                 $"DES_CONTA, " +
                                                 $"NATUREZA" +
                                           $" from CTB_CONTA " +
                                           $" where EMPRESA = {pFiltro.Empresa} and" +
                                                 $" REVENDA = {rzi} and" +
                                                 $" NIVEL = 'A' order by {MontaOrdenacaoContaTransitoria(orderBy)}";
            result.fIndice = 0;
            result.fMultiplaEscolha = false;
            result.fSelecionados = pFiltro.Selecionados;

            result.execute();

            return result;
        }

        /// <summary>
        /// Paged list of the same analytic accounts. Empresa comes from request.DadosAdicionais to
        /// resolve the revenda, while the :Empresa placeholder is left for SQLPaginationExecute to
        /// bind.
        /// </summary>
        public SQLPaginacaoResultado<ContaTransitoriaFilialResponseModel> SelRegistroContaTransitoriaFilialPaginada(SQLPaginacaoRequest<ContaTransitoriaFilialFilterModel, TituloRelatorioContaContabilRequestModel> request)
        {
            var gerRevendaMdd = new GerRevendaModulo();

            int? revenda = gerRevendaMdd.RevendaIntegracaoContabil(request.DadosAdicionais.Empresa, request.DadosAdicionais.Revenda);

            var strRevenda = new System.Text.StringBuilder();
            // Defaults to "0" and is replaced only when an integration revenda is found, matching
            // the fallback in SelRegistroContaTransitoriaFilial.
            strRevenda.Append("0");

            if (revenda != null) 
            { 
                strRevenda.Clear();
                strRevenda.Append($"{revenda}"); 
            }

            var queryContasTransitoriaFilial = $"SELECT\n\t" +
                $"cc.CONTA as Conta,\n\t" +
                $"cc.DES_CONTA as Descricao,\n\t" +
                $"cc.NATUREZA as Natureza\n" +
                $"FROM CTB_CONTA cc \n" +
                $"WHERE cc.EMPRESA = :Empresa AND\n\t" +
                $"cc.REVENDA = {strRevenda} AND\n\t" +
                $"cc.NIVEL = 'A' ";

            // No ORDER BY is written in the query; "cc.DES_CONTA" is handed to the paginator as
            // the sort field.
            var result = new SQLPaginacao().SQLPaginationExecute<ContaTransitoriaFilialFilterModel, TituloRelatorioContaContabilRequestModel, ContaTransitoriaFilialResponseModel>(
                    request,
                    queryContasTransitoriaFilial,
                    true,
                    campoOrdenacao: "cc.DES_CONTA"
            );

            return result;
        }

        #endregion Conta Transitoria

        /// <summary>
        /// With IndiceCase 1 it returns the analytic accounts of the Empresa/Revenda ordered by
        /// description. Any other value leaves the filter empty, so every CTB_CONTA row is returned
        /// unordered and Empresa and Revenda are not used.
        /// </summary>
        public List<CTBContaDividido> GetCTBContaCompacta(int Empresa, int Revenda, int IndiceCase = 0)
        {
            var filtro = "";
            if (IndiceCase == 1)
            {
                filtro = $" where EMPRESA = {Empresa} and REVENDA = {Revenda} and NIVEL = 'A' order by DES_CONTA ";
            }
            var query = "select " +
                                      $"CONTA as Conta, " +
                                      $"DES_CONTA as DesConta, " +
                                      $"NATUREZA as Natureza, " +
                                      $"NIVEL as Nivel," +
                                      $"LANCAMENTO_DIVIDIDO as LancamentoDividido" +
                              $" from CTB_CONTA " + filtro;

            return Conexao.GetInstance().ObterLista<CTBContaDividido>(query);
        }

        /// <summary>
        /// Analytic accounts of the Empresa/Revenda ordered by description, returned as an array.
        /// </summary>
        public IList<CTBContaDividido> GetCTBContasOrigem(int empresa, int revenda)
        {
            var queryCTBContaOrigem = $"SELECT CONTA AS Conta" +
                $",DES_CONTA AS DesConta" +
                $",NATUREZA AS Natureza" +
                $",NIVEL AS Nivel" +
                $",LANCAMENTO_DIVIDIDO AS LancamentoDividido" +
                $" FROM CTB_CONTA " +
                $" WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND NIVEL = 'A' ORDER BY DES_CONTA";

            return Conexao.GetInstance().ObterLista<CTBContaDividido>(queryCTBContaOrigem, true).ToArray();
        }

        /// <summary>
        /// Reads only INATIVO_CONSULTAS for one account, with all three values passed as bind
        /// parameters.
        /// </summary>
        public string RetornaInativoConsultas(int empresa, int revenda, string conta)
        {
            var query = "SELECT INATIVO_CONSULTAS\n" +
                        "  from CTB_CONTA\n" +
                        " where EMPRESA = :empresa\n" +
                        "   and REVENDA = :revenda\n" +
                        "   and CONTA = :conta";

            return this.DbContext.Obter<string>(query, new { empresa, revenda, conta });
        }
    }
}
