/*
 * Counts finished fiscal notes per department name and user login in a date range, limited to the
 * selected companies and branches. Optional saved lists of users, departments and transactions
 * narrow the result further. The saved defaults for this route and user are loaded first. Each
 * non-empty list is rewritten by ListaSegura, and the grouped query runs through Conexao.
 * ListaSegura is internal and static because the monthly quantity module calls it too.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Fiscal;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MelveLin.Gerencial.Modulos.Fiscal
{
    public class FiscalNFEmitidasModulo
    {
        private const string rota = "ConsultaGerencial/Fiscal/NFEmitida";

        public string GetRota() => rota;

        public List<FiscalNFEmitidasModel> ConsultaNFEmitidas(GerencialConsultaModel filtros)
        {
            // When no defaults are stored for this branch, route and user, an empty group is used,
            // so the list filters below add nothing.
            FiltrosFiscalNFEmitidas filtrosGrupo = new GerDefault().ObterDefault<FiltrosFiscalNFEmitidas>(filtros.codigoFilial, GetRota(), filtros.codigoUsuario);
            if (filtrosGrupo == null)
            {
                filtrosGrupo = new FiltrosFiscalNFEmitidas();
            }

            // Both bounds are date-time literals from DataHoraPSql and are inclusive. The
            // department join matches on company, branch and department together.
            var query = string.Format(@"SELECT DEP.nome Departamento, 
                                               USU.login Usuario, 
                                               Count(*) Quantidade 
                                        FROM   fat_movimento_capa FMC 
                                               INNER JOIN (SELECT empresa, 
                                                                  revenda, 
                                                                  departamento, 
                                                                  nome 
                                                           FROM   ger_departamento) DEP 
                                                       ON ( DEP.empresa = FMC.empresa 
                                                            AND DEP.revenda = FMC.revenda 
                                                            AND DEP.departamento = FMC.departamento ) 
                                               INNER JOIN (SELECT usuario, 
                                                                  login 
                                                           FROM   ger_usuario) USU 
                                                       ON ( USU.usuario = FMC.usuario ) 
                                        WHERE  FMC.dta_entrada_saida >= {0} 
                                               AND FMC.dta_entrada_saida <= {1} 
                                               AND FMC.status = 'F' ",
                                                CNPUtils.DataHoraPSql(filtros.dataInicio, Conexao.BancoDados()),
                                                CNPUtils.DataHoraPSql(filtros.dataFim, Conexao.BancoDados()));

            // The parentheses keep the generated company/branch condition as one term under the
            // surrounding ANDs.
            query = query + " AND ( " + GeralUtils.SQLEmpresaRevenda(filtros.empresaRevenda, "FMC.EMPRESA", "FMC.REVENDA", 2) + ") ";

            // Null or empty lists add no condition.
            if (!String.IsNullOrEmpty(filtrosGrupo.Usuarios))
            {
                query += string.Format("AND USU.usuario IN ( {0} ) ", ListaSegura(filtrosGrupo.Usuarios));
            }
            if (!String.IsNullOrEmpty(filtrosGrupo.Departamentos))
            {
                query += string.Format("AND FMC.departamento in ( {0} ) ", ListaSegura(filtrosGrupo.Departamentos));
            }
            if (!String.IsNullOrEmpty(filtrosGrupo.Transacoes))
            {
                query += string.Format("AND FMC.tipo_transacao in ({0}) ", ListaSegura(filtrosGrupo.Transacoes));
            }

            // Grouping by department name rather than code merges departments that share a name
            // into a single count.
            query +=
@"GROUP  BY DEP.nome, 
                              USU.login
                    ORDER  BY DEP.nome, 
                              USU.login";

            List<FiscalNFEmitidasModel> returnList = Conexao.GetInstance().ObterLista<FiscalNFEmitidasModel>(query, false);
            return returnList;
        }

        /// <summary>
        /// The caller must pass a non-null string; both callers check IsNullOrEmpty first. Blank
        /// items are skipped, so "1, ,'A', B" becomes "1, 'A', 'B'". Unlike SanitizaLista, an empty
        /// entry never becomes ''.
        /// </summary>
        internal static string ListaSegura(string lista)
        {
            var itens = new List<string>();
            foreach (var parte in lista.Split(','))
            {
                var item = parte.Trim();
                if (item.Length == 0)
                    continue;
                long numero;
                // NumberStyles.Integer accepts a leading sign, so "-7" stays numeric. A number
                // beyond the range of long fails to parse and is quoted as text.
                if (long.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out numero))
                {
                    itens.Add(numero.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    if (item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'')
                        item = item.Substring(1, item.Length - 2).Replace("''", "'");
                    itens.Add("'" + item.Replace("'", "''") + "'");
                }
            }
            return string.Join(", ", itens);
        }
    }
}
