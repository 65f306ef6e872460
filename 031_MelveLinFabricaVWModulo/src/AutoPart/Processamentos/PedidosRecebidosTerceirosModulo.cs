/*
 * Generates the records of items received from third parties for the AutoPart routine, and backs
 * its screen. ExecutaGeracaoPedidosRecebidosTerceiros first checks the period with
 * ValidaDatasRequest. InicializaConsultaPedidos then builds the parameters and the dealership
 * filter, ExecutaConsulta reads the items of finalized entry movements, and one
 * VWB_PEDIDO_TERCEIRO row is inserted or updated per item. PedidosRecebidosVwModulo also calls the
 * two static methods, so any change to them affects both routines. SelRegistroRevendaVwb chooses
 * the SQL for the dealership selector, and RetornaSelRegistroVwPedidoTerceiro configures and runs
 * that selector.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Data;

using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Fabrica.VW.Modulos;

namespace MelveLin.Fabrica.VW.Modulo.AutoPart.Processamentos
{
    public class PedidosRecebidosTerceirosModulo : BaseModulo
    {
        /// <summary>
        /// The group check and the AutoPart check are independent. A branch of a group can
        /// therefore get FecharTela and disabled buttons at the same time, and dates are filled
        /// only when the screen is not closed.
        /// </summary>
        public InicializaTelaPedidosRecebidosTerceirosResult InicializaTelaPedidosRecebidosTerceiros(
            int empresa, 
            int revenda, 
            int usuario)
        {          
            // The value is compared to "S" below; any other value, null included, disables the
            // screen's buttons.
            var autoPartAtivo = new VwbParametroModulo().ObterCampo<string>("AUTOPART", empresa, revenda);

            var modProjeto = new ProjetoAtivoGerProjetoModulo(empresa, revenda, usuario);
            var result = new InicializaTelaPedidosRecebidosTerceirosResult();

            var grupo = modProjeto.RevendaPertenceGrupoEconomico(empresa);
            // Only a branch ("ttrEmpresaFilial") of an economic group is turned away. A matrix, or
            // a dealership outside any group, goes on to get the default period.
            if (modProjeto.UtilizaGrupoEconomico() && grupo.RevendaAtualGrupoEconomico == "ttrEmpresaFilial")
            {
                result.FecharTela = true;
                result.Mensagem =
                    $"Esta revenda faz parte de um Grupo Econômico. \\r\\n A geração dos dados deve ser relizada na revenda Matriz [{grupo.MatrizGrupoEconomico}]  ";
            }
            else
            {
                result.DataInicial = DateTime.Now.PrimeiroDia();
                result.DataFinal = DateTime.Now.UltimoDia();
            }

            if (autoPartAtivo != "S")
            {
                result.DesbilitarBotoesTela = true;
                result.MensagemLog = this.ProcessaAtencao("Autopart não liberado para uso nesta revenda.");
            }

            // The user's permission for function 284 decides whether the dealership selector is
            // enabled.
            result.HabilitaSelRegistroEmpresaRevenda =
                new FuncoesGerais().PermissaoFuncao(usuario, 284, null);

            return result;
        }

        /// <summary>
        /// Gives warnings the form ATENÇÃO: [message] for the screen log.
        /// </summary>
        private string ProcessaAtencao(string mensagem)
        {
            return "ATENÇÃO: [" + mensagem + "]";
        }

        /// <summary>
        /// Validation runs before the query, so an invalid period raises BeltaroException and
        /// nothing is written. Both the empty branch and the processing branch end with the
        /// completion line.
        /// </summary>
        public string ExecutaGeracaoPedidosRecebidosTerceiros(ExecutaGeracaoPedidosRequest request)
        {
            ValidaDatasRequest(request);

            var listaPedidosParaExecutar = ExecutaConsulta(request);

            if (!listaPedidosParaExecutar.Any())
            {
                return this.ProcessaAtencao("Nenhum pedido recebido de terceiros no período informado") + Environment.NewLine  + "*** GERAÇÃO DE PEDIDOS RECEBIDOS DE TERCEIROS CONCLUÍDA ***";
            }

            return ProcessaPedidosTerceiros(listaPedidosParaExecutar);
        }

        /// <summary>
        /// Both failures throw BeltaroException with code 412. The span uses AddMonths, so an
        /// initial date on day 15 allows a final date up to day 15 of the next month. An initial
        /// date on the 31st before a 30-day month allows only up to the 30th. Times of day still
        /// count here, because truncation to Date happens later, in InicializaConsultaPedidos.
        /// </summary>
        public static void ValidaDatasRequest(ExecutaGeracaoPedidosRequest request)
        {
            if (request.DataInicial > request.DataFinal)
            {
                throw new BeltaroException("Data final inferior a data inicial informada.", null, 412, "", null);
            }

            if (request.DataFinal > request.DataInicial.AddMonths(1))
            {
                throw new BeltaroException("Mês da Data Final deve ser no máximo o mês seguinte da Data Inicial.", null, 412, "", null);
            }
        }

        /// <summary>
        /// ExistePedido is null when the left join found no VWB_PEDIDO_TERCEIRO row for the item's
        /// key, and then the item is inserted. Otherwise the stored row gets its quantity and
        /// document date replaced under the same key. Running the same period again refreshes rows
        /// instead of duplicating them.
        /// </summary>
        private string ProcessaPedidosTerceiros(List<PedidosTerceirosParaExecutarModel> listaPedidos)
        {
            VwbPedidoTerceiroModulo modVwbPedidoTerceiro = new VwbPedidoTerceiroModulo();

            foreach (PedidosTerceirosParaExecutarModel pedido in listaPedidos)
            {
                long qtde = pedido.Quantidade;

                if (!pedido.ExistePedido.HasValue)
                {
                    VwbPedidoTerceiroModel vwbPedidoTerceiro = new VwbPedidoTerceiroModel()
                    {
                        Empresa = pedido.Empresa,
                        Revenda = pedido.Revenda,
                        NumeroNotaFiscal = pedido.NumeroNotaFiscal,
                        SerieNotaFiscal = pedido.SerieNotaFiscal,
                        TipoTransacao = pedido.TipoTransacao,
                        Contador = pedido.Contador,
                        Ordem = pedido.Ordem,
                        QtdItem = (int)qtde,
                        DtaDocumento = pedido.DtaEntradaSaida.Date,
                        Incluido = 'S',
                    };

                    modVwbPedidoTerceiro.CriaRegistroVwbPedidoTerceiro(vwbPedidoTerceiro, null);
                }
                else
                {
                    VwbPedidoTerceiroBaseModel vwbPedidoTerceiroBase = new VwbPedidoTerceiroBaseModel()
                    {
                        Empresa = pedido.Empresa,
                        Revenda = pedido.Revenda,
                        NumeroNotaFiscal = pedido.NumeroNotaFiscal,
                        SerieNotaFiscal = pedido.SerieNotaFiscal,
                        TipoTransacao = pedido.TipoTransacao,
                        Contador = pedido.Contador,
                        Ordem = pedido.Ordem,
                    };

                    // The existing row is read first so that fields other than QtdItem and
                    // DtaDocumento keep their stored values in the update.
                    VwbPedidoTerceiroModel registro = modVwbPedidoTerceiro.ObterRegistroVwbPedidoTerceiro(vwbPedidoTerceiroBase, null);
                    registro.QtdItem = (int)qtde;
                    registro.DtaDocumento = pedido.DtaEntradaSaida.Date;

                    modVwbPedidoTerceiro.AlteraRegistroVwbPedidoTerceiro(registro, vwbPedidoTerceiroBase, null);
                }
            }

            return Environment.NewLine + "*** GERAÇÃO DE PEDIDOS RECEBIDOS DE TERCEIROS CONCLUÍDA ***";
        }

        /// <summary>
        /// Selects the items of movements with status 'F', transaction type 'E' and a source whose
        /// TIPO_FONTE is not zero, within the period and the dealership filter. PT.EMPRESA becomes
        /// ExistePedido, which is null unless a VWB_PEDIDO_TERCEIRO row matches on all seven key
        /// columns. Rows are ordered by empresa, revenda, invoice number, series and transaction
        /// type.
        /// </summary>
        private List<PedidosTerceirosParaExecutarModel> ExecutaConsulta(ExecutaGeracaoPedidosRequest request)
        {
            InicializaConsultaPedidos(request, out ExpandoObject parametros, out StringBuilder sqlBuilder, out StringBuilder sqlBuilder2);

            var sql = new StringBuilder();

            sql.Append($@"select MC.EMPRESA Empresa, 
                            MC.REVENDA Revenda, 
                            MI.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                            MI.SERIE_NOTA_FISCAL SerieNotaFiscal,
                            MI.TIPO_TRANSACAO TipoTransacao,
                            MI.CONTADOR Contador,
                            MI.ORDEM Ordem,
                            MI.QUANTIDADE Quantidade,
                            MC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
                            PT.EMPRESA ExistePedido
                      from               FAT_MOVIMENTO_CAPA MC
                        inner join       FAT_TIPO_TRANSACAO TT
                          on (MC.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO)
                         INNER JOIN FAT_FONTE FF ON (FF.FONTE = MC.FONTE
                                                     AND FF.TIPO_FONTE <> 0 )
                        inner join       FAT_MOVIMENTO_ITEM MI
                          on (MC.EMPRESA            = MI.EMPRESA
                          and MC.REVENDA            = MI.REVENDA
                          and MC.NUMERO_NOTA_FISCAL = MI.NUMERO_NOTA_FISCAL
                          and MC.SERIE_NOTA_FISCAL  = MI.SERIE_NOTA_FISCAL
                          and MC.TIPO_TRANSACAO     = MI.TIPO_TRANSACAO
                          and MC.CONTADOR           = MI.CONTADOR)
                        left outer join  VWB_PEDIDO_TERCEIRO PT
                          on (MI.EMPRESA            = PT.EMPRESA
                          and MI.REVENDA            = PT.REVENDA
                          and MI.NUMERO_NOTA_FISCAL = PT.NUMERO_NOTA_FISCAL
                          and MI.SERIE_NOTA_FISCAL  = PT.SERIE_NOTA_FISCAL
                          and MI.TIPO_TRANSACAO     = PT.TIPO_TRANSACAO
                          and MI.CONTADOR           = PT.CONTADOR
                          and MI.ORDEM              = PT.ORDEM)
                      where TT.TIPO        = 'E'
                        and MC.STATUS = 'F'
                        and MC.DTA_ENTRADA_SAIDA between :DataInicial
                                                 and     :DataFinal
                      {sqlBuilder.ToString()}
                     order by 1, 2, 3, 4, 5");

            var listaDados = base.DbContext.ObterLista<PedidosTerceirosParaExecutarModel>(sql.ToString(), parametros);

            return listaDados;
        }

        /// <summary>
        /// Changes the request itself: its dates are cut to midnight, so the query compares whole
        /// days. Callers receive parametros and the filter text in sqlBuilder, which they append to
        /// their own WHERE clause.
        /// </summary>
        public static void InicializaConsultaPedidos(ExecutaGeracaoPedidosRequest request,
                                                     out ExpandoObject parametros,
                                                     out StringBuilder sqlBuilder,
                                                     out StringBuilder sqlBuilder2)
        {
            request.DataInicial = request.DataInicial.Date;
            request.DataFinal = request.DataFinal.Date;

            // Must come after the truncation above; otherwise the parameters would carry the
            // original times.
            parametros = CNPUtils.GetExpandibleObject(request);

            sqlBuilder = new StringBuilder();
            sqlBuilder2 = new StringBuilder();

            // With a dealership list, the IN clause is used and its parameters are added to the
            // request's. Without one, the query is limited to the request's single Empresa/Revenda.
            if (!String.IsNullOrEmpty(request.EmpresaRevenda))
            {
                SqlEmpresaRevendaResult clausulaIN = CNPUtils.GetSqlInClauseEmpresaRevenda(request.EmpresaRevenda, "MC.EMPRESA", "MC.REVENDA", parametros);
                sqlBuilder.Append($" and (  {clausulaIN.Command}  ) ");

                parametros = clausulaIN.Parameter;
            }
            else
            {
                sqlBuilder.Append(" and MC.EMPRESA = :Empresa ");
                sqlBuilder.Append(" and MC.REVENDA = :Revenda ");
            }
        }


        /// <summary>
        /// For a matrix or branch of an economic group, the list is limited to that group's
        /// dealerships under the filter's Empresa. In every other case BuscaEmpresaRevendaUsuario
        /// picks the query by user. Menu 45150 goes along for the :Menu placeholder.
        /// </summary>
        public SelRegistro SelRegistroRevendaVwb(SelRegistroVwPedidoTerceiroModel filtro)
        {
            var modProjeto = new ProjetoAtivoGerProjetoModulo(filtro.Empresa, filtro.Revenda, filtro.Usuario);

            var grupo = modProjeto.RevendaPertenceGrupoEconomico(filtro.Empresa);
            string sql;
            if (modProjeto.UtilizaGrupoEconomico())
            {
                if (grupo.RevendaAtualGrupoEconomico == "ttrEmpresaMatriz" || grupo.RevendaAtualGrupoEconomico == "ttrEmpresaFilial")
                {
                    // The matrix value, reduced by ExtrairDepoisDoPonto, is joined with the branch
                    // list from AjustaRevendas. The result is written directly into the IN clause,
                    // so both parts must yield plain revenda numbers separated by commas.
                    var revendas =
                        grupo.MatrizGrupoEconomico.ExtrairDepoisDoPonto() +
                        "," +
                        grupo.FiliaisGrupoEconomico.AjustaRevendas();

                    sql = @"SELECT GR.EMPRESA Empresa,
                                    GR.REVENDA Revenda,
                                    GR.RAZAO_SOCIAL NomeFantasia
                            FROM GER_REVENDA GR 
                              WHERE EMPRESA = :Empresa AND 
                              REVENDA IN ( " + revendas + " )";
                }
                else
                {
                    sql = BuscaEmpresaRevendaUsuario(filtro.Usuario);
                }
            }
            else
            {
                sql = BuscaEmpresaRevendaUsuario(filtro.Usuario);
            }

            return RetornaSelRegistroVwPedidoTerceiro(new SelRegistroVwPedidoTerceiroModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda, Usuario = filtro.Usuario }, sql, 45150);
        }

        /// <summary>
        /// An empty or null consulta falls back to every dealership with AUTOPART = 'S'. The
        /// parameters offer Empresa, Usuario and Menu, which covers every placeholder in the
        /// queries this class builds; Revenda is not passed. execute() is called before the
        /// selector is returned.
        /// </summary>
        public SelRegistro RetornaSelRegistroVwPedidoTerceiro(SelRegistroVwPedidoTerceiroModel pFiltro, string consulta, int menu)
        {
            string sql;
            if (string.IsNullOrEmpty(consulta))
            {
                sql = @"SELECT GR.EMPRESA Empresa, 
								GR.REVENDA Revenda,
								GR.RAZAO_SOCIAL NomeFantasia
					    FROM GER_REVENDA GR 
					    LEFT JOIN VWB_PARAMETRO VP ON    
					        (VP.EMPRESA = GR.EMPRESA AND 
					         VP.REVENDA = GR.REVENDA)    
					   WHERE GR.EMPRESA IS NOT NULL      
					    AND VP.AUTOPART = 'S'
					    AND VP.AUTOPART IS NOT NULL 
					   ORDER BY GR.EMPRESA, GR.REVENDA";
            }
            else
            {
                sql = consulta;
            }

            SelRegistro comp = new SelRegistro();
            comp.fChaveTipoString = false;
            // The key is the Empresa;Revenda pair, with '.' set between fields and ',' between
            // records for the multiple choice.
            comp.fCampoChave = "Empresa;Revenda";
            comp.fCampoDescricao = "Nome Fantasia";
            comp.fSeparadorCampo = ".";
            comp.fSeparadorRegistro = ",";
            comp.fCommandText = sql;
            comp.Colunas = new string[3] { "Empresa", "Revenda", "Nome Fantasia" };
            comp.fIndice = 0;
            comp.fMultiplaEscolha = true;
            comp.Parameters = new
            {
                Empresa = pFiltro.Empresa,
                Usuario = pFiltro.Usuario,
                Menu = menu
            };
            comp.execute();

            return comp;
        }

        /// <summary>
        /// A user of 0, or one whose group from BuscaGrupo is 0, gets every AutoPart dealership;
        /// BuscaGrupo is skipped when usuario is 0. Any other user gets only the dealerships that
        /// GER_USUARIO_MENU grants for the given menu.
        /// </summary>
        private string BuscaEmpresaRevendaUsuario(int usuario)
        {
            if (usuario == 0 || BuscaGrupo(usuario) == 0)
            {
                return @"select GR.EMPRESA Empresa,
                                   GR.REVENDA Revenda,
                                   GR.RAZAO_SOCIAL NomeFantasia
                       from GER_REVENDA GR 
                       left join VWB_PARAMETRO VP ON    
                          (VP.EMPRESA = GR.EMPRESA and 
                           VP.REVENDA = GR.REVENDA)    
                     where GR.EMPRESA IS NOT NULL      
                      and VP.AUTOPART = 'S'
                      and VP.AUTOPART IS NOT NULL 
                      order by  GR.EMPRESA, GR.REVENDA";
            }

            return @"select GR.EMPRESA Empresa,
                                GR.REVENDA Revenda, 
                                GR.RAZAO_SOCIAL NomeFantasia
                from GER_REVENDA GR, GER_USUARIO_MENU GMU  
                left join VWB_PARAMETRO VP ON    
                   (VP.EMPRESA = GMU.EMPRESA and 
                    VP.REVENDA = GMU.REVENDA)    
              where GR.EMPRESA IS NOT NULL      
               and VP.AUTOPART = 'S'
               and VP.AUTOPART IS NOT NULL 
               and GMU.USUARIO = :Usuario
               and GMU.MENU    = :Menu
               and GR.EMPRESA  = GMU.EMPRESA   
               and GR.REVENDA  = GMU.REVENDA  
              order by GR.EMPRESA, GR.REVENDA";
        }

        private int BuscaGrupo(int usuario)
        {
            return new GerUsuarioModulo().RetornaGrupoUsuario(usuario);
        }

        /// <summary>
        /// Only converts the log text to UTF-8 bytes for the caller; nothing is written here.
        /// </summary>
        public Byte[] SalvarLog(SalvaLogRequest request)
        {
            Byte[] result = Encoding.UTF8.GetBytes(request.LogParaSalvar);

            return result;
        }
    }
}
