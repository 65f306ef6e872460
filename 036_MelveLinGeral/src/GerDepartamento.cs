/*
 * Builds department lookups over the GER_DEPARTAMENTO table. Each static Sel method creates a
 * SelRegistro with key labels, grid columns, Constantes.PONTO and Constantes.VIRGULA separators, a
 * SQL command filtered by EMPRESA and REVENDA values taken from its filter argument, and that
 * filter's Selecionados as the preselected keys. Some of these methods call execute before
 * returning, and the others return the selector without running it. The instance methods read
 * empresa and revenda from the object itself and return GerDepartamentoModel lists through
 * Conexao. The ISSQN method checks its request, then reads one flag through DbContext.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Geral
{
    public class GerDepartamento : BuscaSelRegistro
    {
        /// <summary>
        /// The instance queries and the static SelRegistroGerDepartamento cases 0, 2 and 3 use
        /// empresa and revenda as the EMPRESA and REVENDA filter values.
        /// </summary>
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int usuario { get; set; }

        public GerDepartamento() : this(null)
        {
        }

        public GerDepartamento(IMelveLinDbContext dbContext)
        {
        }

        /// <summary>
        /// Sets the filter pair that GetGerDepartamento and SelecionaDepartamento read. Without it,
        /// both properties stay 0.
        /// </summary>
        public GerDepartamento(int empresa, int revenda)
        {
            this.empresa = empresa;
            this.revenda = revenda;
        }

        public static SelRegistro SelRegistroGerDepartamento(GerDepartamento pFiltro, int indiceCase = 0, bool MutiplaEscolha = true)
        {
            var sel = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = Constantes.PONTO,
                fSeparadorRegistro = Constantes.VIRGULA,
            };

            // Cases 0 and 3 run the same query and differ only in fCampoChave: case 3 uses the
            // composite key "Departamento;Descrição". Any other indiceCase leaves the key, the
            // columns and the command unset, and execute still runs.
            switch (indiceCase)
            {
                case 0:
                    sel.fCampoChave = "Departamento";
                    sel.Colunas = new string[] { "Departamento", "Descrição" };
                    sel.fCampoDescricao = "Descrição";
                    sel.LarguraColunas = new int[] { 150, 380 };
                    sel.fCommandText = " select DEPARTAMENTO," +
                    "         NOME    " +
                    "from GER_DEPARTAMENTO " +
                    "  where EMPRESA = " + pFiltro.empresa.ToString() +
                    "    and REVENDA = " + pFiltro.revenda.ToString() + " ORDER BY DEPARTAMENTO";
                    break;

                case 3:
                    sel.fCampoChave = "Departamento;Descrição";
                    sel.Colunas = new string[] { "Departamento", "Descrição" };
                    sel.fCampoDescricao = "Descrição";
                    sel.LarguraColunas = new int[] { 150, 380 };
                    sel.fCommandText = " select DEPARTAMENTO," +
                    "         NOME    " +
                    "from GER_DEPARTAMENTO " +
                    "  where EMPRESA = " + pFiltro.empresa.ToString() +
                    "    and REVENDA = " + pFiltro.revenda.ToString() + " ORDER BY DEPARTAMENTO";
                    break;

                // Case 1 ignores pFiltro's empresa and revenda. It lists every department with
                // IDENTIFICACAO = 'V' across all EMPRESA and REVENDA values, so its key includes
                // "Emp." and "Rev." to keep rows distinct.
                case 1:
                    sel.fCampoChave = "Emp.;Rev.;Cód.";
                    sel.Colunas = new string[] { "Emp.", "Rev.", "Cód.", "Descrição" };
                    sel.fCommandText = "select EMPRESA, REVENDA, DEPARTAMENTO, NOME from GER_DEPARTAMENTO where IDENTIFICACAO = 'V' ";
                    break;

                // Case 2 returns three columns, adding NOME_ABREV, and keeps only departments with
                // EXPEDICAO = 'S'.
                case 2:
                    sel.fCampoChave = "Cód.";
                    sel.Colunas = new string[] { "Cód.", "Desc.", "Descrição" };
                    sel.fCommandText = $" select DEPARTAMENTO, NOME_ABREV, NOME " +
                                                    @$"from GER_DEPARTAMENTO 
                                                        where EMPRESA = {pFiltro.empresa}
                                                        and REVENDA = {pFiltro.revenda}
                                                        and EXPEDICAO = 'S' ";
                    break;
            }
            sel.fIndice = 0;
            sel.fMultiplaEscolha = MutiplaEscolha;
            sel.fSelecionados = pFiltro.Selecionados;
            // This selector is executed here, after fSelecionados is assigned, so the selector
            // already holds the preselected keys when it runs.
            sel.execute();

            return sel;
        }

        public List<GerDepartamentoModel> GetGerDepartamento(int IndiceCase)
        {

            string indiceCasecondicional = "";

            // IndiceCase 1 narrows the list to IDENTIFICACAO 'B' and 2 narrows it to 'V'. Both
            // keep rows whose INATIVO_CONSULTAS is 'N' or null. Any other value adds no condition
            // and returns every department of the EMPRESA and REVENDA pair.
            switch (IndiceCase)
            {

                case 1:
                    indiceCasecondicional = @$"  and IDENTIFICACAO = 'B' 
                                    and(INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS is null)";
                    break;

                case 2:
                    indiceCasecondicional = @$" and IDENTIFICACAO = 'V' 
                                    and(INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS is null)";
                    break;

            }

            // The column aliases match the GerDepartamentoModel property names, so ObterLista can
            // fill the list from the aliased columns.
            string v_Comando = $@"select
                                    EMPRESA as Empresa,
                                    REVENDA as Revenda,
                                    DEPARTAMENTO as Departamento,
                                    NOME as Nome
                               from GER_DEPARTAMENTO where EMPRESA = {empresa} and REVENDA = {revenda}   
                                    {indiceCasecondicional} ";
            List<GerDepartamentoModel> lst = MelveLin.Utils.Conexao.GetInstance().ObterLista<GerDepartamentoModel>(v_Comando, false);

            return lst;
        }


        public static SelRegistro SelDepartamentoEmpresaRevenda(GerDepartamentoAux pFiltro, bool MultiplaEscolha = false)
        {
            var sel = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = Constantes.PONTO,
                fSeparadorRegistro = Constantes.VIRGULA
            };

            var funcoesGerais = new FuncoesGerais();
            var condicao = "";

            // When EmpresaRevendaAux is set, SQLChaveCompostaCNPUtilsV2 builds the WHERE condition
            // from that value, using Constantes.PONTO between fields and Constantes.VIRGULA
            // between records, against the columns EMPRESA and REVENDA. Otherwise the condition
            // uses the single Empresa and Revenda pair.
            if (pFiltro.EmpresaRevendaAux != null)
            {
                condicao += " where (" + funcoesGerais.SQLChaveCompostaCNPUtilsV2(pFiltro.EmpresaRevendaAux, "EMPRESA;REVENDA", Constantes.PONTO, Constantes.VIRGULA, "") + ")";
            }
            else
            {
                condicao += $" where EMPRESA = {pFiltro.Empresa} and REVENDA = {pFiltro.Revenda}";
            }

            sel.fCampoChave = "Emp.;Rev.;Cód.";
            sel.Colunas = new string[] { "Emp.", "Rev.", "Cód.", "Descrição" };
            // The two Replace calls remove list separators the condition may leave behind: " ,)"
            // becomes ")" and ",," becomes ",". For example, "(1,,2 ,)" becomes "(1,2)".
            sel.fCommandText = "select EMPRESA, REVENDA, DEPARTAMENTO, NOME " +
                                    " from GER_DEPARTAMENTO " +
                                    condicao.Replace(" ,)", ")").Replace(",,", ",") +
                                    " ORDER BY EMPRESA, REVENDA, DEPARTAMENTO";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = MultiplaEscolha;
            sel.fSelecionados = pFiltro.Selecionados;

            // The selector is returned without a call to execute.
            return sel;
        }

        public static SelRegistro SelDepartamentoMultiplaEmpresa(GerDepartamentoEmpresaRevenda pFiltro, bool MultiplaEscolha = false)
        {
            var sel = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = Constantes.PONTO,
                fSeparadorRegistro = Constantes.VIRGULA
            };

            var filtro = "";
            if (pFiltro.EmpresaMultipla != null)
            {
                // Splits EmpresaMultipla on Constantes.VIRGULA and keeps only the pieces that
                // parse as int. For example, pieces "1", "x" and "3" give "EMPRESA in (1,3)". If
                // no piece parses, the clause is "EMPRESA in ()".
                filtro += " where EMPRESA in (" + string.Join(",", pFiltro.EmpresaMultipla.Split(Constantes.VIRGULA).Where(e => int.TryParse(e, out _))) + ")";
            }
            else
            {
                filtro += $" where EMPRESA = ({pFiltro.Empresa})";
            }

            if (pFiltro.RevendaMultipla != null)
            {
                filtro += " and REVENDA in (";
                // Each RevendaMultipla entry is split on Constantes.PONTO, and the piece at index
                // 1 is taken as the REVENDA. An entry with no PONTO throws
                // IndexOutOfRangeException. An entry whose second piece is not an int is skipped.
                foreach (var item in pFiltro.RevendaMultipla.Split(Constantes.VIRGULA))
                {
                    var revendaItem = item.Split(Constantes.PONTO)[1];
                    if (int.TryParse(revendaItem, out _))
                    {
                        filtro += revendaItem + ",";
                    }
                }
                // Every kept value is written with a trailing comma, and this Replace strips the
                // last one. Entries 1-PONTO-2 and 3-PONTO-4 first build "REVENDA in (2,4,)", which
                // becomes "(2,4)". The company part of each entry is dropped, so the query matches
                // every listed EMPRESA with every listed REVENDA.
                filtro += ")";
                filtro = filtro.Replace(",)", ")");
            }
            else
            {
                filtro += $" and REVENDA = ({pFiltro.Revenda})";
            }

            sel.fCampoChave = "Emp.;Rev.;Dep.";
            sel.Colunas = new string[] { "Emp.", "Rev.", "Dep.", "Descrição" };
            sel.fCommandText = @"select EMPRESA, REVENDA, DEPARTAMENTO, NOME
                                            from GER_DEPARTAMENTO " + filtro + " order by DEPARTAMENTO";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = MultiplaEscolha;
            sel.fSelecionados = pFiltro.Selecionados;
            sel.execute();

            return sel;
        }


        public List<GerDepartamentoModel> SelecionaDepartamento()
        {
            string query = $@"select 
                                    EMPRESA as Empresa,
                                    REVENDA as Revenda,
                                    DEPARTAMENTO as Departamento,
                                    NOME as Nome
                                  from GER_DEPARTAMENTO where EMPRESA = {empresa} and REVENDA = {revenda} order by DEPARTAMENTO";
            // This call passes true as ObterLista's second argument, where GetGerDepartamento
            // passes false. Otherwise the two queries differ only in the ORDER BY here and the
            // optional filter there.
            List<GerDepartamentoModel> SelecionaDepartamento = MelveLin.Utils.Conexao.GetInstance().ObterLista<GerDepartamentoModel>(query, true);

            return SelecionaDepartamento;
        }

        public static SelRegistro SelRegistroGerDepartamentoEmpresaRevendaDupla(SelRegistroFiltroGerDepartamentoEmpresaRevendaDupla pFiltro, bool MutiplaEscolha = false, bool filtrarInativos = false, bool campoChaveComposta = true)
        {
            var sel = new SelRegistro();

            var filtroInativos = filtrarInativos ? " and (INATIVO_CONSULTAS = 'N' or INATIVO_CONSULTAS is null) " : "";

            // A non-null EmpresaTela or RevendaTela takes precedence over Empresa or Revenda. Each
            // pair falls back to its own base value on its own, so one can come from the Tela
            // field while the other does not.
            var empresa = pFiltro.EmpresaTela ?? pFiltro.Empresa;
            var revenda = pFiltro.RevendaTela ?? pFiltro.Revenda;

            sel.fChaveTipoString = false;
            sel.fSeparadorCampo = Constantes.PONTO;
            sel.fSeparadorRegistro = Constantes.VIRGULA;
            // With campoChaveComposta true, the key is "Depto.;Descrição", so each selected value
            // carries both the code and the description. With false, it carries only the code.
            sel.fCampoChave = campoChaveComposta ? "Depto.;Descrição" : "Depto.";
            sel.Colunas = new string[] { "Depto.", "Descrição" };
            sel.fCommandText = $@" select DEPARTAMENTO, 
                                               NOME 
                                          from GER_DEPARTAMENTO 
                                         where EMPRESA = {empresa}
                                           and REVENDA = {revenda} {filtroInativos} ORDER BY DEPARTAMENTO";
            sel.fIndice = 0;
            sel.fCampoDescricao = "Descrição";
            sel.fMultiplaEscolha = MutiplaEscolha;
            sel.fSelecionados = pFiltro.Selecionados;

            // This selector is also returned unexecuted, with fCampoDescricao set so the
            // description column can be shown.
            return sel;
        }

        public static SelRegistro SelRegistroGerDepartamentoCampanha(DepartamentoSelRegistroRequest pFiltro, bool MutiplaEscolha = true)
        {
            var sel = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = Constantes.PONTO,
                fSeparadorRegistro = Constantes.VIRGULA,
            };

            sel.fCampoChave = "Depto.";
            sel.fCampoDescricao = "Descrição";
            sel.Colunas = new string[] { "Depto.", "Descrição" };
            // Unlike the Dupla method, this query always excludes departments whose
            // INATIVO_CONSULTAS is set to anything other than 'N'.
            sel.fCommandText = $@"SELECT DEPARTAMENTO, NOME FROM GER_DEPARTAMENTO 
                                            WHERE EMPRESA = {pFiltro.Empresa} 
                                            AND REVENDA = {pFiltro.Revenda} 
                                            AND (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS NULL) 
                                            ORDER BY DEPARTAMENTO";
            sel.fIndice = 0;
            sel.fMultiplaEscolha = MutiplaEscolha;
            // Selecionados is read through a cast to BuscaSelRegistro before the selector
            // executes.
            sel.fSelecionados = ((BuscaSelRegistro)pFiltro).Selecionados;
            sel.execute();

            return sel;
        }

        #region Issqn

        public GetDepartamentoIssqnResponseModel GetGerDepartamentoISSQN(GetDepartamentoIssqnRequestModel pFiltro)
        {
            // The checks run in the order EMPRESA, REVENDA, DEPARTAMENTO, and the first zero stops
            // the call with code 412. A request with both values zero reports only the missing
            // empresa.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }

            if (pFiltro.Departamento == 0)
            {
                throw new BeltaroException("Nenhum departamento informado!", null, 412);
            }

            // Unlike the other queries in this class, this one uses the named placeholders
            // :Empresa, :Revenda and :Departamento and passes pFiltro alongside the command. The
            // column is aliased NaoRetenIssqn for the response model.
            var command = @"select NAO_RETER_ISSQN NaoRetenIssqn
                      from GER_DEPARTAMENTO 
                     where EMPRESA = :Empresa
                       and REVENDA = :Revenda
                       and DEPARTAMENTO = :Departamento";

            return DbContext.Obter<GetDepartamentoIssqnResponseModel>(command, pFiltro);
        }

        #endregion
    }
}
