/*
 * Builds SQL text for vehicle costing, salesperson availability and brand filters, and runs a few
 * parameterised queries through IMelveLinDbContext. The four static costing builders each return a
 * CASE expression that reads live costing rows when the aliased proposal has no
 * costing-calculation date, and otherwise reads the historic rows tied to that proposal. They only
 * work inside a query whose FROM clause exposes the proposal and vehicle aliases they are given.
 * The brand builders map input codes through GetMarca or GetMarcaMobVeiculo to a grouped code, and
 * fall back to a subquery on GER_REVENDA when no code is given. The instance methods keep no
 * state: two parse comma-separated "empresa.revenda" lists, and the others query the database
 * context or shape its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Utils.Geral
{
    /// <summary>
    /// The class has no fields, so a fresh instance is enough to call the instance methods, and the
    /// static SQL builders need none at all.
    /// </summary>
    public class FuncoesGeraisUtils
    {
        #region CUSTEIO/DRE
        /// <summary>
        /// Yields the proposal's present sale value, else the vehicle's, else 0. For example, a
        /// null PRO value and a VEI value of 5000 give 5000. Both aliases are pasted into the SQL
        /// as given, so they must match aliases already declared in the caller's query.
        /// </summary>
        public static string MontaSQLValorPresenteVenda(string vcr_proposta = "PRO", string vcr_veiculo = "VEI")
        {
            return @" COALESCE(" + vcr_proposta + ".VAL_PRESENTE_VENDA, " + vcr_veiculo + ".VAL_PRESENTE_VENDA, 0) ";
        }
        /// <summary>
        /// Net historic cost. When DTA_CALCULO_CUSTEIO is null, it sums VAL_HISTORICO from
        /// VEI_VEICULO_CUSTEIO for the vehicle, using only formula lines with STATUS 'A'. Lines
        /// with CUSTO_TOTAL '+', or with TIPO 'B' and INCIDENCIA '(' or ')', are added, and lines
        /// with CUSTO_TOTAL '-' are subtracted. Otherwise it does the same arithmetic on
        /// VEI_VEICULO_CUSTEIO_HISTORICO, keyed by the proposal's EMPRESA_VEICULO, VEICULO, REVENDA
        /// and PROPOSTA. For example, '+' lines of 1000 and 200 and a '-' line of 150 give 1050.
        /// </summary>
        public static string MontaSQLValorCustoHistorico(string vcr_proposta = "PRO", string vcr_veiculo = "VEI")
        {
            // Each scalar subquery is grouped by EMPRESA and VEICULO, which the WHERE clause
            // already pins, so it returns at most one row. When no line matches, the grouped query
            // returns no row at all. The subquery then reads as NULL and COALESCE turns it into 0,
            // so one missing side never nulls the whole difference.
            return @" CASE 
                   WHEN " + vcr_proposta + @".DTA_CALCULO_CUSTEIO IS NULL THEN
                    (COALESCE((SELECT SUM(VVC.VAL_HISTORICO)
                                FROM VEI_VEICULO_CUSTEIO VVC, 
                                     VEI_FORMULA_LINHA   VFL
                               WHERE VVC.EMPRESA = " + vcr_veiculo + @".EMPRESA
                                 AND VVC.VEICULO = " + vcr_veiculo + @".VEICULO
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND (VFL.CUSTO_TOTAL = '+' or (VFL.TIPO = 'B' AND (VFL.INCIDENCIA = '(' OR VFL.INCIDENCIA = ')')))
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0) -
                    COALESCE((SELECT SUM(VVC.VAL_HISTORICO)
                                FROM VEI_VEICULO_CUSTEIO VVC, 
                                     VEI_FORMULA_LINHA   VFL
                                WHERE VVC.EMPRESA = " + vcr_veiculo + @".EMPRESA
                                 AND VVC.VEICULO = " + vcr_veiculo + @".VEICULO
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.CUSTO_TOTAL = '-'
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0))
                   ELSE
                    (COALESCE((SELECT SUM(VVC.VAL_HISTORICO)
                                FROM VEI_VEICULO_CUSTEIO_HISTORICO VVC, 
                                     VEI_FORMULA_LINHA             VFL
                               WHERE VVC.EMPRESA  = " + vcr_proposta + @".EMPRESA_VEICULO
                                 AND VVC.VEICULO  = " + vcr_proposta + @".VEICULO
                                 AND VVC.REVENDA  = " + vcr_proposta + @".REVENDA
                                 AND VVC.PROPOSTA = " + vcr_proposta + @".PROPOSTA
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND (VFL.CUSTO_TOTAL = '+' or (VFL.TIPO = 'B' AND (VFL.INCIDENCIA = '(' OR VFL.INCIDENCIA = ')')))
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0) - 
                     COALESCE((SELECT SUM(VVC.VAL_HISTORICO)
                                FROM VEI_VEICULO_CUSTEIO_HISTORICO VVC, 
                                     VEI_FORMULA_LINHA             VFL
                               WHERE VVC.EMPRESA  = " + vcr_proposta + @".EMPRESA_VEICULO
                                 AND VVC.VEICULO  = " + vcr_proposta + @".VEICULO
                                 AND VVC.REVENDA  = " + vcr_proposta + @".REVENDA
                                 AND VVC.PROPOSTA = " + vcr_proposta + @".PROPOSTA
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.CUSTO_TOTAL = '-'
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0))
                 END ";
        }
        /// <summary>
        /// Same structure, joins and line selection as the historic-cost builder, but it sums
        /// VAL_PRESENTE instead of VAL_HISTORICO. A change to the line-selection rules in one of
        /// these two builders has to be made in the other as well to keep both figures comparable.
        /// </summary>
        public static string MontaSQLValorCustoPresente(string vcr_proposta = "PRO", string vcr_veiculo = "VEI")
        {
            return @" CASE 
                   WHEN " + vcr_proposta + @".DTA_CALCULO_CUSTEIO IS NULL THEN
                    (COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO VVC, 
                                     VEI_FORMULA_LINHA   VFL
                               WHERE VVC.EMPRESA = " + vcr_veiculo + @".EMPRESA
                                 AND VVC.VEICULO = " + vcr_veiculo + @".VEICULO
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND (VFL.CUSTO_TOTAL = '+' or (VFL.TIPO = 'B' AND (VFL.INCIDENCIA = '(' OR VFL.INCIDENCIA = ')')))
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0) -
                    COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO VVC, 
                                     VEI_FORMULA_LINHA   VFL
                                WHERE VVC.EMPRESA = " + vcr_veiculo + @".EMPRESA
                                 AND VVC.VEICULO = " + vcr_veiculo + @".VEICULO
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.CUSTO_TOTAL = '-'
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0))
                   ELSE
                    (COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO_HISTORICO VVC, 
                                     VEI_FORMULA_LINHA             VFL
                               WHERE VVC.EMPRESA  = " + vcr_proposta + @".EMPRESA_VEICULO
                                 AND VVC.VEICULO  = " + vcr_proposta + @".VEICULO
                                 AND VVC.REVENDA  = " + vcr_proposta + @".REVENDA
                                 AND VVC.PROPOSTA = " + vcr_proposta + @".PROPOSTA
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND (VFL.CUSTO_TOTAL = '+' or (VFL.TIPO = 'B' AND (VFL.INCIDENCIA = '(' OR VFL.INCIDENCIA = ')')))
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0) -
                     COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO_HISTORICO VVC, 
                                     VEI_FORMULA_LINHA             VFL
                               WHERE VVC.EMPRESA  = " + vcr_proposta + @".EMPRESA_VEICULO
                                 AND VVC.VEICULO  = " + vcr_proposta + @".VEICULO
                                 AND VVC.REVENDA  = " + vcr_proposta + @".REVENDA
                                 AND VVC.PROPOSTA = " + vcr_proposta + @".PROPOSTA
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.CUSTO_TOTAL = '-'
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0))
                 END ";
        }

        /// <summary>
        /// Gross profit from VAL_PRESENTE, with live and historic branches chosen as in the cost
        /// builders. Here a line's sign comes only from LUCRO_BRUTO ('+' adds, '-' subtracts), with
        /// no TIPO or INCIDENCIA rule. For example, '+' lines of 3000 and a '-' line of 2200 give
        /// 800.
        /// </summary>
        public static string MontaSQLValorLucroBruto(string vcr_proposta = "PRO", string vcr_veiculo = "VEI")
        {
            return @" CASE 
                   WHEN " + vcr_proposta + @".DTA_CALCULO_CUSTEIO IS NULL THEN
                    (COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO VVC, 
                                     VEI_FORMULA_LINHA   VFL
                               WHERE VVC.EMPRESA = " + vcr_veiculo + @".EMPRESA
                                 AND VVC.VEICULO = " + vcr_veiculo + @".VEICULO
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.LUCRO_BRUTO = '+'
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0) -
                    COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO VVC, 
                                     VEI_FORMULA_LINHA   VFL
                                WHERE VVC.EMPRESA = " + vcr_veiculo + @".EMPRESA
                                 AND VVC.VEICULO = " + vcr_veiculo + @".VEICULO
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.LUCRO_BRUTO = '-'
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0))
                   ELSE
                    (COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO_HISTORICO VVC, 
                                     VEI_FORMULA_LINHA             VFL
                               WHERE VVC.EMPRESA  = " + vcr_proposta + @".EMPRESA_VEICULO
                                 AND VVC.VEICULO  = " + vcr_proposta + @".VEICULO
                                 AND VVC.REVENDA  = " + vcr_proposta + @".REVENDA
                                 AND VVC.PROPOSTA = " + vcr_proposta + @".PROPOSTA
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.LUCRO_BRUTO = '+'
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0) -
                     COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO_HISTORICO VVC, 
                                     VEI_FORMULA_LINHA             VFL
                               WHERE VVC.EMPRESA  = " + vcr_proposta + @".EMPRESA_VEICULO
                                 AND VVC.VEICULO  = " + vcr_proposta + @".VEICULO
                                 AND VVC.REVENDA  = " + vcr_proposta + @".REVENDA
                                 AND VVC.PROPOSTA = " + vcr_proposta + @".PROPOSTA
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.LUCRO_BRUTO = '-'
                                 AND VFL.STATUS = 'A'
                               GROUP BY VVC.EMPRESA, VVC.VEICULO),
                              0))
                 END ";
        }

        /// <summary>
        /// Management profit from VAL_PRESENTE, signed by MARGEM_CONTRIBUICAO. Lines are taken
        /// whatever their STATUS. Lines with TIPO 'B' or 'C' are left out, and so are lines whose
        /// TIPO is null, because NOT IN with a null operand is never true in SQL. With no GROUP BY,
        /// each SUM returns one row that is NULL when nothing matches, and COALESCE then gives 0.
        /// </summary>
        public static string MontaSQLValorLucroGerencial(string vcr_proposta = "PRO", string vcr_veiculo = "VEI")
        {
            return @" CASE 
                   WHEN " + vcr_proposta + @".DTA_CALCULO_CUSTEIO IS NULL THEN
                    (COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO VVC, 
                                     VEI_FORMULA_LINHA   VFL
                               WHERE VVC.EMPRESA = " + vcr_veiculo + @".EMPRESA
                                 AND VVC.VEICULO = " + vcr_veiculo + @".VEICULO
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.MARGEM_CONTRIBUICAO = '+'
                                 AND VFL.TIPO NOT IN ('B', 'C')),
                              0) -
                    COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO VVC, 
                                     VEI_FORMULA_LINHA   VFL
                                WHERE VVC.EMPRESA = " + vcr_veiculo + @".EMPRESA
                                 AND VVC.VEICULO = " + vcr_veiculo + @".VEICULO
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.MARGEM_CONTRIBUICAO = '-'
                                 AND VFL.TIPO NOT IN ('B', 'C')),
                              0))
                   ELSE
                    (COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO_HISTORICO VVC, 
                                     VEI_FORMULA_LINHA             VFL
                               WHERE VVC.EMPRESA  = " + vcr_proposta + @".EMPRESA_VEICULO
                                 AND VVC.VEICULO  = " + vcr_proposta + @".VEICULO
                                 AND VVC.REVENDA  = " + vcr_proposta + @".REVENDA
                                 AND VVC.PROPOSTA = " + vcr_proposta + @".PROPOSTA
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.MARGEM_CONTRIBUICAO = '+'
                                 AND VFL.TIPO NOT IN ('B', 'C')),
                              0) -
                     COALESCE((SELECT SUM(VVC.VAL_PRESENTE)
                                FROM VEI_VEICULO_CUSTEIO_HISTORICO VVC, 
                                     VEI_FORMULA_LINHA             VFL
                               WHERE VVC.EMPRESA  = " + vcr_proposta + @".EMPRESA_VEICULO
                                 AND VVC.VEICULO  = " + vcr_proposta + @".VEICULO
                                 AND VVC.REVENDA  = " + vcr_proposta + @".REVENDA
                                 AND VVC.PROPOSTA = " + vcr_proposta + @".PROPOSTA
                                 AND VVC.EMPRESA = VFL.EMPRESA
                                 AND VVC.FORMULA = VFL.FORMULA
                                 AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA
                                 AND VFL.MARGEM_CONTRIBUICAO = '-'
                                 AND VFL.TIPO NOT IN ('B', 'C')),
                              0))
                 END ";
        }
        #endregion

        #region Vendedores FAA
        /// <summary>
        /// Returns a full query listing the salespeople of one empresa and revenda who have a
        /// service desk. The date arguments are pasted in verbatim, so callers must pass them
        /// already written as SQL date expressions. OpcaoFiltro 0 or below adds no filter; 1 keeps
        /// users whose GER_USUARIO_REVENDA row has PADRAO 'S'; any other positive value keeps users
        /// with PADRAO 'N'. Marca only has an effect when it equals "TOYO" exactly, case included.
        /// </summary>
        public static string MontaSQLVendedoresFAA(int Empresa, int Revenda, string DataINIemSQL, string DataFIMemSQL, int OpcaoFiltro = 0, bool ConsideraTelefoneContatos = false, string Marca = null)
        {
            string mySQL;
            // By default, contacts count only when their form has TIPO_FORMA_CONTATO 2;
            // ConsideraTelefoneContatos widens this to 2 and 3. The same fragment is inserted into
            // both contact-count subqueries, so they always use the same set.
            string qryTipoFormaContato = " and CFC.TIPO_FORMA_CONTATO = 2 ";

            if (ConsideraTelefoneContatos)
            {
                qryTipoFormaContato = " and CFC.TIPO_FORMA_CONTATO in (2,3) ";
            }

            // Disponibilidade is 'OFFLINE' unless the user has a GER_SESSAO_USUARIO row whose
            // uppercased application name starts with one of five prefixes. If there is such a
            // session, it is 'LIVRE' when FV.DTA_LIBERACAO is set, and 'OCUPADO' when it is null
            // or no FAT_VENDEDOR row exists. SessoesAtivas counts those same sessions. ContatosDia
            // counts ORIGEM 'V' contacts in the date range that were originally forwarded to the
            // user. ContatosAte counts only those that also have a CAC_PROVIDENCIA row. PCT is
            // always 0.
            mySQL = @"select GU.USUARIO Usuario,
                            GU.LOGIN Login,
                            GU.NOME Nome,
                            (select FV.DTA_LIBERACAO
                                from FAT_VENDEDOR FV
                               where FV.EMPRESA = " + Empresa.ToString() + @"
                                 and FV.REVENDA = " + Revenda.ToString() + @"
                                 and FV.USUARIO = GU.USUARIO) DtaLiberacao,
                         case
                                when (select count(*)
                                       from GER_SESSAO_USUARIO GSU
                                      where GSU.USUARIO = GU.USUARIO
                                        and ((upper(GSU.NOME_APLICATIVO) like 'APOLLO%') or
                                             (upper(GSU.NOME_APLICATIVO) like 'BRAVOS%') or
                                            (upper(GSU.NOME_APLICATIVO) like 'GESTAO%') or
                                            (upper(GSU.NOME_APLICATIVO) like 'MELVELIN%') or
                                             (upper(GSU.NOME_APLICATIVO) like 'FLUXO%'))) > 0 then
                                coalesce((select case
                                                  when FV.DTA_LIBERACAO is null then
                                                   'OCUPADO'
                                                   else
                                                   'LIVRE'
                                                 end
                                           from FAT_VENDEDOR FV
                                          where FV.EMPRESA = " + Empresa.ToString() + @"
                                           and FV.REVENDA = " + Revenda.ToString() + @"
                                           and FV.USUARIO = GU.USUARIO),
                                         'OCUPADO')
                                else
                                'OFFLINE'
                              end Disponibilidade,
                              (select count(*)
                                from GER_SESSAO_USUARIO GSU
                               where GSU.USUARIO = GU.USUARIO
                                 and ((upper(GSU.NOME_APLICATIVO) like 'APOLLO%') or
                                     (upper(GSU.NOME_APLICATIVO) like 'BRAVOS%') or
                                      (upper(GSU.NOME_APLICATIVO) like 'GESTAO%') or
                                     (upper(GSU.NOME_APLICATIVO) like 'MELVELIN%') or
                                      (upper(GSU.NOME_APLICATIVO) like 'FLUXO%'))) SessoesAtivas,
                             (select count(*)
                                from CAC_FORMA_CONTATO  CFC,
                                    CAC_CONTATO        CAC
                               where CAC.EMPRESA = CFC.EMPRESA
                                 and CAC.FORMA_CONTATO = CFC.FORMA_CONTATO " + qryTipoFormaContato + @"
                                 and CAC.EMPRESA = FV.EMPRESA
                                 and CAC.REVENDA = FV.REVENDA
                                 and CAC.USUARIO_ENCAMINHADO_ORIGINAL = GU.USUARIO
                                 and CAC.DTA_CONTATO between " + DataINIemSQL + @" and " + DataFIMemSQL + @"
                                 and CAC.ORIGEM in ('V')) ContatosDia,
                             (select count(*)
                                from CAC_FORMA_CONTATO  CFC,
                                    CAC_CONTATO        CAC
                               where CAC.EMPRESA = CFC.EMPRESA
                                 and CAC.FORMA_CONTATO = CFC.FORMA_CONTATO " + qryTipoFormaContato + @"
                                 and CAC.EMPRESA = FV.EMPRESA
                                 and CAC.REVENDA = FV.REVENDA
                                 and CAC.USUARIO_ENCAMINHADO_ORIGINAL = GU.USUARIO
                                 and exists (select PROV.PROVIDENCIA
                                               from CAC_PROVIDENCIA PROV
                                              where PROV.EMPRESA = CAC.EMPRESA
                                                and PROV.REVENDA = CAC.REVENDA
                                                and PROV.CONTATO = CAC.CONTATO)
                                 and CAC.DTA_CONTATO between " + DataINIemSQL + @" and " + DataFIMemSQL + @"
                                 and CAC.ORIGEM in ('V')) ContatosAte,
                             0 PCT,
                         FV.MESA_ATENDIMENTO MesaAtendimento
                       from GER_USUARIO GU, FAT_VENDEDOR FV, GER_DEPARTAMENTO DEP
                         where FV.USUARIO = GU.USUARIO
                         and DEP.EMPRESA = FV.EMPRESA
                         and DEP.REVENDA = FV.REVENDA
                         and DEP.DEPARTAMENTO = FV.DEPARTAMENTO
                         and DEP.IDENTIFICACAO = 'V'
                         and FV.MESA_ATENDIMENTO is not null
                         and FV.EMPRESA = " + Empresa.ToString() + @"
                         and FV.REVENDA = " + Revenda.ToString() + @"
                         and COALESCE(GU.ATIVO, 'S') = 'S'
                         and GU.NOME is not null ";
            // A positive option restricts users by a GER_USUARIO_REVENDA subquery on the same
            // empresa, revenda and user.
            if (OpcaoFiltro > 0)
            {
                // The subquery is left open here. Its closing parenthesis comes from the PADRAO
                // clause appended just below, so these appends must stay together.
                mySQL = mySQL + @"
                        and FV.USUARIO in (select GUV.USUARIO
                                            from GER_USUARIO_REVENDA GUV
                                            where GUV.EMPRESA = FV.EMPRESA
                                            and GUV.REVENDA = FV.REVENDA
                                            and GUV.USUARIO = FV.USUARIO ";
                // Only the value 1 selects PADRAO 'S'; 2 or any larger value selects 'N'.
                if (OpcaoFiltro == 1)
                {
                    mySQL = mySQL + "   and GUV.PADRAO = " + "'S') ";
                }
                else
                {
                    mySQL = mySQL + "   and GUV.PADRAO = " + "'N') ";
                }
            }
            // Adds USA_LDV and ATIVO checks on FAT_VENDEDOR, treating null as 'S', so sellers with
            // no value set still pass.
            if (Marca == "TOYO")
            {
                mySQL = mySQL + @" and COALESCE(FV.USA_LDV, 'S') = 'S' and COALESCE(FV.ATIVO, 'S') = 'S' and COALESCE(GU.ATIVO, 'S') = 'S' ";
            }
            // Disponibilidade sorts as text, so 'LIVRE' comes before 'OCUPADO', which comes before
            // 'OFFLINE'. Within each group, sellers with fewer contacts in the period come first,
            // then the order goes by desk and then by release date.
            mySQL = mySQL + " order by Disponibilidade, ContatosDia, MesaAtendimento, DtaLiberacao ";

            return mySQL;
        }
        #endregion
    
        #region Condições de Marca
        /// <summary>
        /// Returns an "alias.MARCA = value" condition. If Marca is given, the value is GetMarca's
        /// group, or Marca itself when no group applies. Otherwise, with EmpresaRevenda set, the
        /// value is a subquery on the row's revenda. Callers need to pass a Marca or set
        /// EmpresaRevenda, or the text stops at "MARCA = ". For example, Marca "SZK" with
        /// AliasMarca "V" gives "V.MARCA = 'DRARORO'".
        /// </summary>
        public static string MontaCondicaoMarca(string Marca = "", string AliasMarca = "", string AliasEmpresaRevenda = "", bool EmpresaRevenda = false)
        {
            // A dot is appended only to non-empty aliases, so an empty alias yields bare column
            // names such as "MARCA" and "EMPRESA".
            AliasMarca = string.IsNullOrEmpty(AliasMarca) ? AliasMarca : AliasMarca + ".";
            AliasEmpresaRevenda = string.IsNullOrEmpty(AliasEmpresaRevenda) ? AliasEmpresaRevenda : AliasEmpresaRevenda + ".";
            string Condicao = AliasMarca + "MARCA = ";

            if (!string.IsNullOrEmpty(Marca))
            {
                // GetMarca returns "" for codes it doesn't group, and the raw code is then used
                // instead. Its single quotes are doubled so the value stays inside the SQL string
                // literal; for example, "X'Y" becomes 'X''Y'.
                Condicao = Condicao + "'" + (GetMarca(Marca) == string.Empty ? Marca.Replace("'", "''") : GetMarca(Marca)) + "'";
            }
            else if (EmpresaRevenda)
            {
                // Correlated subquery that reads the brand of the revenda matching the outer row's
                // EMPRESA and REVENDA columns. DRARORO, SUZU and MITS map to 'DRARORO'; VW and
                // VALVIVIA map to 'VW'; any other brand is compared as stored.
                Condicao += $@"
                            (SELECT CASE
                                WHEN GER_REVENDA.MARCA IN ('DRARORO', 'SUZU', 'MITS') THEN 'DRARORO'
                                WHEN GER_REVENDA.MARCA IN ('VW', 'VALVIVIA') THEN 'VW'
                                ELSE GER_REVENDA.MARCA
                                END MARCA
                                FROM GER_REVENDA
                                WHERE GER_REVENDA.EMPRESA = {AliasEmpresaRevenda}EMPRESA
                                AND GER_REVENDA.REVENDA = {AliasEmpresaRevenda}REVENDA)
                            ";
            }
            return Condicao;
        }

        /// <summary>
        /// Has three outcomes. A known Marca gives "MARCA = 'code'". An unknown Marca gives "MARCA
        /// is null", so the raw input never reaches the SQL. Without a Marca, a non-empty Empresa
        /// gives a subquery-based condition, with Empresa and Revenda pasted in verbatim as SQL
        /// values. With neither, it throws.
        /// </summary>
        public static string MontaCondicaoMarcaMobVeiculo(string Marca = "", string AliasMarca = "", string Empresa = "", string Revenda = "")
        {
            string marcaSigla = "";
            if (!string.IsNullOrEmpty(AliasMarca))
            {
                // Only a non-empty alias gets the dot separator.
                AliasMarca = AliasMarca + ".";
            }
            // The trailing space lets the "is null" and "= " suffixes appended later read as valid
            // SQL.
            AliasMarca = AliasMarca + "MARCA ";
            string Condicao = AliasMarca;

            if (!string.IsNullOrEmpty(Marca))
            { 
                marcaSigla = GetMarcaMobVeiculo(Marca);
                if (marcaSigla == string.Empty)
                {
                    Condicao = Condicao + "is null";
                }
                else
                {
                    Condicao = Condicao + "= '" + marcaSigla + "'";
                }
            }
            else if (!string.IsNullOrEmpty(Empresa))
            {
                // Matches rows whose MARCA equals the revenda's mapped brand, or rows with a null
                // MARCA when that mapping is null. For example, a revenda brand of 'SUZU' maps to
                // 'DRARORO' and matches MARCA 'DRARORO'. A brand outside both lists maps to NULL,
                // so the equality is never true, and the coalesce to ' ' makes only null-MARCA
                // rows match. A missing revenda row behaves the same way.
                Condicao = $@"
                            (({Condicao}= (SELECT CASE
                                WHEN GER_REVENDA.MARCA IN ('DRARORO', 'SUZU', 'MITS') THEN 'DRARORO'
                                WHEN GER_REVENDA.MARCA IN ('RENNOTIA') THEN 'RENNOTIA'
                                ELSE NULL
                                END MARCA
                                FROM GER_REVENDA
                                WHERE GER_REVENDA.EMPRESA = {Empresa}
                                AND GER_REVENDA.REVENDA = {Revenda}))
                                OR ({AliasMarca} is null and coalesce(
                               (SELECT CASE
                                WHEN GER_REVENDA.MARCA IN ('DRARORO', 'SUZU', 'MITS') THEN 'DRARORO'
                                WHEN GER_REVENDA.MARCA IN ('RENNOTIA') THEN 'RENNOTIA'
                                ELSE NULL
                                END MARCA
                                FROM GER_REVENDA
                                WHERE GER_REVENDA.EMPRESA = {Empresa}
                                AND GER_REVENDA.REVENDA = {Revenda}), ' ')=' '))
                            ";
            }
            else
            {
                // Reached only when both Marca and Empresa are null or empty.
                throw new ExceptionManager.BeltaroException("Erro ao montar condição da Marca. Verifique os parâmetros enviados.");
            }
            return Condicao;
        }

        /// <summary>
        /// Exact, case-sensitive match. SZK, MIT, SUZU, MITS and DRARORO map to "DRARORO";
        /// VALVIVIA, BRAVOS and VW map to "VW". Everything else, null included, falls to default
        /// and returns "", which callers treat as having no group.
        /// </summary>
        public static string GetMarca(string Marca)
        {
            switch (Marca)
            {
                case "DRARORO":
                case "SZK":
                case "MIT":
                case "SUZU":
                case "MITS":
                    return "DRARORO";
                case "VALVIVIA":
                case "BRAVOS":
                case "VW":
                    return "VW";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Same DRARORO group as GetMarca, but it has no VW group and maps only "RENNOTIA" to
        /// itself. So "VW" returns "" here, and MontaCondicaoMarcaMobVeiculo then produces an "is
        /// null" condition.
        /// </summary>
        public static string GetMarcaMobVeiculo(string Marca)
        {
            switch (Marca)
            {
                case "DRARORO":
                case "SZK":
                case "MIT":
                case "SUZU":
                case "MITS":
                    return "DRARORO";
                case "RENNOTIA":
                    return "RENNOTIA";
                default:
                    return "";
            }
        }
        #endregion

        /// <summary>
        /// Keeps the part before the first dot of each comma-separated item, with order and
        /// duplicates preserved. For example, "1.2,1.3,4.1" gives "1,1,4". Items without a dot are
        /// kept whole, surrounding spaces are not trimmed, and an empty input gives "". A null
        /// input throws, because Split is called on it.
        /// </summary>
        public string BuscaSomenteEmpresa(string PEmpresaRevenda)
        {
            string[] empresas = PEmpresaRevenda.Split(',');
            System.Text.StringBuilder somenteEmpresa = new System.Text.StringBuilder();
            foreach (string empresaRevenda in empresas)
            {
                string empresa = empresaRevenda.Split('.')[0];
                somenteEmpresa.Append(empresa + ",");
            }
            // Drops the comma appended after the last item.
            if (somenteEmpresa.Length > 0)
            {
                somenteEmpresa.Length--;
            }

            return somenteEmpresa.ToString();
        }

        /// <summary>
        /// Returns the gate SITUACAO and planned delivery date for one proposal. It links
        /// VEI_PROPOSTA to FAT_MOVIMENTO_CAPA by contact, and FAT_MOVIMENTO_CAPA to GER_PORTARIA by
        /// operation. Because every join is a LEFT JOIN, a proposal with no movement or delivery
        /// row still yields a row with null fields. Several movements or gate rows yield several
        /// rows, and an unknown proposal yields none.
        /// </summary>
        public IEnumerable<Model.PortariaLiberada> GetPortariaLiberada(IMelveLinDbContext dbContext, int proposta, int empresa, int revenda)
        {
            string querySQL = $@"SELECT GP.SITUACAO Situacao, ENT.DTA_ENTREGA_PREVISTA DtaEntregaPrevista 
                           FROM VEI_PROPOSTA VP 
                           LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON (VP.EMPRESA = FMC.EMPRESA 
                                                                AND VP.REVENDA = FMC.REVENDA
                                                                AND VP.CONTATO = FMC.CONTATO)
                           LEFT JOIN GER_PORTARIA GP ON (FMC.EMPRESA = GP.EMPRESA
                                                           AND FMC.REVENDA = GP.REVENDA
                                                           AND FMC.FATOPERACAO = GP.OPERACAO)
                           LEFT OUTER JOIN VEI_AGENDA_ENTREGA ENT ON (ENT.EMPRESA = VP.EMPRESA
                                                                      AND ENT.REVENDA  = VP.REVENDA
                                                                      AND ENT.PROPOSTA = VP.PROPOSTA)
                           WHERE vp.EMPRESA = :Empresa AND vp.Revenda = :Revenda AND vp.PROPOSTA = :Proposta";

            // The anonymous object's property names supply the :Empresa, :Revenda and :Proposta
            // bind values, so renaming either side breaks the binding.
            return dbContext.ObterLista<Model.PortariaLiberada>(querySQL, new { Proposta = proposta, Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// List overload: the whole list is bound to :proposta inside the IN clause, with lowercase
        /// property names to match the lowercase placeholders. The selected columns don't include
        /// PROPOSTA, so rows for different proposals cannot be told apart by the caller.
        /// </summary>
        public IEnumerable<Model.PortariaLiberada> GetPortariaLiberada(IMelveLinDbContext dbContext, List<int> proposta, int empresa, int revenda)
        {
            string querySQL = $@"SELECT GP.SITUACAO Situacao, ENT.DTA_ENTREGA_PREVISTA DtaEntregaPrevista 
                           FROM VEI_PROPOSTA VP 
                           LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON (VP.EMPRESA = FMC.EMPRESA 
                                                                AND VP.REVENDA = FMC.REVENDA
                                                                AND VP.CONTATO = FMC.CONTATO)
                           LEFT JOIN GER_PORTARIA GP ON (FMC.EMPRESA = GP.EMPRESA
                                                           AND FMC.REVENDA = GP.REVENDA
                                                           AND FMC.FATOPERACAO = GP.OPERACAO)
                           LEFT OUTER JOIN VEI_AGENDA_ENTREGA ENT ON (ENT.EMPRESA = VP.EMPRESA
                                                                      AND ENT.REVENDA  = VP.REVENDA
                                                                      AND ENT.PROPOSTA = VP.PROPOSTA)
                           WHERE vp.EMPRESA = :empresa AND vp.Revenda = :revenda AND vp.PROPOSTA in (:proposta)";

            return dbContext.ObterLista<Model.PortariaLiberada>(querySQL, new { proposta = proposta, empresa = empresa, revenda = revenda });
        }

        /// <summary>
        /// Same parsing as BuscaSomenteEmpresa, but a HashSet drops repeated empresas. For example,
        /// "1.2,1.3,4.1" gives "1,4". The output order is whatever the HashSet enumerates, which is
        /// not a documented order. A null input throws.
        /// </summary>
        public string BuscaSomenteEmpresaUnica(string PEmpresaRevenda)
        {
            string[] empresas = PEmpresaRevenda.Split(',');
            HashSet<string> somenteEmpresa = new HashSet<string>();
            foreach (string empresaRevenda in empresas)
            {
                string empresa = empresaRevenda.Split('.')[0];
                somenteEmpresa.Add(empresa);
            }

            return string.Join(",", somenteEmpresa);
        }

        /// <summary>
        /// Reads NUMERO_DN for the empresa and revenda, then builds a pipe-delimited line from it,
        /// respNum, chassi and the date. It returns both the number and the line as an anonymous
        /// object with NroDN and Arquivo; nothing is sent from here.
        /// </summary>
        public object EnviaEntregaFordFacil(IMelveLinDbContext dbContext, int empresa, int revenda, int respNum, string chassi, DateTime? dataReal)
        {
            string qry = @"select NUMERO_DN
                          from FOR_PARAMETRO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda";

            int? DN = dbContext.ObterScalar<int?>(qry, new { empresa, revenda });

            // The number is zero-padded to at least five digits: 123 becomes "00123", and longer
            // numbers keep all their digits. The date is written as dd.MM.yyyy. A null number or
            // null date formats as an empty field, so the line keeps the same count of pipes
            // either way.
            string body = $@"SZBRA{string.Format("{0:00000}", DN)}|{respNum}|{chassi}|{string.Format("{0:dd.MM.yyyy}", dataReal)}|";
            return new { NroDN = DN, Arquivo = body };
        }
    }
}
