/*
 * Builds and runs the queries behind a salesperson agenda screen: the activity filter options, the
 * users a caller may pick, the agenda rows, and the overdue-delivery check with its warning.
 * ObterAgendasVendedor assembles one SQL string in stages: a shared select and from block, a WHERE
 * that depends on TipoAgenda, and, for some activity filters, a UNION with a second branch over
 * 'RCP'/'PRO' activities. The status string from UsuariosModulo decides whether rows are limited
 * to the logged user. For "U" and "G" users, AgendaEntregaEmAtraso runs first and can replace the
 * chosen filters with overdue 'ENT' activities from the last six months. The same private query
 * supplies the row color codes and the message returned by VendedorComAgendaEntregaEmAtraso.
 */
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Requests.CRM.Compartilhado;
using MelveLin.DTO.Results.CRM.Compartilhado;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.Utils.Geral;
using System.Diagnostics;
using System.Net;
using System;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public class AgendaVendedorModulo : BaseModulo
    {
        /// <summary>
        /// Read once from ConexaoDat in the constructor and passed to every CNPUtils.DataHoraPSql
        /// call, which formats the date literals placed into the SQL text.
        /// </summary>
        private string BancoDados { get; set; }

        /// <summary>
        /// Each instance creates its own helper modules: usuariosModulo supplies the status string
        /// that drives the filtering, and fatVendedorModulo supplies the list of selectable users.
        /// </summary>
        private readonly UsuariosModulo usuariosModulo = new UsuariosModulo();
        private readonly FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();

        public AgendaVendedorModulo()
        {
            this.BancoDados = ConexaoDat.BancoDados;
        }

        public List<AgendaVendedorModel> ObterAtividades()
        {
            return new List<AgendaVendedorModel>
            {
                new AgendaVendedorModel(0, "TODOS"),
                new AgendaVendedorModel(1, "QUALIFICAÇÃO"),
                new AgendaVendedorModel(2, "APRESENTAÇÃO DO PRODUTO"),
                new AgendaVendedorModel(3, "TEST-DRIVE"),
                new AgendaVendedorModel(4, "NEGOCIAÇÃO"),
                new AgendaVendedorModel(5, "LIBERAÇÃO"),
                new AgendaVendedorModel(6, "ENTREGA"),
                new AgendaVendedorModel(7, "ACOMPANHAMENTO"),
                new AgendaVendedorModel(8, "FOLLOW UP"),
                new AgendaVendedorModel(9, "COLABORAÇÃO DE VENDAS E POS-VENDAS"),
                new AgendaVendedorModel(10, "RECEPÇÃO DE BOAS-VINDAS"),
                new AgendaVendedorModel(11, "CONFIRMAÇÃO DE ENTREGA"),
                new AgendaVendedorModel(12, "RECEPÇÃO/PROSPECÇÃO"),
            };
        }

        public AgendaUsuariosResponse ObterUsuariosAgenda(int empresa, int revenda, int usuario)
        {
            AgendaUsuariosResponse result = new AgendaUsuariosResponse();

            string statusUsuario = this.usuariosModulo.ObterStatusUsuario(usuario, null);
            // Every status other than "U", including null, counts as permission to choose a user.
            result.PermiteSelecionarUsuario = statusUsuario != "U";
            result.AgendaUsuarios = this.fatVendedorModulo.ObterUsuarioVendedores(
                empresa,
                revenda,
                result.PermiteSelecionarUsuario ? -1 : usuario
            );

            // The -1 sentinel matches ObterAgendasVendedor, where Usuario -1 adds no user
            // restriction.
            if (result.PermiteSelecionarUsuario)
                result.AgendaUsuarios.Insert(0, new FatVendedorUsuarioModel { Usuario = -1, Nome = "TODOS" });

            return result;
        }

        /// <summary>
        /// Filtros is modified in place in the overdue-delivery case (DataIni, DataFim and, for
        /// "G", Usuario), so the caller sees those values after return. alimentarCodigoCor adds a
        /// second query that fills CodigoCor on each row.
        /// </summary>
        public List<AgendasVendedorResult> ObterAgendasVendedor(AgendasVendedorRequest Filtros, bool alimentarCodigoCor = false)
        {
            // The starting where holds the join conditions for the comma-listed GER_USUARIO and
            // FAT_CLIENTE tables, plus company and dealer. Every branch appends to it, and it must
            // always end up after the from block, or those tables become an unconstrained cross
            // join.
            string cod_ativ_retorno = "",
                    where = $@" where CAC.USUARIO_ENCAMINHADO = GUR.USUARIO
                               and CAC.CLIENTE = CLI.CLIENTE
                               and CAC.EMPRESA = {Filtros.Empresa}
                               and CAC.REVENDA = {Filtros.Revenda} ",
                    complemento_hot = "",
                    select_hot = "";
            // isRecepcao turns on the UNION branch. isEntregaEmAtraso keeps the forced end date
            // (the current time) from being extended by UltimaHora.
            bool isRecepcao = false,
                    isEntregaEmAtraso = false;

            string statusUsuario = this.usuariosModulo.ObterStatusUsuario(Filtros.UsuarioLogado, null);

            // TipoAgenda 0 lists activities from CAC_ATIVIDADE, filtered by their scheduled
            // contact date.
            if (Filtros.TipoAgenda == 0)
            {
                // Each code is already quoted so the string can drop straight into an IN (...)
                // list. Every value outside 1 to 12 takes the default branch.
                switch (Filtros.TipoAtividade)
                {
                    case 1:
                        cod_ativ_retorno = "'QUA'";
                        break;
                    case 2:
                        cod_ativ_retorno = "'APR'";
                        break;
                    case 3:
                        cod_ativ_retorno = "'TDR'";
                        break;
                    case 4:
                        cod_ativ_retorno = "'NEG'";
                        break;
                    case 5:
                        cod_ativ_retorno = "'LIB'";
                        break;
                    case 6:
                        cod_ativ_retorno = "'ENT'";
                        break;
                    case 7:
                        cod_ativ_retorno = "'ACO'";
                        break;
                    case 8:
                        cod_ativ_retorno = "'FWP'";
                        break;
                    case 9:
                        cod_ativ_retorno = "'CVP'";
                        break;
                    case 10:
                        cod_ativ_retorno = "'RBV'";
                        break;
                    case 11:
                        cod_ativ_retorno = "'COE'";
                        break;
                    case 12:
                        // Only case 12 and the default set isRecepcao, so only these selections
                        // add the 'RCP'/'PRO' UNION branch.
                        cod_ativ_retorno = "'RCP', 'PRO'";
                        isRecepcao = true;
                        break;
                    default:
                        cod_ativ_retorno = "'QUA', 'APR', 'TDR', 'NEG', 'LIB', 'ENT', 'ACO', 'FWP', 'CVP', 'RBV', 'COE', 'RCP', 'PRO'";
                        isRecepcao = true;
                        break;
                }

                // For "U" and "G" users, an overdue delivery belonging to the logged user can
                // override the filters the caller chose.
                if (statusUsuario == "U" || statusUsuario == "G")
                {
                    // Uses the overdue query restricted to the logged user. Any non-empty result
                    // sets the flag.
                    isEntregaEmAtraso = this.AgendaEntregaEmAtraso(Filtros.Empresa, Filtros.Revenda, Filtros.UsuarioLogado).Count() > 0;

                    if (isEntregaEmAtraso)
                    {
                        if (statusUsuario == "U")
                        {
                            // A "U" user with an overdue delivery is forced onto 'ENT' activities
                            // from six months ago until now. Rows are also limited to temperatures
                            // 'P'/'F' ('NEGÓCIO FECHADO'/'FATURADO' in the CASE below) and
                            // NOVO_USADO 'N', and the UNION is dropped.
                            isRecepcao = false;
                            cod_ativ_retorno = "'ENT'";
                            Filtros.DataIni = DateTime.Now.AddMonths(-6);
                            Filtros.DataFim = DateTime.Now;
                            where += " and CF.TEMPERATURA in ('P', 'F') and CAC.NOVO_USADO = 'N' ";
                        }
                        else if (statusUsuario == "G" && (Filtros.GerenteEntregaEmAtraso ?? false))
                        {
                            // A "G" user gets the same override only when GerenteEntregaEmAtraso
                            // is true; null counts as false. Usuario is set to the logged user so
                            // the user filter below restricts rows to their own records. In every
                            // other case the flag is cleared and the normal filters apply.
                            isRecepcao = false;
                            Filtros.Usuario = Filtros.UsuarioLogado;
                            cod_ativ_retorno = "'ENT'";
                            Filtros.DataIni = DateTime.Now.AddMonths(-6);
                            Filtros.DataFim = DateTime.Now;
                            where += " and CF.TEMPERATURA in ('P', 'F') and CAC.NOVO_USADO = 'N' ";
                        }
                        else
                            isEntregaEmAtraso = false;
                    }
                }

                // select_hot copies where at this point, before the activity join and date range
                // are added. The UNION branch therefore has no date limit and joins activities
                // with STATUS 'R' and code 'RCP' or 'PRO' instead.
                select_hot = @$" inner join CAC_ATIVIDADE CA on (CA.EMPRESA = CF.EMPRESA
                                                        and CA.REVENDA = CF.REVENDA
                                                        and CA.FICHA = CF.FICHA
                                                        and CA.STATUS = 'R'
                                                        and CA.COD_ATIVIDADE in ('RCP', 'PRO'))" + where;

                where = $@" inner join CAC_ATIVIDADE CA on (CA.EMPRESA = CF.EMPRESA
                                                        and CA.REVENDA = CF.REVENDA
                                                        and CA.FICHA = CF.FICHA
                                                        and CA.STATUS = 'P'
                                                        and CA.ID_ATIVIDADE in (select MAX(CA2.ID_ATIVIDADE)
                                                                                  from CAC_ATIVIDADE CA2
                                                                                 where CA2.EMPRESA = CA.EMPRESA
                                                                                   and CA2.REVENDA = CA.REVENDA
                                                                                   and CA2.FICHA = CA.FICHA
                                                                                   and CA2.COD_ATIVIDADE in ({cod_ativ_retorno})
                                                                                 group by CA2.COD_ATIVIDADE)) " + where;

                // By now where starts with a join that keeps, per ficha, the highest ID_ATIVIDADE
                // for each selected code, and only if that activity has STATUS 'P'. A ficha can
                // yield one row per code. The date range applies only when both dates are present,
                // and the start goes through PrimeiraHora.
                if (Filtros.DataIni.HasValue)
                {
                    if (Filtros.DataFim.HasValue)
                    {
                        // Example: in the overdue case at 10:30, DataFim is used as 10:30.
                        // Otherwise DataFim goes through UltimaHora.
                        DateTime dataFim = isEntregaEmAtraso
                            ? Filtros.DataFim.Value
                            : Filtros.DataFim.Value.UltimaHora();

                        where += $@" and CA.DTA_CONTATO_AGENDADO between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} 
                                                                      and {CNPUtils.DataHoraPSql(dataFim, BancoDados)} ";
                    }
                }
                // The fragment is built once and appended to both halves of the UNION so they
                // share the same user restriction. "U" is always limited to the logged user.
                // Otherwise a null or -1 Usuario adds nothing, 0 means the logged user, and any
                // other value means that user.
                string usuario = "";

                if (statusUsuario == "U")
                {
                    usuario += $" and CAC.USUARIO_ENCAMINHADO = {Filtros.UsuarioLogado} ";
                }
                else if (Filtros.Usuario is not null && Filtros.Usuario != -1)
                {
                    if (Filtros.Usuario != 0)
                    {
                        usuario += $" and CAC.USUARIO_ENCAMINHADO = {Filtros.Usuario} ";
                    }
                    else
                    {
                        usuario += $" and CAC.USUARIO_ENCAMINHADO = {Filtros.UsuarioLogado} ";
                    }

                }
                where += usuario;
                select_hot += usuario;

                where += @" and not exists (select ID_ATIVIDADE
                                             from CAC_ATIVIDADE CA
                                            where CA.EMPRESA = CF.EMPRESA
                                              and CA.REVENDA = CF.REVENDA
                                              and CA.FICHA = CF.FICHA
                                              and CA.STATUS = 'P'
                                              and CA.COD_ATIVIDADE in ('EBR', 'RVN')) ";

                // The main where has just gained the exclusion of fichas holding an 'EBR' or 'RVN'
                // activity with STATUS 'P'. The UNION branch has no such exclusion. Instead it
                // keeps temperatures 'A','B','S' and requires the joined 'R' activity to be the
                // ficha's highest ID_ATIVIDADE.
                select_hot += @" and CF.TEMPERATURA in ('A','B','S')
                                       and not exists (select CA2.ID_ATIVIDADE
                                             from CAC_ATIVIDADE CA2
                                            where CA2.EMPRESA = CA.EMPRESA
                                              and CA2.REVENDA = CA.REVENDA
                                              and CA2.FICHA = CA.FICHA
                                              and CA2.ID_ATIVIDADE > CA.ID_ATIVIDADE) ";
                // select_hot ends the final SQL, so this ORDER BY sorts the whole UNION result.
                // Without the UNION, TipoAgenda 0 results have no ORDER BY.
                select_hot += " order by Previsao ";
            }
            else if (Filtros.TipoAgenda == 1)
            {
                // TipoAgenda 1 filters contacts by CAC.DTA_CONTATO and has no CA join, so the
                // select uses null activity columns. Any other TipoAgenda value keeps only the
                // base conditions.
                if (Filtros.DataIni.HasValue)
                {
                    if (Filtros.DataFim.HasValue)
                    {
                        where += $@" and CAC.DTA_CONTATO between {CNPUtils.DataHoraPSql(Filtros.DataIni.Value.PrimeiraHora(), BancoDados)} 
                                                                  and {CNPUtils.DataHoraPSql(Filtros.DataFim.Value.UltimaHora(), BancoDados)} ";
                    }
                }

                // Prefix match on the client name. Single quotes are doubled so the input stays
                // one SQL literal, and the whole pattern is passed through UPPER.
                if (!string.IsNullOrEmpty(Filtros.Cliente))
                {
                    where += @" and CLI.NOME like UPPER('" + Filtros.Cliente.Replace("'", "''") + "%')";
                }

                // A null, zero or negative Ficha or Proposta adds no condition.
                if ((Filtros.Ficha ?? 0) > 0)
                {
                    where += $" and CF.FICHA = {Filtros.Ficha}";
                }

                // Compares against the lowest proposal number of the contact, the same subquery
                // that fills the Proposta column.
                if ((Filtros.Proposta ?? 0) > 0)
                {
                    where += $@" and (select min(PROP.PROPOSTA)
                                                 from VEI_PROPOSTA PROP
                                                where PROP.EMPRESA = CAC.EMPRESA
                                                  and PROP.REVENDA = CAC.REVENDA
                                                  and PROP.CONTATO = CAC.CONTATO) = {Filtros.Proposta.Value}";
                }

                // Only "U" users are restricted here; this branch ignores Filtros.Usuario.
                if (statusUsuario == "U")
                {
                    where += $" and CAC.USUARIO_ENCAMINHADO = {Filtros.UsuarioLogado} ";
                }

                where += " order by CF.FICHA ";
            }

            // The shared column list is used for both UNION halves. Telephone and mobile get a
            // 3-character area code cast when the code is above 99, otherwise 2 characters. For
            // example, area code 11 with number 33334444 gives "11 33334444". DtaUltimoContato is
            // the latest DTA_CONTATO_REALIZADO across all of the ficha's activities.
            string sql = $@"  select CF.EMPRESA as Empresa,
	                                CF.REVENDA as Revenda,
	                                CAC.CONTATO as Contato,
                                    CLI.CLIENTE as Cliente,
                                    CLI.NOME as NomeCliente,
                                    GUR.NOME as Vendedor,
                                    CF.FICHA as Ficha,
                                    case CF.TEMPERATURA
                                        when 'A' then 'HOT'
                                        when 'B' then 'PROSPECT'
                                        when 'S' then 'INICIADO ATENDIMENTO'
                                        when 'D' then 'BUSCA E RESGATE'
                                        when 'E' then 'ENTREGUE'
                                        when 'F' then 'FATURADO'
                                        when 'I' then 'INATIVA'
                                        when 'K' then 'DESISTÊNCIA'
                                        when 'P' then 'NEGÓCIO FECHADO'
                                        when 'U' then 'FIRM ORDER'
                                        when 'X' then 'VENDA PERDIDA'
                                    end Potencial,
                                    (select min(PROP.PROPOSTA)
                                        from VEI_PROPOSTA PROP
                                        where PROP.EMPRESA = CAC.EMPRESA
                                        and PROP.REVENDA = CAC.REVENDA
                                        and PROP.CONTATO = CAC.CONTATO) as Proposta,
                                    CAC.DTA_CONTATO as DtaContato,
                                    COALESCE(MODELO.MODELO_INTERESSE, TAM.NOME_MODELO) as ModeloInteresse,
                                    CAC.DES_CONTATO as DesContato,
                                    CAC.EMAIL as Email,
                                    CAC.NOVO_USADO as NovoUsado,
                                    case when CLI.DDD_TELEFONE > 99
                                            then CAST(CLI.DDD_TELEFONE AS VARCHAR(3)) || CAST(' ' AS CHAR(1)) || CAST(CLI.TELEFONE AS VARCHAR(10))
                                            else CAST(CLI.DDD_TELEFONE AS VARCHAR(2)) || CAST(' ' AS CHAR(1)) || CAST(CLI.TELEFONE AS VARCHAR(10))
                                    end Telefone,
                                    case when CLI.DDD_CELULAR > 99
                                            then CAST(CLI.DDD_CELULAR AS VARCHAR(3)) || CAST(' ' AS CHAR(1)) || CAST(CLI.CELULAR AS VARCHAR(10))
                                            else CAST(CLI.DDD_CELULAR AS VARCHAR(2)) || CAST(' ' AS CHAR(1)) || CAST(CLI.CELULAR AS VARCHAR(10))
                                    end Celular,
                                    (select max (DTA_CONTATO_REALIZADO)
                                       from CAC_ATIVIDADE CA3
                                      where CA3.EMPRESA = CF.EMPRESA
                                        and CA3.REVENDA = CF.REVENDA
                                        and CA3.FICHA = CF.FICHA) as DtaUltimoContato, ";

            // Only TipoAgenda 0 joins the CA alias, so only it can read the activity columns.
            // Other types return nulls under the same names so the result shape is unchanged.
            // Codes without a WHEN are returned as they are.
            if (Filtros.TipoAgenda == 0)
            {
                sql += $@"   CASE CA.COD_ATIVIDADE
                                WHEN 'QUA' THEN 'QUALIFICAÇÃO'
                                WHEN 'APR' THEN 'APRESENTAÇÃO DO PRODUTO'
                                WHEN 'TDR' THEN 'TEST-DRIVE'
                                WHEN 'NEG' THEN 'NEGOCIAÇÃO'
                                WHEN 'LIB' THEN 'LIBERAÇÃO'
                                WHEN 'ENT' THEN 'ENTREGA'
                                WHEN 'ACO' THEN 'ACOMPANHAMENTO'
                                WHEN 'FWP' THEN 'FOLLOW UP'
                                WHEN 'CVP' THEN 'COLABORAÇÃO DE VENDAS E POS-VENDAS'
                                WHEN 'RBV' THEN 'RECEPÇÃO DE BOAS-VINDAS'
                                WHEN 'COE' THEN 'CONFIRMAÇÃO DE ENTREGA'
                                WHEN 'RCP' THEN 'RECEPÇÃO'
                                WHEN 'PRO' THEN 'PROSPECÇÃO'
                                ELSE CA.COD_ATIVIDADE
                            END Atividade, 
                            CA.DTA_CONTATO_AGENDADO as Previsao,
                            CA.OBSERVACAO as Comentario ";
            }
            else
            {
                sql += @"   null Atividade,
                            null Previsao,
                            null Comentario";
            }

            // CAC_INTERESSE is an inner join, so contacts without an interest row are left out.
            // The MODELO subquery takes the model from the proposal's vehicle, then the order,
            // then the interest. It falls back to the family description, and TAM.NOME_MODELO is
            // the last fallback in the select.
            sql += $@"  from GER_USUARIO GUR,
                            FAT_CLIENTE CLI, 
                            CAC_FICHA CF
                      inner join CAC_CONTATO CAC on (CAC.EMPRESA = CF.EMPRESA and CAC.REVENDA = CF.REVENDA and CAC.CONTATO = CF.CONTATO_PRINCIPAL)
                       INNER JOIN CAC_INTERESSE CI ON 
			                (CAC.EMPRESA = CI.EMPRESA 
				                AND CAC.REVENDA = CI.REVENDA 
				                AND CAC.CONTATO = CI.CONTATO)
		                LEFT JOIN TOY_AUTOMAKER_MODELOS TAM ON
			                (CAC.EMPRESA = TAM.EMPRESA
				                AND CAC.REVENDA = TAM.REVENDA
				                AND CI.CODIGO_MARCA = TAM.CODIGO_MARCA
				                AND CI.CODIGO_MODELO = TAM.CODIGO_MODELO) 
                       left join (select COALESCE(VM.DES_MODELO, VF.DES_FAMILIA) MODELO_INTERESSE,
                                         CF.EMPRESA,
                                         CF.REVENDA,
                                         CF.FICHA
                                    from CAC_FICHA CF
                                   inner join (select EMPRESA,
                                                      REVENDA,
                                                      CONTATO,
                                                      FAMILIA,
                                                      MODELO
                                                 from CAC_INTERESSE) CI on (CI.EMPRESA = CF.EMPRESA and CI.REVENDA = CF.REVENDA and CI.CONTATO = CF.CONTATO_PRINCIPAL)
                                    left join (select EMPRESA,
                                                      REVENDA,
                                                      PROPOSTA,
                                                      CONTATO,
                                                      VEICULO,
                                                      PEDIDO
                                                 from VEI_PROPOSTA) VPR on (VPR.EMPRESA = CF.EMPRESA and VPR.REVENDA = CF.REVENDA and VPR.CONTATO = CF.CONTATO_PRINCIPAL)
                                    left join (select EMPRESA,
                                                      VEICULO,
                                                      MODELO
                                                 from VEI_VEICULO) VV on (VV.EMPRESA = VPR.EMPRESA and VV.VEICULO = VPR.VEICULO)
                                    left join (select EMPRESA,
                                                      PEDIDO,
                                                      MODELO
                                                 from VEI_PEDIDO) VPE on (VPE.EMPRESA = VPR.EMPRESA and VPE.PEDIDO = VPR.PEDIDO)
                                    left join (select EMPRESA,
                                                      FAMILIA,
                                                      MODELO,
                                                      DES_MODELO
                                                 from VEI_MODELO) VM on (VM.EMPRESA = CF.EMPRESA and VM.MODELO = COALESCE(VV.MODELO, VPE.MODELO, CI.MODELO))
                                   inner join (select EMPRESA,
                                                      FAMILIA,
                                                      DES_FAMILIA
                                                 from VEI_FAMILIA) VF on (VF.EMPRESA = CF.EMPRESA and VF.FAMILIA = COALESCE(VM.FAMILIA, CI.FAMILIA))) MODELO on (MODELO.EMPRESA = CF.EMPRESA
                                                                                                                                                             and MODELO.REVENDA = CF.REVENDA
                                                                                                                                                             and MODELO.FICHA = CF.FICHA) ";

            // The UNION must be built before where is appended, because it reuses sql up to the
            // from block and adds select_hot as the second half's conditions. The final text is:
            // columns, from, main where, union, columns, from, select_hot.
            if (Filtros.TipoAgenda == 0 & isRecepcao)
            {
                complemento_hot = " union " + sql + select_hot;
            }

            sql += where;
            sql += complemento_hot;

            List<AgendasVendedorResult> response = this.DbContext.ObterLista<AgendasVendedorResult>(
                sql,
                detectarCamposAutomaticamente: true
            );

            // The color lookup covers the whole company and dealer with no user filter. A row gets
            // 2 when its ficha is in the overdue list and the row itself has NovoUsado 'N',
            // otherwise 1. For example, overdue ficha 150 with NovoUsado 'U' still gets 1.
            if (alimentarCodigoCor)
            {

                List<AgendaEntregaEmAtrasoModel> agendasEmAtraso = this.AgendaEntregaEmAtraso(Filtros.Empresa, Filtros.Revenda);
                response.ForEach(x =>
                {
                    x.CodigoCor = agendasEmAtraso.Any(y => y.Ficha == x.Ficha && x.NovoUsado == 'N') ? 2 : 1;
                });
            }

            return response;
        }

        /// <summary>
        /// All checks add to one ExceptionList before RaiseBeltaroException is called with HTTP
        /// 412. Usuario 0 passes, and only negative values are rejected.
        /// </summary>
        private void ValidarFiltrosEntregaEmAtraso(AgendasEntregaEmAtrasoRequest Filtros)
        {
            ExceptionList exceptionList = new ExceptionList();

            if (Filtros.Empresa <= 0)
            {
                exceptionList.AddMessage("Empresa não informada.");
            }

            if (Filtros.Revenda <= 0)
            {
                exceptionList.AddMessage("Revenda não informada.");
            }

            if (Filtros.Usuario < 0)
            {
                exceptionList.AddMessage("Usuário não informado.");
            }

            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed, (StackTrace)null);
        }

        /// <summary>
        /// Lists overdue deliveries: the highest 'ENT' activity id per ficha, with STATUS 'P' and
        /// temperature 'P'/'F'. With Usuario null it covers every user of the company and dealer.
        /// Callers only use the count and the Ficha values.
        /// </summary>
        private List<AgendaEntregaEmAtrasoModel> AgendaEntregaEmAtraso(int Empresa, int Revenda, int? Usuario = null)
        {
            string sql = $@"select CA.ID_ATIVIDADE as IdAtividade, 
                                    CF.FICHA as Ficha,
                                    VV.VEICULO as Veiculo,
                                    VV.NOVO_USADO as NovoUsado
                              from CAC_ATIVIDADE CA
                             inner join CAC_CONTATO CC on (CC.EMPRESA = CA.EMPRESA and CC.REVENDA = CA.REVENDA and CC.CONTATO = CA.CONTATO)
                             inner join CAC_FICHA CF on (CF.EMPRESA = CA.EMPRESA and CF.REVENDA = CA.REVENDA and CF.FICHA = CA.FICHA)
                             left join VEI_PROPOSTA VP on (VP.EMPRESA = CC.EMPRESA and VP.REVENDA = CC.REVENDA and VP.CONTATO = CC.CONTATO)
                             left join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = VP.VEICULO)
                             where CA.COD_ATIVIDADE = 'ENT'
                               and CA.STATUS = 'P'
                               and CF.TEMPERATURA in ('P', 'F')
                               and CA.EMPRESA = {Empresa}
                               and CA.REVENDA = {Revenda} ";

            if(Usuario.HasValue)
            {
                sql += $" and CC.USUARIO_ENCAMINHADO = {Usuario} ";
            }

            // The range runs from six months ago to the current time, both passed through
            // PrimeiraHora. The final VV.NOVO_USADO = 'N' condition drops fichas with no linked
            // vehicle despite the left joins. A ficha with several proposals can appear more than
            // once, which inflates the count and repeats fichas in the message.
            sql += $@" and CA.DTA_CONTATO_AGENDADO between {CNPUtils.DataHoraPSql(DateTime.Now.AddMonths(-6).PrimeiraHora(), BancoDados)} 
                                                               and {CNPUtils.DataHoraPSql(DateTime.Now.PrimeiraHora(), BancoDados)}
                               and CA.ID_ATIVIDADE in (select MAX(CA2.ID_ATIVIDADE)
		                                                 from CAC_ATIVIDADE CA2
		                                                where CA2.EMPRESA = CA.EMPRESA
		                                                  and CA2.REVENDA = CA.REVENDA
		                                                  and CA2.FICHA = CA.FICHA
		                                                  and CA2.COD_ATIVIDADE = 'ENT'
		                                                group by CA2.COD_ATIVIDADE)
                               and not exists (select ID_ATIVIDADE
                                             from CAC_ATIVIDADE CA
                                            where CA.EMPRESA = CF.EMPRESA
                                              and CA.REVENDA = CF.REVENDA
                                              and CA.FICHA = CF.FICHA
                                              and CA.STATUS = 'P'
                                              and CA.COD_ATIVIDADE in ('EBR', 'RVN'))
                                and VV.NOVO_USADO = 'N' ";

            return this.DbContext.ObterLista<AgendaEntregaEmAtrasoModel>(
                sql,
                detectarCamposAutomaticamente: true
            );
        }

        /// <summary>
        /// Validation runs first. The status lookup here passes a single argument, unlike the
        /// two-argument calls above. Statuses other than "U" and "G" get the result with its
        /// default values and no query.
        /// </summary>
        public AgendasEntregaEmAtrasoResult VendedorComAgendaEntregaEmAtraso(AgendasEntregaEmAtrasoRequest Filtros)
        {
            AgendasEntregaEmAtrasoResult result = new AgendasEntregaEmAtrasoResult();

            this.ValidarFiltrosEntregaEmAtraso(Filtros);

            string statusUsuario = this.usuariosModulo.ObterStatusUsuario(Filtros.Usuario);

            if(statusUsuario == "U" || statusUsuario == "G" )
            {
                result.UsuarioGerente = statusUsuario == "G";

                // Unlike the color lookup, this query is limited to the given user.
                List<AgendaEntregaEmAtrasoModel> agendasEmAtraso = this.AgendaEntregaEmAtraso(Filtros.Empresa, Filtros.Revenda, Filtros.Usuario);

                result.QtdAgendasEmAtraso = agendasEmAtraso.Count();

                if(result.QtdAgendasEmAtraso > 0)
                {
                    if(result.UsuarioGerente)
                    {
                        result.Mensagem = "Atenção! Existem Agendas de ENTREGA do GERENTE em atraso. Reagende a tarefa ou realize o passo de entrega da ficha";
                    }
                    else
                    {
                        // The fichas are joined with ", ". For example, fichas 101 and 205 produce
                        // "Ficha '101, 205'", and the message ends with a CRLF.
                        result.Mensagem = $" Atenção! Ficha '{string.Join(", ", agendasEmAtraso.Select(x => x.Ficha))}' com entrega de Veiculo Novo pendente, solicite ao gerente o reagendamento ou registro da entrega \r\n " ;
                    }
                }
            }

            return result;
        }
    }
}
