using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral.Menus;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Xml.Linq;
using System.Dynamic;
using System.Runtime.InteropServices;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : BaseModulo
    {
        /// <summary>
        /// Lists the discount approvals assigned to this user that are still pending, meaning
        /// APROVADO is null. The OS, vehicle and model joins are left joins, so an approval without
        /// an OS or without vehicle data still appears, with nulls in those columns.
        /// </summary>
        public DataSet BuscaAprovacoesPendentes(int idUsuario)
        {
            try
            {
                string QuerySql = " select AP.EMPRESA,         AP.REVENDA,          AP.APROVACAO,        AP.NRO_OS,           OS.DTA_EMISSAO,        (select NOME from FAT_CLIENTE where CLIENTE = CC.CLIENTE) NOME_CLIENTE,        FICHA.PLACA,          MO.DES_MODELO,        (select NOME from GER_USUARIO where USUARIO = AP.USUARIO_SOLIC) NOME_SOLICITANTE,        AP.PER_SOLICITADO,        AP.PER_APROVADO,        AP.VAL_SOLICITADO,        AP.VAL_APROVADO,        AP.PER_SOLICITADO_MO,        AP.PER_APROVADO_MO,        AP.VAL_SOLICITADO_MO,        AP.VAL_APROVADO_MO,        AP.OBS_IDA,        GF.FUNCAO,        DES_FUNCAO   from GER_APROVACAO AP    inner join GER_FUNCAO GF on (GF.FUNCAO = AP.FUNCAO)   inner join CAC_CONTATO CC on (AP.EMPRESA = CC.EMPRESA                            and AP.REVENDA = CC.REVENDA                            and AP.CONTATO = CC.CONTATO)   left join OFI_ORDEM_SERVICO OS on ( AP.EMPRESA = OS.EMPRESA                                   and AP.REVENDA = OS.REVENDA                                   and AP.NRO_OS = OS.NRO_OS)   left join OFI_ATENDIMENTO OAT on ( CC.EMPRESA = OAT.EMPRESA                                  and CC.REVENDA = OAT.REVENDA                                  and CC.CONTATO = OAT.CONTATO)   left join OFI_FICHA_SEGUIMENTO FICHA on (OAT.CHASSI = FICHA.CHASSI)   left join VEI_MODELO MO on ( FICHA.EMPRESA = MO.EMPRESA                            and FICHA.MODELO = MO.MODELO)  where AP.USUARIO_APROV = " + idUsuario.ToString() + "   and AP.APROVADO is null ";
                return Conexao.GetInstance().GetData(QuerySql);
            } catch (Exception ex)
            {
                throw new Exception("BuscaAprovacoesPendentes - Erro ao executar comando SQL: " + ex);
            }
        }

        public void DefinirMensagemLida(DateTime dtaMensagem, int usuarioOrigem, int usuarioDestino)
        {
            try
            {
                // The date literal is formatted for the active database by DataHoraPSql. The match
                // is on the exact DTA_MENSAGEM value, origin and destination, and the message is
                // marked 'L'.
                string QuerySql = " update GER_MENSAGEM" +
                                  " set SITUACAO = 'L' " +
                                  " where DTA_MENSAGEM = " +
                                      CNPUtils.DataHoraPSql(dtaMensagem, Conexao.BancoDados()) +
                                  "    and USUARIO_ORIGEM =  " + usuarioOrigem.ToString() +
                                  "   and USUARIO_DESTINO = " + usuarioDestino.ToString();

                Conexao.GetInstance().ManipulasiData(QuerySql);

            }
            catch (Exception ex)
            {
                throw new Exception("DefinirMensagemLida - Erro ao executar comando SQL: " + ex);
            }
        }

        public ResultadoBuscaDashboard BuscaDashboardUsuario(int idUsuario)
        {
            try
            {
                ResultadoBuscaDashboard resultadoBusca = new ResultadoBuscaDashboard();
                // POSSUI_MENU is 'S' when the user has the dashboard entry and 'N' otherwise. Only
                // entries with a MODULO are listed.
                string querySql = $@"select B.ID, B.TEXTO,
                                        case when(select A.USUARIO
                                                     from GER_MENU_DASHBOARD_USUARIO A
                                                     where A.ID_MENU = B.ID and A.USUARIO = {idUsuario}) is null then 'N' else 'S' end POSSUI_MENU
                                        from GER_MENU_DASHBOARD B
                                        where B.MODULO is not null
                                        order by B.ID";
                DataTable dataTable = Conexao.GetInstance().GetData(querySql).Tables[0];
                // CodigoUsuario is set only when at least one dashboard entry exists. Otherwise it
                // keeps its default.
                if (dataTable.Rows.Count > 0)
                {
                    resultadoBusca.CodigoUsuario = idUsuario;
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        RespostaDashboard menu = new RespostaDashboard() { CodigoMenu = dr["ID"].ToString(), DescricaoMenu = dr["TEXTO"].ToString(), UsuarioPossuiMenu = dr["POSSUI_MENU"].ToString() };
                        resultadoBusca.Menus.Add(menu);

                    }
                }


                return resultadoBusca;
            }
            catch (Exception ex)
            {
                throw new Exception("DefinirMensagemLida - Erro ao executar comando SQL: " + ex);
            }
        }
        public void InsertMenuDashboardUsuario(int idUsuario, int idMenu)
        {
            try
            {
                string querySql = $@"insert into GER_MENU_DASHBOARD_USUARIO ( ID_MENU, USUARIO  )
                                        values ( {idMenu}, {idUsuario} ) ";


                Conexao.GetInstance().ManipulasiData(querySql);

            }
            catch (Exception ex)
            {
                throw new Exception("InsertMenuDashboardUsuario - Erro ao executar comando SQL: " + ex);
            }
        }
        public void DeleteMenuDashboardUsuario(int idUsuario, int idMenu)
        {
            try
            {
                string querySql = $@"delete from GER_MENU_DASHBOARD_USUARIO
                                       where ID_MENU = {idMenu} and USUARIO = {idUsuario}";


                Conexao.GetInstance().ManipulasiData(querySql);

            }
            catch (Exception ex)
            {
                throw new Exception("DeleteMenuDashboardUsuario - Erro ao executar comando SQL: " + ex);
            }
        }

        public DataSet BuscaFuncoesUsuario(int idUsuario)
        {
            try
            {
                // POSSUI_FUNCAO is 'S' or 'N' for each active function, ordered by FUNCAO.
                string QuerySql = " select GF.FUNCAO," +
                                  "        GF.DES_FUNCAO," +
                                  "        GF.MODULOS," +
                                  " case" +
                                  "    when" +
                                  "       (select GFU.USUARIO" +
                                  "         from GER_FUNCAO_USUARIO GFU" +
                                  "         where GFU.FUNCAO = GF.FUNCAO" +
                                  "           and GFU.USUARIO = " + idUsuario.ToString() +
                                  "         ) is null then 'N'" +
                                  "     else " +
                                  "         'S'" +
                                  "     end POSSUI_FUNCAO" +
                                  "   from GER_FUNCAO GF" +
                                  "   where ATIVO = 'S'" +
                                  " order by GF.FUNCAO ";

                return Conexao.GetInstance().GetData(QuerySql);
            }
            catch (Exception ex)
            {
                throw new Exception("DefinirMensagemLida - Erro ao executar comando SQL: " + ex);
            }
        }

        /// <summary>
        /// Removes every function of the user. It pairs with InsertFuncoesUsuario to replace the
        /// whole set.
        /// </summary>
        public void DeleteTodasFuncoesUsuario(int idUsuario)
        {
            try
            {
                string QuerySql = " delete from GER_FUNCAO_USUARIO" +
                                  " where USUARIO = " + idUsuario.ToString();

                Conexao.GetInstance().ManipulasiData(QuerySql);
            }
            catch (Exception ex)
            {
                throw new Exception("DeleteTodasFuncoesUsuario - Erro ao executar comando SQL: " + ex);
            }
        }

        public void InsertFuncoesUsuario(int idUsuario, int idFuncao)
        {
            try
            {
                string querySql = " insert into GER_FUNCAO_USUARIO ( USUARIO, FUNCAO )" +
                                   "        values (" + idUsuario.ToString() +
                                   "                ," + idFuncao.ToString() + " ) ";


                Conexao.GetInstance().ManipulasiData(querySql);
            }
            catch (Exception ex)
            {
                throw new Exception("InsertFuncoesUsuario - Erro ao executar comando SQL: " + ex);
            }
        }

        /// <summary>
        /// Builds the menu-id list that goes into the IN filter. A null or empty list yields "(-1)"
        /// instead of an empty string, so the caller always receives some text.
        /// </summary>
        private String MontaSQLMenus(List<MenuUsuario> menus)
        {
            if (menus == null || menus.Count == 0)
                return "(-1)";

            string sqlMenus = "";

            if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Only on Windows versions reporting 6.0 or 6.1 is menu "70780" dropped. RemoveAll
                // changes the caller's list in place, so the list passed in also loses that entry.
                if (RuntimeInformation.OSDescription.Contains("Microsoft Windows 6.1") || RuntimeInformation.OSDescription.Contains("Microsoft Windows 6.0"))
                {
                    // Remove menu caso SO seja Windows 7 ou Server 2008
                    menus.RemoveAll(x => x.menu == "70780");
                }
            }

            foreach (MenuUsuario menu in menus)
            {
                // Joins the ids with ", " and no surrounding parentheses. For example, menus 100
                // and 200 give "100, 200".
                if (sqlMenus == "")
                    sqlMenus += menu.menu;
                else
                {
                    sqlMenus += ", " + menu.menu;
                }
            }

            return sqlMenus;
        }

        /// <summary>
        /// Returns the menus the user may open, together with every ancestor up to the root, so the
        /// tree can be drawn. With notIn the filter is inverted: the query selects the menus
        /// outside the given list instead of inside it.
        /// </summary>
        private List<MenuUsuario> ObtemMenusUsuario(int usuario, List<MenuUsuario> menusLiberados, bool carregaMenuApollo, bool notIn = false)
        {
            string querySql = "select GRUPO from GER_USUARIO where USUARIO = :usuario ";
            // GRUPO decides the branch below. Group 0 reads GER_MENU directly, while any other
            // group is limited to the rows in GER_USUARIO_MENU for the current empresa and
            // revenda.
            int grupo = DbContext.ExecuteScalar<int>(querySql, new { usuario });

            // inMenus is built once and reused in every query variant below, as either "GM.MENU
            // in" or "GM.MENU not in".
            string inMenus = " " +
                 CNPUtils.AjustaInSelect("GM.MENU",
                             MontaSQLMenus(menusLiberados),
                                    (notIn ? " not " : "") + " in");

            List<MenuUsuario> menusModuloApollo = new List<MenuUsuario>();
            List<MenuUsuario> menusFixos = new List<MenuUsuario>();
            // The inverted pass filters out the blocked menus from ObterMenusBloqueadosApollo. The
            // normal pass instead loads the fixed menus, which are attached further down.
            if (notIn)
            {
                menusModuloApollo.AddRange(ObterMenusBloqueadosApollo());
            }
            else
            {
                //Buscando Menus Fixos
                menusFixos = MenusFixos();
            }

            if (grupo == 0) // bdBasico
            {
                // On Oracle, connect by with prior MENU_PAI walks upward from each starting menu
                // to its parents. On other databases the recursive CTE below does the same walk.
                if (DbContext.IsOracle())
                {
                    querySql = "select distinct GM.MENU, GM.MENU_PAI, REPLACE(GM.DES_MENU,'&','') DES_MENU from GER_MENU GM";

                    // User 0 skips the ATIVO = 'S' filter in the Oracle branch, so inactive menus
                    // are included for that user.
                    if (usuario != 0)
                    {
                        querySql += " where GM.ATIVO = 'S'";
                    }

                    // Distinct is needed because sibling menus share ancestors, and each ancestor
                    // would otherwise appear once for every descendant.
                    querySql += " connect by GM.MENU = prior GM.MENU_PAI start with " + inMenus +
                        " order by MENU";

                }
                else
                {
                    querySql = "with MENUS (MENU, MENU_PAI, DES_MENU) as " +
                        "  (select GM.MENU, GM.MENU_PAI, GM.DES_MENU" +
                        "    from GER_MENU GM";

                    // In the CTE form, only the anchor member is filtered. The recursive member
                    // that climbs to the parents applies no ATIVO check.
                    if (usuario != 0)
                    {
                        querySql += "    where GM.ATIVO = 'S'" +
                            "    and " + inMenus +
                            "    union all" +
                            "    select GM2.MENU, GM2.MENU_PAI, GM2.DES_MENU" +
                            "    from GER_MENU GM2" +
                            "  inner join MENUS on (GM2.MENU = MENUS.MENU_PAI))" +

                            "select distinct MENU, MENU_PAI, REPLACE(DES_MENU,'&','') DES_MENU from MENUS order by MENU";
                    }
                    else
                    {
                        querySql += "    where " + inMenus +

                            "    union all" +
                            "    select GM2.MENU, GM2.MENU_PAI, GM2.DES_MENU" +
                            "    from GER_MENU GM2" +
                            "  inner join MENUS on (GM2.MENU = MENUS.MENU_PAI))" +

                            "select distinct MENU, MENU_PAI, REPLACE(DES_MENU,'&','') DES_MENU from MENUS order by MENU";
                    }
                }
            }
            else
            {
                if (DbContext.IsOracle())
                {
                    // The :empresa, :revenda and :usuario parameters come from the instance
                    // fields, so MenusUsuario must set empresa and revenda before this runs.
                    querySql = "select distinct GM.MENU, GM.MENU_PAI, REPLACE(GM.DES_MENU,'&','') DES_MENU " +
                        " from GER_MENU GM" +
                        " where GM.ATIVO = 'S'" +
                        " connect by GM.MENU = prior GM.MENU_PAI" +
                        " start with GM.MENU in (select GUM.MENU" +
                        "                          from GER_USUARIO_MENU GUM" +
                        "                         where GUM.EMPRESA = :empresa" +
                        "                            and GUM.REVENDA = :revenda" +
                        "                            and GUM.USUARIO = :usuario" +
                        "                            and " + inMenus + ")" +
                        "order by GM.MENU";
                }
                else
                {
                    // Alternativa ao Connect By do Oracle.

                    querySql = "with MENUS (MENU, MENU_PAI, DES_MENU) as " +
                            "  (select GM.MENU, GM.MENU_PAI, GM.DES_MENU" +
                            "    from GER_MENU GM" +
                            "    inner join GER_USUARIO_MENU GUM on (GM.MENU = GUM.MENU" +
                            "                                        and GUM.EMPRESA = :empresa " +
                            "                                        and GUM.REVENDA = :revenda " +
                            "                                        and GUM.USUARIO = :usuario )" +
                            "    where GM.ATIVO = 'S'" +
                            "    and " + inMenus +
                            "    union all" +
                            "    select GM2.MENU, GM2.MENU_PAI, GM2.DES_MENU" +
                            "    from GER_MENU GM2" +
                            "  inner join MENUS on (GM2.MENU = MENUS.MENU_PAI))" +

                            "select distinct MENU, MENU_PAI, REPLACE(DES_MENU,'&','') DES_MENU from MENUS order by MENU";
                }
            }

            MenuUsuarioResultado menuUsuarioResultado = new MenuUsuarioResultado();
            menuUsuarioResultado.resultado = new List<MenuUsuario>();

            // Every variant strips '&' from DES_MENU. All three parameters are passed even when
            // the chosen SQL uses only some of them.
            List<IDictionary<string, dynamic>> query = DbContext.ToListDictionary(querySql, new { empresa, revenda, usuario });
            MenuUsuario leMenu;
            if (query?.Count > 0)
            {
                foreach (var linha in query)
                {
                    if (notIn)
                    {
                        // Rows from the inverted pass get the route "menu/{id}/autoshop", unless
                        // the menu is in the blocked Apollo list.
                        if (!menusModuloApollo.Any(m => m.menu == Convert.ToString(linha["MENU"])))
                        {
                            menuUsuarioResultado.resultado.Add(new MenuUsuario(Convert.ToString(linha["MENU"]),
                                                                               Convert.ToString(linha["MENU_PAI"]),
                                                                               Convert.ToString(linha["DES_MENU"]),
                                                                               "menu/" + Convert.ToString(linha["MENU"]) + "/autoshop",
                                                                               "MelveLinPrincipal"));
                        }
                    }
                    else
                    {
                        // The route is copied from the matching entry in menusLiberados. A menu
                        // reached only as an ancestor has no matching entry and gets an empty
                        // route.
                        leMenu = menusLiberados.Find(m => m.menu == Convert.ToString(linha["MENU"]));
                        string rota = "";

                        if (leMenu != null)
                            rota = leMenu.rota;

                        // Menus whose route is "FIXO" are not emitted themselves, but their fixed
                        // auxiliary menus are still added below.
                        if (rota != "FIXO")
                        {
                            menuUsuarioResultado.resultado.Add(new MenuUsuario(Convert.ToString(linha["MENU"]),
                                                                           Convert.ToString(linha["MENU_PAI"]),
                                                                           Convert.ToString(linha["DES_MENU"]),
                                                                           rota,
                                                                           "MelveLinPrincipal"));
                        }

                        // Fixed menus are matched by desMenuPai against this row's MENU, yet each
                        // one is added with this row's MENU_PAI. That places it beside the matched
                        // menu in the tree rather than under it.
                        var menusAuxiliares = menusFixos.FindAll((m) => m.menuPai == Convert.ToString(linha["MENU"]));

                        foreach (var menuAux in menusAuxiliares)
                        {
                            menuUsuarioResultado.resultado.Add(new MenuUsuario(menuAux.menu,
                                                                           Convert.ToString(linha["MENU_PAI"]),
                                                                           menuAux.desMenu,
                                                                           menuAux.rota, "MelveLinPrincipal"));
                        }
                    }

                }

                // The recursion runs with carregaMenuApollo false and notIn true, so it goes only
                // one level deep. It passes the result built so far, so menus already collected
                // are excluded from the second pass.
                if (carregaMenuApollo && !notIn)
                {
                    var novosMenus = ObtemMenusUsuario(usuario, menuUsuarioResultado.resultado, false, true);

                    menuUsuarioResultado.resultado.AddRange(novosMenus.Where(m => m.rota != "FIXO"));

                }
            }
            return menuUsuarioResultado.resultado;
        }

        /// <summary>
        /// Stores empresa and revenda on the instance because ObtemMenusUsuario reads them as query
        /// parameters.
        /// </summary>
        public List<MenuUsuario> MenusUsuario(int usuario, int empresa, int revenda, int menupai = 0, bool carregaMenuApollo = false)
        {
            this.empresa = empresa;
            this.revenda = revenda;
            List<MenuUsuario> menusLiveradosWEB = MenusLiberados(menupai, usuario);

            List<MenuUsuario> menusDoUsuario = ObtemMenusUsuario(usuario, menusLiveradosWEB, carregaMenuApollo);

            return menusDoUsuario;
        }

        /// <summary>
        /// This is static and builds a new UsuariosModulo to read the released menus. It keeps only
        /// the listed ids that appear in MenusLiberados(menuPai), and it keeps them in the order of
        /// the literal list.
        /// </summary>
        private static List<String> MenusNaoLiberados(int menuPai = 0)
        {
            var menusLiberados = new UsuariosModulo().MenusLiberados(menuPai).Select(m => m.menu);
            List<String> retorno = new List<string>
            {
                //NovoFluxoDevolucao
                "93700", // APOLLO - Aprovação da Devolução de Peçaa - WEB (INÍCIO)
                "20600", // APOLLO - Aprovação da Devolução de Peçaa - WEB (FIM)

                "93800", // APOLLO - Aprovacão ao Conserto - WEB (INÍCIO)
                "91360", // APOLLO - Aprovacão ao Conserto - WEB (FIM)

                //FIM NovoFluxoDevolucao

                "70430", // APOLLO - Clientes Integrados com a Montadora - Fase 2
                "93150", // APOLLO - Clientes Integrados com a Montadora - Fase 3 (INÍCIO)
                "91110", // APOLLO - Clientes Integrados com a Montadora - Fase 3 (FIM)
                "70780", // APOLLO - Copiar Pedido de OS
                "18061", // APOLLO - Tabela Específica por Montadora para Controle de Pedido
                "81000", // APOLLO 2 - Cadastro de Montadora (INÍCIO)
                "230215", // APOLLO 2 - Crédito Reduzido - Cadastro Grupo de Mobilidade (INÍCIO)
                "83100", // APOLLO 2 - Crédito Reduzido - Cadastro Grupo de Mobilidade (FIM)
                "15150", // APOLLO CRM - Cadastro Indicadores Fabricantes x Montadoras
                "52200", // APOLLO CRM - Percentual Ajuste Mão de Obra e PÇs (INÍCIO)
                "20080", // APOLLO CRM - Percentual Ajuste Mão de Obra e PÇs (FIM)
                "91135", // APOLLO IMP - Importa Relatorio Anual de Venda (INÍCIO)
                "99990", // APOLLO IMP - Impondo limpeza (INÍCIO)
                "93450", // APOLLO IMP - Impondo limpeza (FIM)
                "86205", // APOLLO NF-e - Numeração Faixa de Serie por Usuario
                "99120", // APOLLO OS - Altera Dt de Atend Service Online (INÍCIO)
                "82660", // APOLLO OS - Altera Dt de Atend Service Online (FIM)
                "86105", // APOLLO OS - Altera Pedido Fatura-Associa NF a OS
                "82700", // APOLLO OS - Amarração Serv/MO-IPCC
                "82510", // APOLLO OS - Aprovação de Garantia (INÍCIO)
                "89060", // APOLLO OS - Aprovação de Garantia (FIM)
                "95100", // APOLLO OS - Cadastro de Atendimento Descentralizado (INÍCIO)
                "96220", // APOLLO OS - Cadastro de Atendimento Descentralizado (FIM)
                "91410", // APOLLO OS - Cadastro de Dados dos Aplicativos (INÍCIO)
                "96250", // APOLLO OS - Cadastro de Percentual por Montadora (INÍCIO)
                "91100", // APOLLO OS - Cadastro de Percentual por Montadora (FIM)
                "82320", // APOLLO OS - Consulta Pendências / Aprov. Consultor (INÍCIO)
                "84170", // APOLLO OS - Consulta Pendências / Aprov. Consultor (FIM)
                "91140", // APOLLO OS - Devolução de Pós no Serviço Online (INÍCIO)
                "84280", // APOLLO OS - Devolução de Pós no Serviço Online (FIM)
                "70260", // APOLLO OS - Exclui Item Avulso na Faturada
                "93850", //	APOLLO OS - Garantia REST (INÍCIO)
                "82312", //	APOLLO OS - Garantia REST (FIM)
                "99080", // APOLLO OS - Grupo de Garantia
                "84290", // APOLLO OS - Grupo MO C/ Contrato X Modelo de IPCC (INÍCIO)
                "70730", // APOLLO OS - Grupo MO C/ Contrato X Modelo de IPCC (FIM)
                "70710", // APOLLO OS - Interface Oficina/Serviço Online
                "70810", // APOLLO OS - Log Integração Via WS Montadoras (INÍCIO)
                "91120", // APOLLO OS - Log Integração Via WS Montadoras (FIM)
                "230706", // APOLLO OS - ObsOS - Novo tipo MONTADORA (INÍCIO)
                "70200", // APOLLO OS - OS - Exclusão
                "70100", // APOLLO OS - OS - Orçamento (Separar histórico dos processos)
                "55910", // APOLLO OS - Parâmetros Ordem de Servico
                "89110", // APOLLO OS - Processo Reabertura Garantia (INÍCIO)
                "71030", // APOLLO OS - Processo Reabertura Garantia (FIM)
                "96230", // APOLLO OS - Processos por Montadoras (INÍCIO)
                "82100", // APOLLO OS - Processos por Montadoras (FIM)
                "89120", // APOLLO OS - Referência Transportadora/ Rastreio
                "93400", // APOLLO OS - Relatorio Analítico de Garantia
                "93460", // APOLLO OS - Relatorio Sintetico de Garantia
                "96240", // APOLLO OS - Revisão (INÍCIO)
                "84120", // APOLLO OS - Revisão (FIM)
                "71014", // APOLLO OS - Revisão Múltipla - BM (INÍCIO)
                "230555", // APOLLO OS - Revisão Múltipla - BM (FIM)
                "82354", // APOLLO OS - Revisão Múltipla - PM (INÍCIO)
                "96210", // APOLLO OS - Revisão Múltipla - PM (FIM)
                "70520", // APOLLO OS – Cadastro Auxiliar de OS
                "70720", // APOLLO OS – OS – Aceitar Sugestão (INÍCIO)
                "71040", // APOLLO OS – OS – Aceitar Sugestão(FIM)
                "71520", // APOLLO OS – Parâmetros de Ordem de Serviço
                "86110", // APOLLO OS – Verifica Se Pedido Faturado Tem se Pós Pendente
                "86050", // APOLLO OS – Verifica se para Determinado Tempo Pré-definido existe OS Pendente
                "84150", // APOLLO OS- Cadastro Taxa por Modelo X Tempo
                "70805", // APOLLO OS- Consistencias – Montadora (INÍCIO)
                "84155", // APOLLO OS- Consistencias – Montadora (FIM)
                "96120", // APOLLO OS- Devolução e Retorno de POs
                "230711", // APOLLO OS - ObsOS - Novo tipo MONTADORA (FIM)
                "234000", // APOLLO - Cadastro de Item de Despesa (Na partes velha do sistema existe na área de Veículo)
                "86140", // APOLLO NF-E - Sumário de Fatura
                "233982", // APOLLO -Sugestao Tipo Servico
                "233983", // APOLLO -Autoconfiguraçao
                "230478", // APOLLO OS- Aprovação - WEB (INÍCIO)
                "93910", // Automarket - Importação de Telefone de Cliente
                "20700", // Automarket - Importação de Telefone de Cliente
                "93900", // Automarket - Processo
                "20990", // Automarket - Processo
                "82800", // bdBasico_FATRep_FATVeicTransfCategoria
                "71035", // Transf. O.S Revisão Sep. X Ped - Auto
                "20800", // Transf. O.S Revisão Sep. X Ped
                "232900", // Gestão da Revisão Programada [Planejamento]
                "20100", // Veículos - Cálculo de OS
                "20400", // Oficina - Aprovação de OS - WEB
                "20923", // Oficina - Módulo Integração Montadora (INÍCIO)
                "20940", // Oficina - Módulo Integração Montadora (FIM)
                "70640", // OFI - Faturamento de Serviços Junto de OS
                "70652", // OFI - Faturamento de Serviços Junto de OS
                "70585", // OFI - Movimentação de Estoque com Referência de OFI
                "70530", // OFI - Cálculo de Peça Taxa Peça
                "70925", // OFI - Gestão e Geração de Documentação
                "70890",
                "89080", // OFI - Programa de Revendas
                "70420", // OFI - Cadastro de Selos
                "20210", // Combustível - Contratos
                "20020", // Combustível - Módulo Gestor
                "71470", // OFI – OS – Diagnóstico Master
                "320001", // Oficina - Módulo Integração Montadora (INÍCIO)
                "45149" //APOLLO OS- Plano MO (INÍCIO)

            }.Where(m => menusLiberados.Contains(m)).ToList();

            return retorno;
        }

        /// <summary>
        /// The order matters here. The Autoshop-only blocks are added first and the web-only ids
        /// are removed afterwards, so a menu in both lists ends up unblocked.
        /// </summary>
        private static void ProcessaMenusNaoLiberadosAutoshop(List<String> menusNaoLiberados)
        {
            menusNaoLiberados.AddRange(MenusNaoLiberadosAutoshop());
            //Retirando Menus que devem ser liberados somente para WEB
            foreach (String menu in MenusLiberadosSomenteWebAutoshop())
            {
                menusNaoLiberados.RemoveAll(x => x == menu);
            }
        }

        private static List<String> MenusNaoLiberadosAutoshop()
        {
            return new List<String>
            {
                "82201", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora MONTADORA + REVISPLAN
                "82202", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora MONTADORA
                "82203", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora QUERIA_REPROV
                "82204", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora QUERIA_REPROV + REVISPLAN
                "82205", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora QUERIA_REPROV + REVISPLAN + MONTADORA
                "82206", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN + REVISPLAN
                "82207", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN + REVISPLAN + MONTADORA
                "82208", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN_OFI + REVISPLAN
                "82209", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN_OFI + REVISPLAN + MONTADORA
                "82210", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN_RET + REVISPLAN + MONTADORA
                "82212", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN_RET_OFI + REVISPLAN + MONTADORA
                "82213", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN_SEGURADORA_OFI + REVISPLAN
                "82214", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN_SEGURADORA_OFI + REVISPLAN + MONTADORA
                "82218", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN_SEGURADORA_OFI + REVISPLAN + SABADO
                "82219", // (INÍCIO) Apollo OS - OS - ObsOS - Novo tipo -	APOLLO - Montadora SOLIC_REVISPLAN_SEGURADORA_OFI + SABADO
                "56980", // Impressão da Ordem de Serviço por Eventos
                "99217" // Sugestão de Tipo de Serviço nas Ordens de Serviços
            };
        }

        private static List<String> MenusLiberadosSomenteWebAutoshop()
        {
            return new List<String>
            {
                "81000", //Cadastro de Montadora
                "83100", // APOLLO 2 - Crédito Reduzido - Cadastro Grupo de Mobilidade (FIM)
                "89060", // APOLLO OS - Aprovação de Garantia (FIM)
                "15150" // APOLLO CRM - Cadastro Indicadores Fabricantes x Montadoras
            };
        }

        /// <summary>
        /// Returns a parenthesised SQL list of the menus that may be forced to MelveLin: those that
        /// are released, not "FIXO", and in the not-released list. If none qualify, the result is
        /// "()".
        /// </summary>
        internal static String ReferenciaInMenusPermiteForcarMelveLin()
        {
            var menus = new UsuariosModulo().MenusLiberados();
            var menusNaoLiberados = MenusNaoLiberados();
            return $"({string.Join(", ", menus.Where(m => m.rota != "FIXO" && menusNaoLiberados.Contains(m.menu)).Select(m => m.menu))})";
        }

        public List<MenuUsuario> MenusLiberadosWEB(int? empresa = null, int? revenda = null, int? usuario = null, int? menuPai = null, bool isAutoshop = false)
        {
            // A null empresa or revenda is stored as 0.
            this.empresa = empresa == null ? 0 : empresa;
            this.revenda = revenda == null ? 0 : revenda.Value;
            // Starts from all released menus and removes the blocked ones. A user's explicit
            // releases shrink the block list first.
            List<MenuUsuario> menusParaLiberar = MenusLiberados(menuPai ?? 0, null, false);
            // retira os menus não Liberados
            List<String> menusNaoLiberados = MenusNaoLiberados();

            if (isAutoshop)
            {
                ProcessaMenusNaoLiberadosAutoshop(menusNaoLiberados);
            }

            // The per-user exemption applies only when empresa, revenda and usuario are all given.
            // Rows with PRIVILEGIO 'L' are menus forced to MelveLin for that user, so they stay
            // visible.
            if (empresa != null && revenda != null && usuario != null)
            {
                var querySQL = $"SELECT MENU FROM GER_USUARIO_MENU WHERE EMPRESA = {empresa.Value} AND REVENDA = {revenda.Value} AND USUARIO = {usuario.Value} AND PRIVILEGIO = 'L'";

                DataSet ds = Conexao.GetInstance().GetData(querySQL);
                // Duplicates in the block list are harmless because both lists are cleaned with
                // RemoveAll.
                if (ds != null)
                {
                    foreach (System.Data.DataRow menu in ds.Tables[0].Rows)
                        menusNaoLiberados.RemoveAll(x => x == menu[0].ToString());
                }
            }

            foreach (String menu in menusNaoLiberados)
            {
                menusParaLiberar.RemoveAll(x => x.menu == menu);
            }

            return menusParaLiberar;
        }

        /// <summary>
        /// Produces a comma-separated id list with no spaces, for example "100,200". It returns an
        /// empty string when nothing is released.
        /// </summary>
        public string ExtraiMenusLiberadosWEB(int? empresa = null, int? revenda = null, int? usuario = null)
        {
            List<MenuUsuario> menusParaLiberar = MenusLiberadosWEB(empresa, revenda, usuario);

            // Sorting is by the string id, so "100" sorts before "20".
            menusParaLiberar = menusParaLiberar.OrderBy(x => x.menu).ToList();

            string sqlFilter = "";
            for (int i = 0; i < menusParaLiberar.Count; i++)
                sqlFilter += menusParaLiberar[i].menu + ",";

            if (sqlFilter.Length > 0)
                sqlFilter = sqlFilter.Substring(0, (sqlFilter.Length - 1));

            return sqlFilter;
        }

        /// <summary>
        /// PRIVILEGIO 'L' forces the menu to MelveLin, and 'T' sets it back. Only forcing is
        /// checked against MenusNaoLiberados, and an unlisted menu is rejected with status 412.
        /// </summary>
        public string AtualizaPrivilegioMenu(GerUsuarioMenu dadosUsuario, bool forcaUsoMelveLin)
        {
            empresa = dadosUsuario.Empresa;

            var privilegio = forcaUsoMelveLin ? "L" : "T";

            if (forcaUsoMelveLin && string.IsNullOrEmpty(MenusNaoLiberados().Find(x => x == dadosUsuario.Menu.ToString())))
                throw new BeltaroException($"O menu {dadosUsuario.Menu} não está disponível para configuração forçada no MelveLin!", "", null, 412, "", null);

            var query = $@"UPDATE GER_USUARIO_MENU SET PRIVILEGIO = '{privilegio}' WHERE
                            EMPRESA = {dadosUsuario.Empresa} AND REVENDA = {dadosUsuario.Revenda} 
                            AND USUARIO = {dadosUsuario.Usuario} AND MENU = {dadosUsuario.Menu}";

            // ManipulasiData returns the affected row count. Zero rows means no GER_USUARIO_MENU
            // entry matched, and that also ends in a 412 exception.
            if (Conexao.GetInstance().ManipulasiData(query) > 0)
                return string.Format("{0} alterado com sucesso!", "Menu");

            throw new BeltaroException("Não foi possível atualizar o menu solicitado. Confirme os dados informados!", "", null, 412, "", null);
        }

        public void CriarUsuarioParcial(int empresa, int revenda, UsuarioParcialRequest usuarioParcial)
        {
            // The new user id comes from BuscaProximoNumero on GER_USUARIO.USUARIO.
            var codUsuario = funcoesGerais.BuscaProximoNumero(1, 1, "GER_USUARIO", "USUARIO", 1);
            // An empty name is stored as NULL, and any other name is stored in upper case. Login
            // is upper-cased without a null check, so a null Login throws here.
            var nome = string.IsNullOrEmpty(usuarioParcial.Nome) ? null : usuarioParcial.Nome.ToUpper();

            // The user is created with STATUS 'U', ATIVO 'S', and zero for both message interval
            // and allowed discount.
            var queryInsert = @"INSERT INTO GER_USUARIO (USUARIO, LOGIN, NOME, SENHA,STATUS, INTERVALO_MSG, PCTDESC_PERMITIDO, ATIVO) VALUES(:usuario, :login, :nome, '=@JFL','U', 0, 0, 'S')";
            var parametersInsert = new
            {
                usuario = codUsuario,
                login = usuarioParcial.Login.ToUpper(),
                nome
            };
            Conexao.GetInstance().Execute(queryInsert, parametersInsert);
        }
    }
}
