/*
 * Builds and runs the SQL behind a lead-management screen: a detailed lead list, two summary
 * tables, and the contact lists behind their cells. BuscarLeadsFaa checks the filter.
 * PreencherTabelaGestaoLeads then counts contacts per traffic origin through
 * MontaSQLERealizaConsulta, and PreencherTabelaStatusLeads counts them per lead status through
 * RetornaLeads. AbreMergulho and AbreMergulhoLeads list the contacts behind a cell. They are keyed
 * by the same row labels and status codes those tables emit, so labels and codes must stay in
 * step. Every query rebuilds the same date, team, seller, new/used and dealer filters, and
 * branches on DbContext.IsOracle where the SQL dialects differ.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

namespace MelveLin.CRM.Modulos
{
    /// <summary>
    /// Declares no fields of its own. Each method creates the helper modules it needs, such as
    /// CacParametroModulo or UsuariosModulo, and queries through the DbContext member it uses from
    /// BaseModulo, so calls share no state and can run in any order.
    /// </summary>
    public class GestaoLeadsModulo : BaseModulo
    {
        public List<GestaoLeadsModel> PesquisarDados(RequestGestaoLeadsModel model)
        {
            // This writes back into the caller's model. A missing processing date becomes the
            // current time, and the next steps cut it to midnight, so a caller that reuses the
            // model afterwards sees the changed value.
            if (!model.DataProcessamento.HasValue)
                model.DataProcessamento = DateTime.Now;

            // The server name is what CNPUtils.DataPSql and DataHoraPSql receive to choose how a
            // date is written into the SQL text. It is worked out once and reused for every date
            // spliced into this query.
            var servidor = (DbContext.IsOracle()) ? "ORACLE" : "SQLSERVER";

            // Dropping the time makes the five-day PreAnalise window and the IiStatus cutoff start
            // from the day itself, not from the clock time of the call.
            model.DataProcessamento = model.DataProcessamento.Value.Date;

            // PreAnalise uses MIN('S'), which yields 'S' when the customer has any pre-approved
            // credit analysis dated on or after the processing date minus five days, and null
            // otherwise. OADate values count days, so a processing day of the 10th gives a cutoff
            // of the 5th. SituacaoContato takes the first non-null of three tests in order: 'E'
            // for SITUACAO 'F', then 'R' for RESGATE 'S', then 'C' when the contact has any
            // providence or 'I' when it has none. ClienteIndicouVendedor reads 'N' when the column
            // is null.
            string sql = @"select CAC.EMPRESA as Empresa, 
                                CAC.DES_CONTATO as DesContato,
                                CAC.DDD_1 as Ddd1, 
                                CAC.TELEFONE_1 as Telefone1, 
                                CAC.DDD_2 as Ddd2, 
                                CAC.TELEFONE_2 as Telefone2, 
                                CAC.DDD_3 as Ddd3, 
                                CAC.TELEFONE_3 as Telefone3, 
                                CAC.CHASSI as Chassi, 
                                CAC.PLACA as Placa, 
                                (case CLI.TIPOCLI when 'P' then 'Lead Novo' else 'Cliente já Existente' end) TipoCliente,   
                                            (SELECT MIN('S') PRE_ANALISE 
                                            from FAT_CLIENTE_ANALISE_CREDITO LANRERIA 
                                            where LANRERIA.CLIENTE = CAC.CLIENTE
                                            and LANRERIA.PRE_APROVADO = 'S'
                                            and LANRERIA.DTA_ANALISE >= " + CNPUtils.DataPSql(DateTime.FromOADate(model.DataProcessamento.Value.ToOADate() - 5), servidor) + @")
                                PreAnalise,
                                coalesce(CAC.CLIENTE_INDICOU_VENDEDOR, 'N') ClienteIndicouVendedor,
                                coalesce((case CAC.SITUACAO when 'F' then 'E' else null end),
                                        (case CAC.RESGATE when 'S' then 'R' else null end),
                                        (case when (select count (*) from CAC_PROVIDENCIA PROV
                                            where PROV.EMPRESA = CAC.EMPRESA
                                            and PROV.REVENDA = CAC.REVENDA 
                                            and PROV.CONTATO = CAC.CONTATO) > 0 then 'C' else 'I' end))
                                            SituacaoContato, 
                                            CAC.TIPO_REVISAO_SERVICO as TipoRevisaoServico, 
                                            (select ORR.DES_REVISAO_SERVICO
                                                    from OFI_REVISAO_SERVICO ORR
                                                    where ORR.TIPO_REVISAO_SERVICO = CAC.TIPO_REVISAO_SERVICO) 
                                                    DesRevisaoServico, 
                                             CAC.CLIENTE as Cliente, ";
            // QtdDias is the age of the contact in days, measured from the current clock time
            // rather than from the processing date. Oracle subtracts dates into fractional days
            // and rounds the result; the SQL Server branch casts the datetime difference to
            // numeric instead.
            if (DbContext.IsOracle()) {
                sql += "round (" + CNPUtils.DataHoraPSql(DateTime.Now, servidor) + " - CAC.DTA_CONTATO) QtdDias,";
            }
            else {
                sql += "cast(" + CNPUtils.DataHoraPSql(DateTime.Now, servidor) + " - CAC.DTA_CONTATO as numeric) QtdDias,";
            }
            // Possibilidade and ModeloInteresse both read the interest with the highest INTERESSE
            // number for the contact, so only the latest interest counts and a contact with none
            // gets null. Origem2 maps the one-letter ORIGEM code to a label; a code outside the
            // list has no else branch and comes back null. ProximoContato falls back to
            // DTA_CONTATO when no follow-up date is set.
            sql += @"CAC.DTA_CONTATO as DataContato, 
                      CAC.REVENDA as Revenda, 
                      CAC.ATIVO_PASSIVO as AtivoPassivo, 
                        COT.DES_ORIGEM_TRAFEGO as DesOrigemTrafego,
                       (select STT.DES_SUBTIPO from CAC_SUBTIPO_TRAFEGO STT
                               where STT.EMPRESA = CAC.EMPRESA
                                 and STT.ORIGEM_TRAFEGO = CAC.ORIGEM_TRAFEGO
                                 and STT.SUBTIPO = CAC.SUBTIPO_TRAFEGO) DesSubTipo,
                                 CASE CAC.ATIVO_PASSIVO 
                                     when 'A' then 'Ativo' else 'Receptivo' end AtivoReceptivo,
                                 coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) 
                                        ProximoContato, CAC.ORIGEM,
                                 (select INTE.POSSIBILIDADE_FECHAR
                                         from CAC_INTERESSE INTE 
                                            where INTE.EMPRESA = CAC.EMPRESA
                                              and INTE.REVENDA = CAC.REVENDA
                                              and INTE.CONTATO = CAC.CONTATO
                                              and INTE.INTERESSE = 
                                                (select MAX(INTE2.INTERESSE)
                                                    from CAC_INTERESSE INTE2
                                                    where INTE2.EMPRESA = INTE.EMPRESA
                                                    and INTE2.REVENDA = INTE.REVENDA
                                                    and INTE2.CONTATO = INTE.CONTATO)) 
                                Possibilidade, (select MD.DES_MODELO
                                                        from CAC_INTERESSE INTE, VEI_MODELO MD
                                                            where INTE.EMPRESA = CAC.EMPRESA
                                                              and INTE.REVENDA = CAC.REVENDA
                                                              and INTE.CONTATO = CAC.CONTATO
                                                              and INTE.EMPRESA = MD.EMPRESA
                                                              and INTE.MODELO = MD.MODELO
                                                              and INTE.INTERESSE = 
                                                                    (select MAX(INTE2.INTERESSE) from CAC_INTERESSE INTE2
                                                                        where INTE2.EMPRESA = INTE.EMPRESA
                                                                          and INTE2.REVENDA = INTE.REVENDA
                                                                          and INTE2.CONTATO = INTE.CONTATO))
                                 ModeloInteresse, case CAC.ORIGEM when 'A' then 'Mensagem SMS'
                                                                  when 'C' then 'Consórcio'
                                                                  when 'E' then 'Entradas'
                                                                  when 'G' then 'Seguro'
                                                                  when 'M' then 'Manual'
                                                                  when 'O' then 'Oficina'
                                                                  when 'P' then 'Peças'
                                                                  when 'R' then 'Revisão'
                                                                  when 'S' then 'Pesquisa Satisfação'
                                                                  when 'T' then 'Telefone'
                                                                  when 'V' then 'Veículos'
                                                                  when 'K' then 'Atualização de KM' end 
                                Origem2, CAC.USUARIO_ENCAMINHADO as UsuarioEncaminhado, CAC.CONTATO as Contato, 
                                                                (select GU.NOME
                                                                    from GER_USUARIO GU 
                                                                    where GU.USUARIO = CAC.USUARIO_ABRIU)
                                                                    UsuarioAbriu, 
                                                                (select GU.LOGIN
                                                                    from GER_USUARIO GU 
                                                                    where GU.USUARIO = CAC.USUARIO_ENCAMINHADO_ORIGINAL)
                                                                        PrimeiroEncaminhado, GUR.LOGIN as Login, CLI.NOME as Nome,";
            // Birthday day and month come from FPF, which is left-joined, so customers without a
            // person record get nulls here instead of being dropped. EXTRACT is the Oracle way to
            // split the date, and DAY and MONTH are the SQL Server way.
            if (DbContext.IsOracle())
            {
                sql += @"EXTRACT (DAY FROM FPF.DTA_NASCIMENTO) DiaAniver,
                         EXTRACT (MONTH FROM FPF.DTA_NASCIMENTO) MesAniver,";
            }
            else
            {
                sql += @"DAY(FPF.DTA_NASCIMENTO) DIA_NIVER,
                         MONTH(FPF.DTA_NASCIMENTO) MES_ANIVER,";
            }
            // IiStatus is 'D' for closed contacts. Otherwise it is 'A' when the next-contact date,
            // or the contact date if none is set, falls before what BuscaHoraAnterior returns for
            // the processing date, and 'D' if not. Frotista uses coalesce: the subquery returns
            // 'SIM' only when the customer's category has FROTISTA 'S', and no row turns into
            // 'NÃO'. The CLC derived table keeps only the CAC_LEAD_CONTATO row with the largest
            // ID_LEAD_VW per contact, and the outer join keeps contacts that have none. Dealer
            // codes pass through ListaNumerica before being spliced into the text.
            sql += @"cast('' as varchar(3)) ANIVERSARIANTE,
                        coalesce((select 'SIM' from FAT_CATEGORIA_CLIENTE CAT
                                      where CAT.CATEGORIA = CLI.CATEGORIA
                                        and CAT.FROTISTA = 'S'), 'NÃO') Frotista,
                                        case when CAC.CAMPANHA is null then 'NÃO' else 'SIM' end
                              Campanha, case CLI.PROCON when 'S' then 'SIM' else 'NÃO' end Procon,
                                        case when CAC.SITUACAO = 'F' then 'D' when
                                            coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < " + CNPUtils.DataHoraPSql(model.DataProcessamento.Value.BuscaHoraAnterior(), servidor) + @"
                                            then 'A'
                                            else 'D' end IiStatus,
                                            (select count (*) from CAC_PROVIDENCIA PROV
                                                where PROV.EMPRESA = CAC.EMPRESA
                                                  and PROV.REVENDA = CAC.REVENDA
                                                  and PROV.CONTATO = CAC.CONTATO) Providencias, CFC.DES_FORMA_CONTATO as DesFormaContato,
                                                 case CAC.NOVO_USADO
                                                    when 'N' then 'Novos Varejo'
                                                    when 'U' then 'Usados'
                                                    when 'C' then 'Vendas Corporativas'
                                                    else 'Não informado' end
                                                    InteCliente, CLC.ORIGEM as OrigemLead, CLC.MENSAGEM as Mensagem,
                                                    CLC.DTA_INTENCAO_AGENDAMENTO as DataIntencaoAgendamento, CLC.PREFERENCIA_CONTATO as PreferenciaContato, CLC.SHOWROOM as Showroom,
                                                        (select FLC.ID_LEAD_LANRERIA from LANRERIA_LEAD_CONTATO FLC
                                                            where FLC.EMPRESA = CAC.EMPRESA
                                                              and FLC.REVENDA = CAC.REVENDA
                                                              and FLC.CONTATO = CAC.CONTATO)
                                                              LeadLANRERIA from GER_USUARIO GUR, CAC_ORIGEM_TRAFEGO COT,
                                                              FAT_CLIENTE CLI left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = CLI.CLIENTE),
                                                                CAC_FORMA_CONTATO CFC, CAC_CONTATO CAC left outer join
                                                                (select EMPRESA, REVENDA, CONTATO, ORIGEM, MENSAGEM, DTA_INTENCAO_AGENDAMENTO,
                                                                        PREFERENCIA_CONTATO, SHOWROOM from CAC_LEAD_CONTATO CL1
                                                                     where ID_LEAD_VW in (select MAX(ID_LEAD_VW) from CAC_LEAD_CONTATO CL2
                                                                     where CL1.EMPRESA = CL2.EMPRESA
                                                                       and CL1.REVENDA = CL2.REVENDA
                                                                       and CL1.CONTATO = CL2.CONTATO))
                                                                        CLC on (CLC.EMPRESA = CAC.EMPRESA 
                                                                            and CLC.REVENDA = CAC.REVENDA 
                                                                            and CLC.CONTATO = CAC.CONTATO)
                                                                        where CAC.USUARIO_ENCAMINHADO = GUR.USUARIO 
                                                                          and CAC.CLIENTE = CLI.CLIENTE
                                                                          and CAC.EMPRESA = COT.EMPRESA
                                                                          and CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO
                                                                          and CAC.EMPRESA = CFC.EMPRESA
                                                                          and CAC.FORMA_CONTATO = CFC.FORMA_CONTATO
                                                                          and CAC.EMPRESA = :Empresa
                                                                          and CAC.REVENDA in (" + ListaNumerica(model.FiltroRevendas) + @")
                                                                          and CAC.ORIGEM_INTEGRACAO = 'S'
                                                                          and CAC.SITUACAO <> 'F' ";

            // The optional LeadIdGm narrows the list to contacts linked to that lead id in
            // GMC_LEADS_CONTATO for the same company and dealer. A null or empty value adds no
            // lead filter at all.
            if (!String.IsNullOrEmpty(model.LeadIdGm))
            {
                sql += @"and CAC.CONTATO IN (SELECT GLC.CONTATO
                           FROM GMC_LEADS_CONTATO GLC
                           WHERE
                           GLC.LEAD_ID = :LeadIdGm
                           AND GLC.EMPRESA = CAC.EMPRESA
                           AND GLC.REVENDA = CAC.REVENDA) ";
            }

            // Sorting by company, dealer and contact gives the grid a fixed row order.
            sql += "order by CAC.EMPRESA, CAC.REVENDA, CAC.CONTATO";

            // The model itself is passed as the parameter source, so the :Empresa and :LeadIdGm
            // placeholders are bound from the request model passed in rather than from an
            // anonymous object.
            return DbContext.ObterLista<GestaoLeadsModel>(sql, model);
        }

        /// <summary>
        /// Validates the filter, then builds both report tables. Failures raise a BeltaroException
        /// with code 412 and a message for the user.
        /// </summary>
        public GestaoLeadsFAAResult BuscarLeadsFaa(GestaoLeadsFAARequest request)
        {
            // Any TipoFiltro other than 'P' is treated as year-and-month mode. This matches the
            // same test in every query builder below, which then read Ano and Mes instead of the
            // two dates.
            if (request.TipoFiltro == 'P')
            {
                // Both ends are required in period mode because the query builders read
                // DataInicial.Value and DataFinal.Value without checking them again.
                if (!request.DataInicial.HasValue || !request.DataFinal.HasValue)
                {
                    throw new BeltaroException("Preencha o período de pesquisa para continuar!", null, 412);
                }

                // Only whole days are compared, so a start and end on the same day pass whatever
                // their times. Compare returns 1 only when the start day is later than the end
                // day.
                if (DateTime.Compare(request.DataInicial.Value.Date, request.DataFinal.Value.Date) == 1)
                {
                    throw new BeltaroException("Data inicial não pode ser maior que a data final!", null, 412);
                }
            }
            else
            {
                // The year is required here because the query builders build the first day of the
                // month from Ano.Value.
                if (!request.Ano.HasValue)
                {
                    throw new BeltaroException("Preencha o ano e mês de pesquisa para continuar!", null, 412);
                }

                if (request.Ano < 0)
                {
                    throw new BeltaroException("Preencha o ano correto na pesquisa para continuar!", null, 412);
                }
            }

            // The two tables are filled one after the other with the same request. Each runs its
            // own queries and reads the CAC parameters again for itself.
            return new GestaoLeadsFAAResult
            {
                ListaLeadsSiteConcessionario = PreencherTabelaGestaoLeads(request),
                ListaProvidenciasRegistradas = PreencherTabelaStatusLeads(request)
            };
        }

        /// <summary>
        /// Always returns three rows in a fixed order, each keyed by its Tipo label. AbreMergulho
        /// switches on these labels: the first two must match its cases exactly, and any other text
        /// there falls to the third origin code.
        /// </summary>
        public List<GestaoLeadsSiteConcessionarioModel> PreencherTabelaGestaoLeads(GestaoLeadsFAARequest request)
        {
            var cacParametroModulo = new CacParametroModulo();
            string righCodigoFormaContatoTelefone;
            string righCodigoFormaContatoWeb;
            string righCodigoFormaContatoPresencial;
            int? righCodigoOrigemTrafegoSiteConcessionario;
            int? righCodigoOrigemTrafegoLeadVw;
            int? righCodigoOrigemTrafegoIcarros;
            // Reads the configured traffic-origin and contact-form codes for request.Revenda, not
            // RevendaSelecionada. The three origin codes choose which contacts each row counts.
            // The web and phone form codes mark a contact as contacted, and the presencial code
            // marks it as having come in.
            var cacParametro = cacParametroModulo.ObterRegistroCacParametro(request.Empresa, request.Revenda);
            righCodigoOrigemTrafegoSiteConcessionario = cacParametro.OrigemTrafegoIntegracao;
            righCodigoOrigemTrafegoLeadVw = cacParametro.OrigemTrafegoLeadvw;
            righCodigoOrigemTrafegoIcarros = cacParametro.OrigemTrafegoIcarros;
            righCodigoFormaContatoWeb = cacParametro.RseFormaweb;
            righCodigoFormaContatoTelefone = cacParametro.RseFormatel;
            righCodigoFormaContatoPresencial = cacParametro.RseFormapre;
            var listaGestaoLeadsSiteConcessionario = new List<GestaoLeadsSiteConcessionarioModel>();
            // Each row starts with only its label. If its origin code is not configured, the
            // counts and percentages keep the model's defaults and the row is still added.
            var leadsSiteConcessionario = new GestaoLeadsSiteConcessionarioModel
            {
                Tipo = "Clientes website concessionária"
            };
            if (righCodigoOrigemTrafegoSiteConcessionario.HasValue)
            {
                // Site leads are counted with leadsVW false, so there is no join to
                // CAC_LEAD_CONTATO and any contact with this origin counts, whether or not it has
                // a lead record.
                var dadosLeadsSitePreenchidos = MontaSQLERealizaConsulta(request, righCodigoOrigemTrafegoSiteConcessionario.HasValue ?
                righCodigoOrigemTrafegoSiteConcessionario.ToString() : null, righCodigoFormaContatoWeb, righCodigoFormaContatoTelefone, righCodigoFormaContatoPresencial);
                leadsSiteConcessionario.Total = dadosLeadsSitePreenchidos.Total;
                leadsSiteConcessionario.NaoContatados = dadosLeadsSitePreenchidos.NaoContatados;
                leadsSiteConcessionario.Contatados = dadosLeadsSitePreenchidos.Contatados;
                leadsSiteConcessionario.Comparecidos = dadosLeadsSitePreenchidos.Comparecidos;
                leadsSiteConcessionario.Vendas = dadosLeadsSitePreenchidos.Vendas;

                // Percentages are worked out only when Total is not zero, since float division by
                // zero would give NaN or infinity. For example, 40 total, 10 contacted and 3 sales
                // give Aproveitamento 25 and Conversao 7.5.
                if (dadosLeadsSitePreenchidos.Total != 0)
                {
                    leadsSiteConcessionario.Aproveitamento = ((float)dadosLeadsSitePreenchidos.Contatados / (float)dadosLeadsSitePreenchidos.Total) * 100;
                    leadsSiteConcessionario.Conversao = ((float)dadosLeadsSitePreenchidos.Vendas / (float)dadosLeadsSitePreenchidos.Total) * 100;
                }
            }

            listaGestaoLeadsSiteConcessionario.Add(leadsSiteConcessionario);

            // The variable is pointed at a fresh model instead of being reused, so the row already
            // added to the list is not changed by the assignments that follow.
            leadsSiteConcessionario = new GestaoLeadsSiteConcessionarioModel
            {
                Tipo = "Clientes Leads Volkswagem"
            };

            if (righCodigoOrigemTrafegoLeadVw.HasValue)
            {
                // This row passes leadsVW true, so only contacts that have a CAC_LEAD_CONTATO row
                // enter any of its five counts.
                var dadosLeadVWPreenchidos = MontaSQLERealizaConsulta(request, righCodigoOrigemTrafegoLeadVw.HasValue ?
                righCodigoOrigemTrafegoLeadVw.ToString() : null, righCodigoFormaContatoWeb, righCodigoFormaContatoTelefone, righCodigoFormaContatoPresencial, true);
                leadsSiteConcessionario.Total = dadosLeadVWPreenchidos.Total;
                leadsSiteConcessionario.NaoContatados = dadosLeadVWPreenchidos.NaoContatados;
                leadsSiteConcessionario.Contatados = dadosLeadVWPreenchidos.Contatados;
                leadsSiteConcessionario.Comparecidos = dadosLeadVWPreenchidos.Comparecidos;
                leadsSiteConcessionario.Vendas = dadosLeadVWPreenchidos.Vendas;

                if (dadosLeadVWPreenchidos.Total != 0)
                {
                    leadsSiteConcessionario.Aproveitamento = ((float)dadosLeadVWPreenchidos.Contatados / (float)dadosLeadVWPreenchidos.Total) * 100;
                    leadsSiteConcessionario.Conversao = ((float)dadosLeadVWPreenchidos.Vendas / (float)dadosLeadVWPreenchidos.Total) * 100;
                }
            }

            listaGestaoLeadsSiteConcessionario.Add(leadsSiteConcessionario);

            leadsSiteConcessionario = new GestaoLeadsSiteConcessionarioModel
            {
                Tipo = "Clientes outras fontes"
            };

            // The third row uses OrigemTrafegoIcarros and also passes leadsVW true, so it needs
            // lead records too. AbreMergulho's default case mirrors this by setting
            // verificaOrigemTrafego.
            if (righCodigoOrigemTrafegoIcarros.HasValue)
            {

                var dadosIcarrosPreenchidos = MontaSQLERealizaConsulta(request, righCodigoOrigemTrafegoIcarros.HasValue ?
                righCodigoOrigemTrafegoIcarros.ToString() : null, righCodigoFormaContatoWeb, righCodigoFormaContatoTelefone, righCodigoFormaContatoPresencial, true);
                leadsSiteConcessionario.Total = dadosIcarrosPreenchidos.Total;
                leadsSiteConcessionario.NaoContatados = dadosIcarrosPreenchidos.NaoContatados;
                leadsSiteConcessionario.Contatados = dadosIcarrosPreenchidos.Contatados;
                leadsSiteConcessionario.Comparecidos = dadosIcarrosPreenchidos.Comparecidos;
                leadsSiteConcessionario.Vendas = dadosIcarrosPreenchidos.Vendas;

                if (dadosIcarrosPreenchidos.Total != 0)
                {
                    leadsSiteConcessionario.Aproveitamento = ((float)dadosIcarrosPreenchidos.Contatados / (float)dadosIcarrosPreenchidos.Total) * 100;
                    leadsSiteConcessionario.Conversao = ((float)dadosIcarrosPreenchidos.Vendas / (float)dadosIcarrosPreenchidos.Total) * 100;
                }
            }

            listaGestaoLeadsSiteConcessionario.Add(leadsSiteConcessionario);

            return listaGestaoLeadsSiteConcessionario;
        }

        /// <summary>
        /// Turns the three 'S' flags into a list for an SQL IN clause, in N, U, C order. For
        /// example, Novos 'S' and Corporativo 'S' give 'N','C'. With no flag set it returns an
        /// empty string, and every caller then skips the NOVO_USADO filter, so selecting no kind
        /// means all kinds rather than none.
        /// </summary>
        public string VerificaNovosUsados(GestaoLeadsFAARequest request)
        {
            List<string> novoUsado = new();

            if (request.Novos == 'S')
            {
                // Each entry keeps its own quotes because the joined text is spliced straight into
                // the SQL as literal values, not bound as a parameter.
                novoUsado.Add("'N'");
            }

            if (request.Usados == 'S')
            {
                novoUsado.Add("'U'");
            }

            if (request.Corporativo == 'S')
            {
                novoUsado.Add("'C'");
            }

            return String.Join(",", novoUsado);
        }

        /// <summary>
        /// Builds one SELECT that returns all five funnel counts in a single row. Total comes from
        /// the outer query, and NaoContatados, Contatados, Comparecidos and Vendas are scalar
        /// subqueries in its select list. Each subquery declares its own CC alias that is not tied
        /// to the outer one, so each repeats the origin, date, team, seller, new/used and dealer
        /// filters itself. Every count is of distinct CONTATO values, so several providences or
        /// seller rows for one contact still count once.
        /// </summary>
        public ConsultaTotalLeads MontaSQLERealizaConsulta(GestaoLeadsFAARequest request, string origemTrafego, string formaContatoWeb, string formaContatoTel, string formaContatoPresencial, bool leadsVW = false)
        {
            var contatosTotalNaoContatadosContatadosCompareceramVendasModel = new ConsultaTotalLeads();
            var timeVendas = "";
            string novoUsado = "";
            string sql = "";
            DateTime dataInicial;
            DateTime dataFinal;

            // Period mode runs from the start of DataInicial's day up to what UltimaHora returns
            // for DataFinal. Month mode starts on day 1 of Mes in Ano and ends at UltimaHora of
            // that month's UltimoDia. Both limits are bound and used with between, which includes
            // both ends.
            if (request.TipoFiltro == 'P')
            {
                dataInicial = request.DataInicial.Value.Date;
                dataFinal = request.DataFinal.Value.UltimaHora();
            }
            else
            {
                dataInicial = new DateTime(request.Ano.Value, request.Mes.Value, 1);
                dataFinal = dataInicial.UltimoDia().UltimaHora();
            }

            // BuscaTimeVenda is called even when GerenteVendas is null, and its result is used
            // only when a manager is set. An empty result becomes "-1", so timeVendas is never
            // empty afterwards. A manager with no team therefore gets TIME_VENDA compared with -1
            // rather than having the filter dropped.
            timeVendas = new UsuariosModulo().BuscaTimeVenda(request.GerenteVendas.ToInt(), true);

            if (String.IsNullOrEmpty(timeVendas))
            {
                timeVendas = "-1";
            }

            novoUsado = VerificaNovosUsados(request);

            // Total counts distinct contacts of the outer query. Its FROM and WHERE are appended
            // only at the very end, after the last subquery closes.
            sql = "select count(distinct(CC.CONTATO)) Total, ";

            // On Oracle each scalar subquery is wrapped in max() so the select list holds only
            // aggregates beside count() and needs no GROUP BY. The closing strings below therefore
            // carry one extra parenthesis on Oracle for that max.
            if (DbContext.IsOracle())
            {
                sql += " coalesce(max((select count(distinct(CC.CONTATO)) ";
            }
            else
            {
                sql += "coalesce((select count(distinct(CC.CONTATO)) ";
            }

            sql += "  from CAC_CONTATO CC " +
                          "inner join FAT_VENDEDOR FV on (CC.EMPRESA = FV.EMPRESA and " +
                          "CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) ";

            // With leadsVW, the inner join to CAC_LEAD_CONTATO drops contacts that have no lead
            // record. The same join is added to every subquery and to the outer query, so all five
            // counts draw on the same contacts.
            if (leadsVW)
            {
                sql += "  inner join CAC_LEAD_CONTATO CLC on " +
                              "(CC.EMPRESA = CLC.EMPRESA and CC.REVENDA = CLC.REVENDA and CC.CONTATO = CLC.CONTATO) ";
            }


            // ORIGEM 'V' and the origin code filter every count. origemTrafego arrives as text and
            // is bound as one parameter, so this IN holds a single value.
            sql += "  where CC.ORIGEM = 'V' " +
                         "and CC.ORIGEM_TRAFEGO in (:origemTrafego) " +
                         "and CC.DTA_CONTATO between :dataInicial" +
                         " and :dataFinal ";

            // The team filter now depends on GerenteVendas alone, since timeVendas cannot be empty
            // at this point. Seller codes go through ListaNumerica and are spliced into the text,
            // while company and dealer are bound. A non-empty RevendaSelecionada replaces
            // request.Revenda as the dealer.
            if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
            {
                sql += " and FV.TIME_VENDA in (:timeVenda) ";
            }
            if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
            {
                sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
            }
            if (!String.IsNullOrEmpty(novoUsado))
            {
                sql += " and CC.NOVO_USADO in (" + novoUsado + ") ";
            }
            if (!String.IsNullOrEmpty(request.RevendaSelecionada))
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :RevendaSelecionada ";
            }
            else
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :Revenda ";
            }

            // NaoContatados counts the filtered contacts that are not among those with at least
            // one web or phone providence. Matching PROV.PROVIDENCIA to the lowest web or phone
            // providence number picks one row per contact, so the join cannot repeat a contact.
            // With no web or phone form configured, ListaFormasContato gives null, the inner set
            // is empty, and every contact counts as not contacted.
            sql += "  and CC.CONTATO not in (select CC.CONTATO " +
                                               "from CAC_CONTATO CC " +
                                         "inner join CAC_PROVIDENCIA PROV on " +
                                         "(CC.EMPRESA = PROV.EMPRESA and CC.REVENDA = PROV.REVENDA and CC.CONTATO = PROV.CONTATO) " +
                                         "inner join FAT_VENDEDOR FV on " +
                                         "(CC.EMPRESA = FV.EMPRESA and CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) ";

            if (leadsVW)
            {
                sql += " inner join CAC_LEAD_CONTATO CLC on " +
                              "(CC.EMPRESA = CLC.EMPRESA and CC.REVENDA = CLC.REVENDA and CC.CONTATO = CLC.CONTATO) ";
            }

            sql += $@"       where CC.ORIGEM = 'V'
                                           and CC.ORIGEM_TRAFEGO in (:origemTrafego) 
                                           and PROV.PROVIDENCIA = (select min(PP.PROVIDENCIA) 
                                                                     from CAC_PROVIDENCIA PP 
                                                                    where PP.EMPRESA = CC.EMPRESA 
                                                                      and PP.REVENDA = CC.REVENDA 
                                                                      and PP.CONTATO = CC.CONTATO 
                                                                      and PP.FORMA_CONTATO in ({ListaFormasContato(formaContatoWeb, formaContatoTel)})) 
                                           and CC.DTA_CONTATO between :dataInicial" +
                                           " and :dataFinal ";

            // The same filters are repeated inside the excluded set, so a contact is excluded only
            // for a web or phone providence it has within the same window, team, sellers, kinds
            // and dealer.
            if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
            {
                sql += " and FV.TIME_VENDA in (:timeVenda) ";
            }
            if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
            {
                sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
            }
            if (!String.IsNullOrEmpty(novoUsado))
            {
                sql += " and CC.NOVO_USADO in (" + novoUsado + ") ";
            }
            if (!String.IsNullOrEmpty(request.RevendaSelecionada))
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :RevendaSelecionada ";
            }
            else
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :Revenda ";
            }
            // On Oracle this closes the NOT IN set, the subquery and max(); on SQL Server it
            // closes only the first two. coalesce then turns a missing result into 0 before the
            // next column opens.
            if (DbContext.IsOracle())
            {
                sql += @"      ))),0) NaoContatados, 
                    coalesce(max((select count(distinct(CC.CONTATO)) ";
            }
            else
            {
                sql += @" )),0) NaoContatados, 
                        coalesce((select count(distinct(CC.CONTATO)) ";
            }

            // Contatados is the complement on the same filters: contacts that have an earliest web
            // or phone providence. NaoContatados plus Contatados therefore equals Total, for
            // example 30 plus 10 for 40.
            sql += "   from CAC_CONTATO CC " +
                                "inner join CAC_PROVIDENCIA PROV on (CC.EMPRESA = PROV.EMPRESA and " +
                                           "CC.REVENDA = PROV.REVENDA and CC.CONTATO = PROV.CONTATO) " +
                                "inner join FAT_VENDEDOR FV on (CC.EMPRESA = FV.EMPRESA and " +
                                           "CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) ";

            if (leadsVW)
            {
                sql += " inner join CAC_LEAD_CONTATO CLC on " +
                              "(CC.EMPRESA = CLC.EMPRESA and CC.REVENDA = CLC.REVENDA and CC.CONTATO = CLC.CONTATO) ";
            }

            sql += $@"        where CC.ORIGEM = 'V'
                                       and CC.ORIGEM_TRAFEGO in  (:origemTrafego) 
                                       and PROV.PROVIDENCIA = (select min(PP.PROVIDENCIA) 
                                                                from CAC_PROVIDENCIA PP 
                                                               where PP.EMPRESA = CC.EMPRESA 
                                                                 and PP.REVENDA = CC.REVENDA 
                                                                 and PP.CONTATO = CC.CONTATO 
                                                                 and PP.FORMA_CONTATO in ({ListaFormasContato(formaContatoWeb, formaContatoTel)})) 
                                       and CC.DTA_CONTATO between :dataInicial" +
                                       " and :dataFinal ";

            if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
            {
                sql += " and FV.TIME_VENDA in (:timeVenda) ";
            }
            if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
            {
                sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
            }
            if (!String.IsNullOrEmpty(novoUsado))
            {
                sql += " and CC.NOVO_USADO in (" + novoUsado + ") ";
            }
            if (!String.IsNullOrEmpty(request.RevendaSelecionada))
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :RevendaSelecionada ";
            }
            else
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :Revenda ";
            }

            // Comparecidos opens here and switches from the web and phone codes to the presencial
            // form code, counting contacts with at least one providence of that form.
            if (DbContext.IsOracle())
            {
                sql += @"      )),0) Contatados, 
                         coalesce(max((select count(distinct(CC.CONTATO))  ";
            }
            else
            {
                sql += @"  ),0) Contatados, 
                            coalesce((select count(distinct(CC.CONTATO))  ";
            }

            sql += "  from CAC_CONTATO CC " +
                       "inner join CAC_PROVIDENCIA PROV " +
                              "on (CC.EMPRESA = PROV.EMPRESA and CC.REVENDA = PROV.REVENDA and CC.CONTATO = PROV.CONTATO) " +
                       "inner join FAT_VENDEDOR FV " +
                              "on (CC.EMPRESA = FV.EMPRESA and CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) ";

            if (leadsVW)
            {
                sql += " inner join CAC_LEAD_CONTATO CLC on " +
                              "(CC.EMPRESA = CLC.EMPRESA and CC.REVENDA = CLC.REVENDA and CC.CONTATO = CLC.CONTATO) ";
            }

            sql += @"        where CC.ORIGEM = 'V'
                              and CC.ORIGEM_TRAFEGO in (:origemTrafego) 
                              and PROV.PROVIDENCIA = (select min(PP.PROVIDENCIA) 
                                                        from CAC_PROVIDENCIA PP 
                                                       where PP.EMPRESA = CC.EMPRESA 
                                                         and PP.REVENDA = CC.REVENDA 
                                                         and PP.CONTATO = CC.CONTATO 
                                                         and PP.FORMA_CONTATO in (" + ListaNumerica(formaContatoPresencial) + @")) 
                              and CC.DTA_CONTATO between :dataInicial" +
                              " and :dataFinal ";

            if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
            {
                sql += " and FV.TIME_VENDA in (:timeVenda) ";
            }
            if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
            {
                sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
            }
            if (!String.IsNullOrEmpty(novoUsado))
            {
                sql += " and CC.NOVO_USADO in (" + novoUsado + ") ";
            }
            if (!String.IsNullOrEmpty(request.RevendaSelecionada))
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :RevendaSelecionada ";
            }
            else
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :Revenda ";
            }

            if (DbContext.IsOracle())
            {
                sql += @"      )),0) Comparecidos, 
              coalesce(max((select count(distinct(CC.CONTATO))  ";
            }
            else
            {
                sql += @"  ),0) Comparecidos, 
                  coalesce((select count(distinct(CC.CONTATO))  ";
            }

            sql += "    from CAC_CONTATO CC " +
                       "inner join CAC_PROVIDENCIA PROV " +
                              "on (CC.EMPRESA = PROV.EMPRESA and CC.REVENDA = PROV.REVENDA and CC.CONTATO = PROV.CONTATO) " +
                       "inner join FAT_VENDEDOR FV " +
                              "on (CC.EMPRESA = FV.EMPRESA and CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) ";

            if (leadsVW)
            {
                sql += " inner join CAC_LEAD_CONTATO CLC on " +
                              "(CC.EMPRESA = CLC.EMPRESA and CC.REVENDA = CLC.REVENDA and CC.CONTATO = CLC.CONTATO) ";
            }

            // Vendas keeps the Comparecidos rule and adds RESULTADO 'R', so on the same filters it
            // never exceeds Comparecidos.
            sql += @"         where CC.ORIGEM = 'V'
                              and CC.RESULTADO = 'R'
                              and CC.ORIGEM_TRAFEGO in (:origemTrafego) 
                              and PROV.PROVIDENCIA = (select min(PP.PROVIDENCIA) 
                                                        from CAC_PROVIDENCIA PP 
                                                       where PP.EMPRESA = CC.EMPRESA 
                                                         and PP.REVENDA = CC.REVENDA 
                                                         and PP.CONTATO = CC.CONTATO 
                                                         and PP.FORMA_CONTATO in (" + ListaNumerica(formaContatoPresencial) + @")) 
                              and CC.DTA_CONTATO between :dataInicial" +
                              " and :dataFinal ";

            if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
            {
                sql += " and FV.TIME_VENDA in (:timeVenda) ";
            }
            if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
            {
                sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
            }
            if (!String.IsNullOrEmpty(novoUsado))
            {
                sql += " and CC.NOVO_USADO in (" + novoUsado + ") ";
            }
            if (!String.IsNullOrEmpty(request.RevendaSelecionada))
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :RevendaSelecionada ";
            }
            else
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :Revenda ";
            }

            if (DbContext.IsOracle())
            {
                sql += @"   )),0) Vendas  ";
            }
            else
            {
                sql += @"  ),0) Vendas  ";
            }

            // After Vendas closes, this FROM and WHERE belong to the outer query and define the
            // contacts Total counts. They carry no providence join, so contacts without any
            // providence are included in Total.
            sql += "     from CAC_CONTATO CC " +
                       "inner join FAT_VENDEDOR FV " +
                              "on (CC.EMPRESA = FV.EMPRESA and CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) ";

            if (leadsVW)
            {
                sql += "  inner join CAC_LEAD_CONTATO CLC on " +
                              "(CC.EMPRESA = CLC.EMPRESA and CC.REVENDA = CLC.REVENDA and CC.CONTATO = CLC.CONTATO)  ";
            }

            sql += @"   where CC.ORIGEM = 'V'
                     and CC.ORIGEM_TRAFEGO in (:origemTrafego) 
                     and CC.DTA_CONTATO between :dataInicial" +
                     " and :dataFinal ";

            if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
            {
                sql += " and FV.TIME_VENDA in (:timeVenda) ";
            }
            if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
            {
                sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
            }
            if (!String.IsNullOrEmpty(novoUsado))
            {
                sql += " and CC.NOVO_USADO in (" + novoUsado + ") ";
            }
            if (!String.IsNullOrEmpty(request.RevendaSelecionada))
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :RevendaSelecionada ";
            }
            else
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :Revenda ";
            }

            // Parameters bind by name: origemTrafego, dataInicial, dataFinal, Empresa, Revenda,
            // RevendaSelecionada and timeVenda match the placeholders above. novoUsado is passed
            // as well, though its values are already in the text. The single result row fills one
            // ConsultaTotalLeads.
            contatosTotalNaoContatadosContatadosCompareceramVendasModel = DbContext.Obter<ConsultaTotalLeads>(sql,
            new
            {
                request.Empresa,
                request.Revenda,
                request.RevendaSelecionada,
                origemTrafego,
                dataInicial,
                dataFinal,
                novoUsado,
                timeVenda = timeVendas
            });
            return contatosTotalNaoContatadosContatadosCompareceramVendasModel;
        }

        /// <summary>
        /// Builds eleven rows, one per lead status code, in a fixed order: 11, 10, 5, 6, 2, 3, 4,
        /// 8, 9, 1 and 7. Each row repeats the same DN and trade name and gets its Total from its
        /// own RetornaLeads query. The Descricao texts must match the cases in AbreMergulhoLeads,
        /// which maps them back to the same codes; an unmatched text there becomes 10.
        /// </summary>
        public List<ProvidenciasRegistradasLeadsModel> PreencherTabelaStatusLeads(GestaoLeadsFAARequest request)
        {

            var vwbParametroModulo = new VwbParametroModulo();
            var cacParametroModulo = new CacParametroModulo();
            var gerRevendaModulo = new GerRevendaModulo();
            // DN, trade name and CAC parameters are all looked up for request.Revenda, even when a
            // different RevendaSelecionada filters the counts.
            var nsConcessionario = vwbParametroModulo.RetornaNumeroDN(request.Empresa, request.Revenda);
            var nomeFantasia = gerRevendaModulo.ObterNomeFantasia(request.Empresa, request.Revenda);
            var cacParametro = cacParametroModulo.ObterRegistroCacParametro(request.Empresa, request.Revenda);

            List<ProvidenciasRegistradasLeadsModel> ListaDados = new List<ProvidenciasRegistradasLeadsModel>();
            ProvidenciasRegistradasLeadsModel dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Não visualizado";
            // Every row passes OrigemTrafegoLeadvw, so this table covers only that origin. When it
            // is unset, every Total is 0 and no query runs.
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 11, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Visualizados";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 10, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Telefone não existente";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 5, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Cliente não atendeu";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 6, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Cliente sem interesse";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 2, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Cliente comprou em outra concessionaria";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 3, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Comprou outra marca";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 4, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Cliente faleceu";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 8, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Cliente reagendado";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 9, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Em negociação";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 1, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);
            dadosProvidenciasRegistradasFaa = new ProvidenciasRegistradasLeadsModel();
            dadosProvidenciasRegistradasFaa.DN = nsConcessionario;
            dadosProvidenciasRegistradasFaa.NomeFantasia = nomeFantasia;
            dadosProvidenciasRegistradasFaa.Descricao = "Veiculo vendido";
            dadosProvidenciasRegistradasFaa.Total = RetornaLeads(request, 7, cacParametro.OrigemTrafegoLeadvw);
            ListaDados.Add(dadosProvidenciasRegistradasFaa);

            return ListaDados;
        }

        /// <summary>
        /// Counts distinct contacts whose latest sent lead status equals statusLeads, or, for code
        /// 11, contacts that have no sent status at all. The latest sent status is the STATUS_LEAD
        /// at the highest SEQUENCIA among that lead's updates with STATUS_LEAD above -1 and ENVIOU
        /// 'S'.
        /// </summary>
        public int RetornaLeads(GestaoLeadsFAARequest request, int statusLeads, int? origemTrafegoLeadVw)
        {
            string sql = "";
            string timeVendas = "";
            string novoUsado = "";

            // A missing origin code returns 0 at once, before any team lookup or query.
            if (origemTrafegoLeadVw == null)
                return 0;

            DateTime dataInicial;
            DateTime dataFinal;

            if (request.TipoFiltro == 'P')
            {
                dataInicial = request.DataInicial.Value.Date;
                dataFinal = request.DataFinal.Value.UltimaHora();
            }
            else
            {
                dataInicial = new DateTime(request.Ano.Value, request.Mes.Value, 1);
                dataFinal = dataInicial.UltimoDia().UltimaHora();
            }

            // The date window, the team fallback to "-1" and the new/used list are built exactly
            // as in MontaSQLERealizaConsulta, so both tables count over the same filters.
            timeVendas = new UsuariosModulo().BuscaTimeVenda(request.GerenteVendas.ToInt(), true);

            if (String.IsNullOrEmpty(timeVendas))
            {
                timeVendas = "-1";
            }

            novoUsado = VerificaNovosUsados(request);

            // Code 11 is counted as a complement: contacts of the origin and window that are not
            // in the set of contacts with a latest sent status. When a lead has no qualifying
            // update, the scalar subquery is null and the equality fails. The contact then stays
            // out of that set and is counted.
            if (statusLeads == 11)
            {
                sql = @" select coalesce(count(distinct(CAC.CONTATO)),0) as TOTAL
                       from CAC_CONTATO CAC 
                 inner join CAC_LEAD_CONTATO CLC on 
                           (CAC.EMPRESA = CLC.EMPRESA and CAC.REVENDA = CLC.REVENDA and CAC.CONTATO = CLC.CONTATO) 
                  left join CAC_ATUALIZACOES_LEADVW CAL on (CLC.ID_LEAD_VW = CAL.ID_LEAD_VW) 
                 inner join FAT_VENDEDOR FV on 
                           (CAC.EMPRESA = FV.EMPRESA and CAC.REVENDA = FV.REVENDA and CAC.USUARIO_ENCAMINHADO = FV.USUARIO) 
                      where CAC.ORIGEM = 'V'
                        and CAC.ORIGEM_TRAFEGO in (:origemTrafegoLeadVw) 
                        and CAC.DTA_CONTATO between :dataInicial
                        and :dataFinal ";

                if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
                {
                    sql += " and FV.TIME_VENDA in (:timeVenda) ";
                }
                if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
                {
                    sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
                }
                if (!String.IsNullOrEmpty(novoUsado))
                {
                    sql += " and CAC.NOVO_USADO in (" + novoUsado + ") ";
                }
                if (!String.IsNullOrEmpty(request.RevendaSelecionada))
                {
                    sql += " and CAC.EMPRESA = :Empresa " +
                              "and CAC.REVENDA = :RevendaSelecionada ";
                }
                else
                {
                    sql += " and CAC.EMPRESA = :Empresa " +
                              "and CAC.REVENDA = :Revenda ";
                }
                // The excluded set is bounded only by origin and date window; the team, seller,
                // new/used and dealer filters are applied to the outer contacts above.
                sql += " and CAC.CONTATO not in (select CAC.CONTATO from CAC_CONTATO CAC " +
                                            "inner join CAC_LEAD_CONTATO CLC on " +
                                                      "(CAC.EMPRESA = CLC.EMPRESA and CAC.REVENDA = CLC.REVENDA and CAC.CONTATO = CLC.CONTATO) " +
                                             "left join CAC_ATUALIZACOES_LEADVW CAL on (CLC.ID_LEAD_VW = CAL.ID_LEAD_VW) " +
                                             "inner join FAT_VENDEDOR FV on " +
                                                      "(CAC.EMPRESA = FV.EMPRESA and CAC.REVENDA = FV.REVENDA and CAC.USUARIO_ENCAMINHADO = FV.USUARIO) " +
                      "where CAC.ORIGEM = 'V' " +
                        "and CAC.ORIGEM_TRAFEGO in (:origemTrafegoLeadVw) " +
                        "and CAC.DTA_CONTATO between :dataInicial" +
                        " and :dataFinal" +
                        " and CAL.STATUS_LEAD = (select CAL1.STATUS_LEAD " +
                                                 "from CAC_ATUALIZACOES_LEADVW CAL1 " +
                                                "where CAL1.ID_LEAD_VW = CLC.ID_LEAD_VW " +
                                                  "and CAL1.SEQUENCIA = (select max(CAL2.SEQUENCIA) " +
                                                                          " from CAC_ATUALIZACOES_LEADVW CAL2 " +
                                                                         "where CAL2.ID_LEAD_VW = CLC.ID_LEAD_VW " +
                                                                           "and CAL2.STATUS_LEAD > -1 " +
                                                                           "and ENVIOU = 'S'))) ";
            }
            else
            {
                // For other codes, CAL.STATUS_LEAD must equal both statusLeads and the latest sent
                // status. A lead whose sent updates read 1 and then 7 counts under 7 only. The
                // left join acts as an inner join here, because these conditions fail for contacts
                // with no update rows.
                sql = "select coalesce(count(distinct(CAC.CONTATO)), 0) as TOTAL " +
                       "from CAC_CONTATO CAC " +
                 "inner join CAC_LEAD_CONTATO CLC " +
                        "on (CAC.EMPRESA = CLC.EMPRESA and CAC.REVENDA = CLC.REVENDA and CAC.CONTATO = CLC.CONTATO) " +
                  "left join CAC_ATUALIZACOES_LEADVW CAL on (CLC.ID_LEAD_VW = CAL.ID_LEAD_VW) " +
                 "inner join FAT_VENDEDOR FV " +
                        "on (CAC.EMPRESA = FV.EMPRESA and CAC.REVENDA = FV.REVENDA and CAC.USUARIO_ENCAMINHADO = FV.USUARIO) " +
                      "where CAC.ORIGEM = 'V' " +
                        "and CAC.ORIGEM_TRAFEGO in (:origemTrafegoLeadVw) " +
                        "and CAL.STATUS_LEAD = :statusLeads " +
                        "and CAC.DTA_CONTATO between :dataInicial" +
                        " and :dataFinal  ";

                if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
                {
                    sql += " and FV.TIME_VENDA in (:timeVenda) ";
                }
                if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
                {
                    sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
                }
                if (!String.IsNullOrEmpty(novoUsado))
                {
                    sql += " and CAC.NOVO_USADO in (" + novoUsado + ") ";
                }
                if (!String.IsNullOrEmpty(request.RevendaSelecionada))
                {
                    sql += " and CAC.EMPRESA = :Empresa " +
                              "and CAC.REVENDA = :RevendaSelecionada ";
                }
                else
                {
                    sql += " and CAC.EMPRESA = :Empresa " +
                              "and CAC.REVENDA = :Revenda ";
                }

                sql += "  and CAL.STATUS_LEAD = (select CAL1.STATUS_LEAD " +
                                                 "from CAC_ATUALIZACOES_LEADVW CAL1 " +
                                                "where CAL1.ID_LEAD_VW = CLC.ID_LEAD_VW " +
                                                  "and CAL1.SEQUENCIA = (select max(CAL2.SEQUENCIA) " +
                                                                          " from CAC_ATUALIZACOES_LEADVW CAL2 " +
                                                                         "where CAL2.ID_LEAD_VW = CLC.ID_LEAD_VW " +
                                                                           "and CAL2.STATUS_LEAD > -1 " +
                                                                           "and ENVIOU = 'S'))  ";
            }

            // ExecuteScalar reads the single TOTAL column. statusLeads is bound even for code 11,
            // whose text has no such placeholder.
            return DbContext.ExecuteScalar<int>(sql,
            new
            {
                statusLeads,
                novoUsado,
                timeVenda = timeVendas,
                dataInicial,
                dataFinal,
                origemTrafegoLeadVw,
                request.Empresa,
                request.Revenda,
                request.RevendaSelecionada,
            });
        }

        /// <summary>
        /// Lists the contacts behind one cell of the funnel table. tipo is the row label that
        /// PreencherTabelaGestaoLeads wrote, and it picks the origin code. campo names the column:
        /// NAOCONTATADOS, CONTATADOS, COMPARECIDOS or VENDAS, with anything else meaning Total. It
        /// picks the providence rule to add, mirroring the subqueries of MontaSQLERealizaConsulta,
        /// so the list matches the count shown.
        /// </summary>
        public MergulhoGestaoModel AbreMergulho(GestaoLeadsFAARequest request, string tipo, string campo)
        {
            string sql = "";
            string timeVendas = "";
            string novoUsado = "";
            DateTime dataInicial;
            DateTime dataFinal;
            CacParametroModulo cacParametroModulo = new CacParametroModulo();
            var cacParametro = cacParametroModulo.ObterRegistroCacParametro(request.Empresa, request.Revenda);
            string righCodigoFormaContatoWeb = "";
            int? righCodigoOrigemTrafego;
            bool verificaOrigemTrafego = false;
            switch (tipo)
            {
                case "Clientes website concessionária":
                    righCodigoOrigemTrafego = cacParametro.OrigemTrafegoIntegracao;
                    break;
                case "Clientes Leads Volkswagem":
                    righCodigoOrigemTrafego = cacParametro.OrigemTrafegoLeadvw;
                    // The VW label adds the join to lead records here.
                    verificaOrigemTrafego = true;
                    break;
                // Any label other than the first two, including the third row's, lands here. It
                // uses OrigemTrafegoIcarros with the lead join, as the count for that row did.
                default:
                    righCodigoOrigemTrafego = cacParametro.OrigemTrafegoIcarros;
                    verificaOrigemTrafego = true;
                    break;
            }
            // The window is built the same way as in MontaSQLERealizaConsulta, so the list covers
            // the same period the count used.
            if (request.TipoFiltro == 'P')
            {
                dataInicial = request.DataInicial.Value.Date;
                dataFinal = request.DataFinal.Value.UltimaHora();
            }
            else
            {
                dataInicial = new DateTime(request.Ano.Value, request.Mes.Value, 1);
                dataFinal = dataInicial.UltimoDia().UltimaHora();
            }

            // The same team fallback applies: an empty team list becomes "-1", so a set
            // GerenteVendas always adds the TIME_VENDA filter.
            timeVendas = new UsuariosModulo().BuscaTimeVenda(request.GerenteVendas.ToInt(), true);

            if (String.IsNullOrEmpty(timeVendas))
            {
                timeVendas = "-1";
            }

            novoUsado = VerificaNovosUsados(request);

            // Each row carries the contact, customer name and both user names. GU1 and GU2 are
            // joined in the WHERE at the end, so a contact whose opening or forwarded user has no
            // GER_USUARIO row is left out.
            sql = @" select CC.EMPRESA as Empresa, 
                                CC.REVENDA as Revenda, 
                                CC.CONTATO as Contato, 
                                case when CC.SITUACAO = 'A' then 'Aberto' else 'Fechado' end Situacao, 
                                FC.NOME NomeCliente, 
                                CC.DTA_CONTATO DtaContato, 
                               CC.DTA_NOVO_CONTATO DtaNovoContato, 
                                GU1.NOME UsuarioAbriu, 
                                GU2.NOME UsuarioEncaminhado 
                           from GER_USUARIO GU1, GER_USUARIO GU2, CAC_CONTATO CC 
                          inner join FAT_CLIENTE FC on (CC.CLIENTE = FC.CLIENTE) 
                          inner join FAT_VENDEDOR FV 
                                on (CC.EMPRESA = FV.EMPRESA and CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) ";

            if (verificaOrigemTrafego)
            {
                sql += @" inner join CAC_LEAD_CONTATO CLC on 
                   (CC.EMPRESA = CLC.EMPRESA and CC.REVENDA = CLC.REVENDA and CC.CONTATO = CLC.CONTATO) ";
            }

            // Only the three providence-based columns join CAC_PROVIDENCIA; Total and
            // NAOCONTATADOS list contacts without that join. righCodigoFormaContatoWeb collects
            // the form codes for the chosen column: web and phone for CONTATADOS, the presencial
            // code for COMPARECIDOS and VENDAS.
            if (campo == "CONTATADOS" || campo == "COMPARECIDOS" || campo == "VENDAS")
            {
                if (campo == "CONTATADOS")
                {
                    // Builds a comma list of the web and phone form codes, leaving out one that is
                    // not configured.
                    righCodigoFormaContatoWeb = righCodigoFormaContatoWeb + ListaFormasContato(cacParametro.RseFormaweb, cacParametro.RseFormatel);
                }
                else
                {
                    // The presencial code is appended to the empty starting value, so the variable
                    // holds that code alone.
                    righCodigoFormaContatoWeb = righCodigoFormaContatoWeb + cacParametro.RseFormapre;
                }
                sql += @"inner join CAC_PROVIDENCIA PROV 
              on (CC.EMPRESA = PROV.EMPRESA and CC.REVENDA = PROV.REVENDA and CC.CONTATO = PROV.CONTATO) ";
            }

            sql += " where CC.ORIGEM = 'V' ";

            // Without a configured origin the IN holds only null, which matches no row. The list
            // is then empty, just as the row's counts were never filled.
            if (!righCodigoOrigemTrafego.HasValue)
            {
                sql += " and CC.ORIGEM_TRAFEGO in (null) ";
            }
            else
            {
                sql += " and CC.ORIGEM_TRAFEGO in (:origemTrafego) ";
            }

            // Both window limits are bound, and between includes both ends, as in the counts.
            sql += " and CC.DTA_CONTATO between :dataInicial" +
                          " and :dataFinal ";

            // NAOCONTATADOS excludes contacts that have a web or phone providence under the same
            // filters, as the NaoContatados count does. The inner query uses the alias CAC so its
            // columns are distinct from the outer CC.
            if (campo == "NAOCONTATADOS")
            {
                sql += "  and CC.CONTATO not in (select CAC.CONTATO from CAC_CONTATO CAC ";

                if (verificaOrigemTrafego)
                {
                    sql += "  inner join CAC_LEAD_CONTATO CLC on " +
                                  "(CAC.EMPRESA = CLC.EMPRESA and CAC.REVENDA = CLC.REVENDA and CAC.CONTATO = CLC.CONTATO) ";
                }


                sql += "   inner join FAT_VENDEDOR FV on " +
                                          "(CAC.EMPRESA = FV.EMPRESA and CAC.REVENDA = FV.REVENDA and CAC.USUARIO_ENCAMINHADO = FV.USUARIO) " +
                                "inner join CAC_PROVIDENCIA PROV on " +
                                          "(CAC.EMPRESA = PROV.EMPRESA and CAC.REVENDA = PROV.REVENDA and CAC.CONTATO = PROV.CONTATO) " +
                                   "where CAC.ORIGEM = 'V' ";

                if (!righCodigoOrigemTrafego.HasValue)
                {
                    sql += " and CAC.ORIGEM_TRAFEGO in ('') ";
                }
                else
                {
                    sql += " and CAC.ORIGEM_TRAFEGO in (:origemTrafego) ";
                }

                sql += $@"  and PROV.PROVIDENCIA = (select min(PP.PROVIDENCIA) 
                                                               from CAC_PROVIDENCIA PP 
                                                              where PP.EMPRESA = CAC.EMPRESA 
                                                                and PP.REVENDA = CAC.REVENDA 
                                                                and PP.CONTATO = CAC.CONTATO 
                                                                and PP.FORMA_CONTATO in ({ListaFormasContato(cacParametro.RseFormaweb, cacParametro.RseFormatel)})) ";
                // The team, seller, new/used and dealer filters are repeated inside the excluded
                // set, matching the count's NaoContatados subquery.
                if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
                {
                    sql += " and FV.TIME_VENDA in (:timeVenda) ";
                }
                if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
                {
                    sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
                }
                if (!String.IsNullOrEmpty(novoUsado))
                {
                    sql += " and CAC.NOVO_USADO in (" + novoUsado + ") ";
                }
                if (!String.IsNullOrEmpty(request.RevendaSelecionada))
                {
                    sql += " and CAC.EMPRESA = :Empresa " +
                              "and CAC.REVENDA = :RevendaSelecionada ";
                }
                else
                {
                    sql += " and CAC.EMPRESA = :Empresa " +
                              "and CAC.REVENDA = :Revenda ";
                }
                // The inner date test also closes the NOT IN set opened above.
                sql += "  and CAC.DTA_CONTATO between :dataInicial" +
                               " and :dataFinal) ";
            }

            // The PROV row must be the contact's lowest-numbered providence among the chosen
            // forms, so the join adds one row per contact, not one per providence.
            // ListaFormasContato with a null second part just strips the collected codes and gives
            // null when none are set. For example, web 3 and phone 5 yield 3,5 again.
            if (campo == "CONTATADOS" || campo == "COMPARECIDOS" || campo == "VENDAS")
            {
                sql += @" and PROV.PROVIDENCIA = (select min(PP.PROVIDENCIA) 
                                 from CAC_PROVIDENCIA PP 
                                where PP.EMPRESA = CC.EMPRESA 
                                  and PP.REVENDA = CC.REVENDA 
                                  and PP.CONTATO = CC.CONTATO 
                                  and PP.FORMA_CONTATO in (" + ListaFormasContato(righCodigoFormaContatoWeb, null) + @")) ";
                // VENDAS keeps the COMPARECIDOS rule and adds RESULTADO 'R', as the Vendas count
                // does.
                if (campo == "VENDAS")
                {
                    sql += " and CC.RESULTADO = 'R' ";
                }

            }

            // These outer filters apply to every campo value. The dealer falls back to
            // request.Revenda when RevendaSelecionada is empty.
            if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
            {
                sql += " and FV.TIME_VENDA in (:timeVenda) ";
            }
            if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
            {
                sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
            }
            if (!String.IsNullOrEmpty(novoUsado))
            {
                sql += " and CC.NOVO_USADO in (" + novoUsado + ") ";
            }
            if (!String.IsNullOrEmpty(request.RevendaSelecionada))
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :RevendaSelecionada ";
            }
            else
            {
                sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :Revenda ";
            }

            sql += @"   and GU1.USUARIO = CC.USUARIO_ABRIU 
                             and GU2.USUARIO = CC.USUARIO_ENCAMINHADO ";

            var infoMergulho = new MergulhoGestaoModel();
            // origemTrafego is bound from the nullable origin code. Its placeholder appears in the
            // text only when the code has a value.
            infoMergulho.InfoTela = DbContext.ObterLista<InfoMergulhoGestaoModel>(sql,
            new
            {
                request.Empresa,
                request.Revenda,
                request.RevendaSelecionada,
                dataInicial,
                dataFinal,
                novoUsado,
                origemTrafego = righCodigoOrigemTrafego,
                timeVenda = timeVendas
            }, buffered: true);

            string nomeTela = "";
            // An unknown campo shows as Total, the same default the query followed when it added
            // no providence rule.
            switch (campo)
            {
                case "NAOCONTATADOS":
                    nomeTela = "Cliente Não Contatados";
                    break;
                case "CONTATADOS":
                    nomeTela = "Cliente Contatados";
                    break;
                case "COMPARECIDOS":
                    nomeTela = "Comparecimentos";
                    break;
                case "VENDAS":
                    nomeTela = "Vendas";
                    break;
                default:
                    nomeTela = "Total";
                    break;
            }
            // The title joins the column name and the row label, so the same label that chose the
            // origin appears on screen.
            infoMergulho.NomeTela = "Detalhamento dos Contatos - " + nomeTela + " - " + tipo;

            return infoMergulho;
        }

        /// <summary>
        /// Lists the contacts behind one row of the status table. descricaoEscolhida is the
        /// Descricao text that PreencherTabelaStatusLeads wrote, mapped back to the status code
        /// RetornaLeads counted. formaContato holds that status code and is compared with
        /// CAL.STATUS_LEAD.
        /// </summary>
        public MergulhoGestaoModel AbreMergulhoLeads(GestaoLeadsFAARequest request, string descricaoEscolhida)
        {
            string sql = "";
            string timeVendas = "";
            string novoUsado = "";
            DateTime dataInicial;
            DateTime dataFinal;
            CacParametroModulo cacParametroModulo = new CacParametroModulo();
            var cacParametro = cacParametroModulo.ObterRegistroCacParametro(request.Empresa, request.Revenda);
            int formaContato;

            // Any text not listed, including Visualizados, maps to 10, so a label that does not
            // match exactly lists status 10.
            switch (descricaoEscolhida)
            {
                case "Em negociação":
                    formaContato = 1;
                    break;
                case "Cliente sem interesse":
                    formaContato = 2;
                    break;
                case "Cliente comprou em outra concessionaria":
                    formaContato = 3;
                    break;
                case "Comprou outra marca":
                    formaContato = 4;
                    break;
                case "Telefone não existente":
                    formaContato = 5;
                    break;
                case "Cliente não atendeu":
                    formaContato = 6;
                    break;
                case "Veiculo vendido":
                    formaContato = 7;
                    break;
                case "Cliente faleceu":
                    formaContato = 8;
                    break;
                case "Cliente reagendado":
                    formaContato = 9;
                    break;
                case "Não visualizado":
                    formaContato = 11;
                    break;
                default:
                    formaContato = 10;
                    break;
            }

            // The window, team fallback and new/used list are built as in RetornaLeads, so the
            // list covers the same contacts the count did.
            if (request.TipoFiltro == 'P')
            {
                dataInicial = request.DataInicial.Value.Date;
                dataFinal = request.DataFinal.Value.UltimaHora();
            }
            else
            {
                dataInicial = new DateTime(request.Ano.Value, request.Mes.Value, 1);
                dataFinal = dataInicial.UltimoDia().UltimaHora();
            }

            timeVendas = new UsuariosModulo().BuscaTimeVenda(request.GerenteVendas.ToInt(), true);

            if (String.IsNullOrEmpty(timeVendas))
            {
                timeVendas = "-1";
            }

            novoUsado = VerificaNovosUsados(request);

            // Code 11 repeats RetornaLeads' complement rule: it lists contacts with no latest sent
            // status.
            if (formaContato == 11)
            {
                sql = @"select CC.EMPRESA as Empresa, 
                                  CC.REVENDA as Revenda, 
                                  CC.CONTATO as Contato, 
                                  case when CC.SITUACAO = 'A' then 'Aberto' else 'Fechado' end Situacao, 
                                  FC.NOME NomeCliente, 
                                  CC.DTA_CONTATO DtaContato, 
                                  CC.DTA_NOVO_CONTATO DtaNovoContato, 
                                  GU1.NOME UsuarioAbriu, 
                                  GU2.NOME UsuarioEncaminhado
                             from GER_USUARIO GU1, GER_USUARIO GU2, CAC_CONTATO CC 
                            inner join FAT_CLIENTE FC on (CC.CLIENTE = FC.CLIENTE) 
                            inner join FAT_VENDEDOR FV 
                                  on (CC.EMPRESA = FV.EMPRESA and CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) 
                            inner join CAC_LEAD_CONTATO CLC 
                                  on (CC.EMPRESA = CLC.EMPRESA and CC.REVENDA = CLC.REVENDA and CC.CONTATO = CLC.CONTATO) 
                             left join CAC_ATUALIZACOES_LEADVW CAL on (CLC.ID_LEAD_VW = CAL.ID_LEAD_VW) 
                                where CC.ORIGEM = 'V' ";

                // The origin comes from request.Revenda's parameters. When it is unset, the IN
                // holds only null and the list is empty, just as RetornaLeads returns 0.
                if (!cacParametro.OrigemTrafegoLeadvw.HasValue)
                {
                    sql += "  and CC.ORIGEM_TRAFEGO in (null)";
                }
                else
                {
                    sql += "  and CC.ORIGEM_TRAFEGO in (:OrigemTrafegoLeadvw)";
                }

                sql += "   and CC.DTA_CONTATO between :dataInicial" +
                                             " and :dataFinal";

                if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
                {
                    sql += " and FV.TIME_VENDA in (:timeVenda) ";
                }
                if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
                {
                    sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
                }
                if (!String.IsNullOrEmpty(novoUsado))
                {
                    sql += " and CC.NOVO_USADO in (" + novoUsado + ") ";
                }
                if (!String.IsNullOrEmpty(request.RevendaSelecionada))
                {
                    sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :RevendaSelecionada ";
                }
                else
                {
                    sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :Revenda ";
                }

                // GROUP BY over every selected column collapses the duplicates that the left join
                // to CAC_ATUALIZACOES_LEADVW produces, one per update row, into one row per
                // contact.
                sql += "   " +
                                  "and GU1.USUARIO = CC.USUARIO_ABRIU " +
                                  "and GU2.USUARIO = CC.USUARIO_ENCAMINHADO " +
                          "and CC.CONTATO not in " +
                                              "(select CAC.CONTATO from CAC_CONTATO CAC " +
                                               "inner join CAC_LEAD_CONTATO CLC on " +
                                                         "(CAC.EMPRESA = CLC.EMPRESA and CAC.REVENDA = CLC.REVENDA and CAC.CONTATO = CLC.CONTATO) " +
                                                "left join CAC_ATUALIZACOES_LEADVW CAL on (CLC.ID_LEAD_VW = CAL.ID_LEAD_VW) " +
                                                "inner join FAT_VENDEDOR FV on " +
                                                          "(CAC.EMPRESA = FV.EMPRESA and CAC.REVENDA = FV.REVENDA and CAC.USUARIO_ENCAMINHADO = FV.USUARIO) " +
                                                   "where CAC.DTA_CONTATO between :dataInicial" +
                                                                             " and :dataFinal " +
                                                     "and CAL.STATUS_LEAD = (select CAL1.STATUS_LEAD " +
                                                                              "from CAC_ATUALIZACOES_LEADVW CAL1 " +
                                                                             "where CAL1.ID_LEAD_VW = CLC.ID_LEAD_VW " +
                                                                               "and CAL1.SEQUENCIA = (select max(CAL2.SEQUENCIA) " +
                                                                                                       "from CAC_ATUALIZACOES_LEADVW CAL2 " +
                                                                                                      "where CAL2.ID_LEAD_VW = CLC.ID_LEAD_VW " +
                                                                                                        "and CAL2.STATUS_LEAD > -1 " +
                                                                                                        "and ENVIOU = 'S'))) " +
                          "GROUP BY CC.EMPRESA, CC.REVENDA, CC.CONTATO, CC.SITUACAO, FC.NOME, CC.DTA_CONTATO, CC.DTA_NOVO_CONTATO, " +
                                   "GU1.NOME, GU2.NOME";
            }
            else
            {
                // Other codes use the same double test on STATUS_LEAD as RetornaLeads, bound here
                // as :formaContato, so a lead appears only under its latest sent status.
                sql = @" select CC.EMPRESA as Empresa, 
                                      CC.REVENDA as Revenda, 
                                      CC.CONTATO as Contato, 
                                      case when CC.SITUACAO = 'A' then 'Aberto' else 'Fechado' end Situacao, 
                                      FC.NOME as NomeCliente, 
                                      CC.DTA_CONTATO as DtaContato, 
                                      CC.DTA_NOVO_CONTATO as DtaNovoContato, 
                                      GU1.NOME UsuarioAbriu, 
                                      GU2.NOME UsuarioEncaminhado 
                                 from GER_USUARIO GU1, GER_USUARIO GU2, CAC_CONTATO CC 
                                inner join FAT_CLIENTE FC on (CC.CLIENTE = FC.CLIENTE) 
                                inner join FAT_VENDEDOR FV 
                                      on (CC.EMPRESA = FV.EMPRESA and CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) 
                                inner join CAC_LEAD_CONTATO CLC 
                                      on (CC.EMPRESA = CLC.EMPRESA and CC.REVENDA = CLC.REVENDA and CC.CONTATO = CLC.CONTATO) 
                                 left join CAC_ATUALIZACOES_LEADVW CAL on (CLC.ID_LEAD_VW = CAL.ID_LEAD_VW) 
                                     where CC.ORIGEM = 'V' ";

                if (!cacParametro.OrigemTrafegoLeadvw.HasValue)
                {
                    sql += "  and CC.ORIGEM_TRAFEGO in (null)";
                }
                else
                {
                    sql += "  and CC.ORIGEM_TRAFEGO in (:OrigemTrafegoLeadvw)";
                }

                sql += "    and CAL.STATUS_LEAD = :formaContato " +
                           "and CC.DTA_CONTATO between :dataInicial" +
                           " and :dataFinal" +
                           " and CAL.STATUS_LEAD = (select CAL1.STATUS_LEAD " +
                                                    "from CAC_ATUALIZACOES_LEADVW CAL1 " +
                                                   "where CAL1.ID_LEAD_VW = CLC.ID_LEAD_VW " +
                                                     "and CAL1.SEQUENCIA = (select max(CAL2.SEQUENCIA) " +
                                                                             "from CAC_ATUALIZACOES_LEADVW CAL2 " +
                                                                            "where CAL2.ID_LEAD_VW = CLC.ID_LEAD_VW " +
                                                                              "and CAL2.STATUS_LEAD > -1 " +
                                                                              "and ENVIOU = 'S')) ";

                if (request.GerenteVendas != null && !String.IsNullOrEmpty(timeVendas))
                {
                    sql += " and FV.TIME_VENDA in (:timeVenda) ";
                }
                if (!String.IsNullOrEmpty(request.VendedoresSelecionados))
                {
                    sql += " and FV.VENDEDOR in (" + ListaNumerica(request.VendedoresSelecionados) + ") ";
                }
                if (!String.IsNullOrEmpty(novoUsado))
                {
                    sql += " and CC.NOVO_USADO in (" + novoUsado + ") ";
                }
                if (!String.IsNullOrEmpty(request.RevendaSelecionada))
                {
                    sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :RevendaSelecionada ";
                }
                else
                {
                    sql += " and CC.EMPRESA = :Empresa " +
                              "and CC.REVENDA = :Revenda ";
                }

                // Several update rows can carry the status being listed, so the GROUP BY is still
                // needed to show each contact once.
                sql += "  and GU1.USUARIO = CC.USUARIO_ABRIU " +
                              "and GU2.USUARIO = CC.USUARIO_ENCAMINHADO " +
                              "GROUP BY CC.EMPRESA, CC.REVENDA, CC.CONTATO, CC.SITUACAO, FC.NOME, CC.DTA_CONTATO, CC.DTA_NOVO_CONTATO, " +
                                       "GU1.NOME, GU2.NOME";
            }

            var infoMergulho = new MergulhoGestaoModel();
            // The anonymous member cacParametro.OrigemTrafegoLeadvw takes its name from the
            // property, which matches the :OrigemTrafegoLeadvw placeholder.
            infoMergulho.InfoTela = DbContext.ObterLista<InfoMergulhoGestaoModel>(sql,
            new
            {
                request.Empresa,
                request.Revenda,
                request.RevendaSelecionada,
                novoUsado,
                formaContato,
                dataInicial,
                dataFinal,
                cacParametro.OrigemTrafegoLeadvw,
                timeVenda = timeVendas
            }, buffered: true);
            // The title uses the chosen description with a fixed Total suffix, since this table
            // has one count per row.
            infoMergulho.NomeTela = "Detalhamento dos Contatos - " + descricaoEscolhida + " - Total";

            return infoMergulho;
        }

        /// <summary>
        /// Strips a comma list before it is spliced into SQL text by deleting every character that
        /// is not a digit or a comma.
        /// </summary>
        private static string ListaNumerica(string lista)
        {
            // Null stays null, and an empty string comes back empty from the replace.
            if (lista == null)
                return lista;

            // Only commas separate values: "10, 20" becomes "10,20", but "10;20" becomes "1020".
            return Regex.Replace(lista, "[^0-9,]", "");
        }

        private static string ListaFormasContato(string formaWeb, string formaTel)
        {
            // Each code goes through ListaNumerica, and the empty results are dropped. Web "3"
            // with phone "5" gives "3,5", and null with "5" gives "5".
            var partes = new[] { ListaNumerica(formaWeb), ListaNumerica(formaTel) }.Where(forma => !String.IsNullOrEmpty(forma)).ToList();
            // With neither code set, the word null is returned, so the surrounding IN (null)
            // matches no row instead of holding an empty list.
            return partes.Count > 0 ? String.Join(",", partes) : "null";
        }
    }
}
