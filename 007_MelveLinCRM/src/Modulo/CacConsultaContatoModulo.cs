/*
 * Builds the SQL behind a contact search. Static methods return SelRegistro descriptors for
 * multi-select lookups (resales, traffic origins and subtypes, sales teams, event lists, users),
 * and ObterResultadoConsulta turns a CacConsultaContatoEntradaModel into one large query run
 * through Conexao. The lookup builders read the company code from empresa and the current choice
 * from the inherited Selecionados. Lookups that depend on an earlier choice take it as a
 * comma-separated string, which becomes an array parameter for an IN clause.
 * ObterResultadoConsulta first fills string fragments: the FROM clause in campoSelect, the date
 * column in abertoFechado, and filters that stay empty when their input is unused. It then splices
 * them into a fixed select text, with code lists passing through ListaSql and dates through
 * ComAspasSimples.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Lookup descriptors and the search query for contacts; every SelRegistro builder copies the
    /// Selecionados inherited from BuscaSelRegistro into fSelecionados, so pickers open with the
    /// caller's current choice checked.
    /// </summary>
    public class CacConsultaContatoModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Company code interpolated into the WHERE text of each lookup query in this class.
        /// </summary>
        public int empresa { get; set; }

        /// <summary>
        /// Resale picker for the company: two string-keyed columns, multiple choice, first column
        /// as index. The builders below follow the same shape and differ only in query, key columns
        /// and parameters.
        /// </summary>
        public static SelRegistro SelRegistroRevenda(CacConsultaContatoModulo pFiltro)
        {
            SelRegistro Sel = new SelRegistro();
            Sel.fChaveTipoString = true;
            Sel.fCampoChave = "Código,Descrição";
            Sel.fCommandText = $" select REVENDA, NOME_FANTASIA from GER_REVENDA WHERE EMPRESA={pFiltro.empresa} order by REVENDA";

            Sel.Colunas = new string[] { "Código", "Descrição" };
            Sel.fIndice = 0;
            Sel.fMultiplaEscolha = true;
            Sel.fSelecionados = pFiltro.Selecionados;
            return Sel;
        }

        /// <summary>
        /// Traffic-origin picker; rows with INATIVO_CONSULTAS = 'S' are left out, and so are rows
        /// where it is NULL, since NULL &lt;&gt; 'S' is not true in SQL.
        /// </summary>
        public static SelRegistro SelRegistroOrigemTrafego(CacConsultaContatoModulo pFiltro)
        {
            SelRegistro Sel = new SelRegistro();
            Sel.fChaveTipoString = true;
            Sel.fCampoChave = "Código,Descrição";
            Sel.fCommandText = $" SELECT ORIGEM_TRAFEGO, DES_ORIGEM_TRAFEGO FROM CAC_ORIGEM_TRAFEGO WHERE EMPRESA={pFiltro.empresa} \n" +
                              $"                                              AND INATIVO_CONSULTAS <> 'S' ORDER BY ORIGEM_TRAFEGO";

            Sel.Colunas = new string[] { "Código", "Descrição" };
            Sel.fIndice = 0;
            Sel.fMultiplaEscolha = true;
            Sel.fSelecionados = pFiltro.Selecionados;
            return Sel;
        }

        /// <summary>
        /// Subtype picker limited to the origins already chosen, with the origin as the first key
        /// column.
        /// </summary>
        public static SelRegistro SelRegistroSubtipoTrafego(CacConsultaContatoModulo pFiltro, string origem)
        {
            SelRegistro Sel = new SelRegistro();
            Sel.fChaveTipoString = true;
            Sel.fCampoChave = "Origem,Código,Descrição";
            Sel.fCommandText = $" SELECT ORIGEM_TRAFEGO, SUBTIPO, DES_SUBTIPO FROM CAC_SUBTIPO_TRAFEGO WHERE \n" +
                              $"                                                     EMPRESA={pFiltro.empresa} AND ORIGEM_TRAFEGO in :origem ORDER BY ORIGEM_TRAFEGO, SUBTIPO";
            // origem is a comma-separated list such as "2,5", split into an array bound to :origem
            // for the IN; a null origem throws on Split.
            Sel.Parameters = new { origem = origem.Split(',') };

            Sel.Colunas = new string[] { "Origem", "Código", "Descrição" };
            Sel.fIndice = 0;
            Sel.fMultiplaEscolha = true;
            Sel.fSelecionados = pFiltro.Selecionados;
            return Sel;
        }

        /// <summary>
        /// Sales-team picker for the chosen resales; the query has no ORDER BY, so row order is
        /// left to the database.
        /// </summary>
        public static SelRegistro SelRegistroTimeVendas(CacConsultaContatoModulo pFiltro, string revenda)
        {
            SelRegistro Sel = new SelRegistro();
            Sel.fChaveTipoString = true;
            Sel.fCampoChave = "Código Revenda,Código Time,Descrição";
            Sel.fCommandText = $" Select REVENDA, TIME_VENDA, DES_TIME_VENDA from FAT_TIME_VENDA where \n" +
                              $"                                                        EMPRESA={pFiltro.empresa} AND REVENDA IN :revenda";
            // Same comma split as the subtype picker, bound to :revenda.
            Sel.Parameters = new { revenda = revenda.Split(',') };

            Sel.Colunas = new string[] { "Código Revenda", "Código Time", "Descrição" };
            Sel.fIndice = 0;
            Sel.fMultiplaEscolha = true;
            Sel.fSelecionados = pFiltro.Selecionados;
            return Sel;
        }

        /// <summary>
        /// Event-list picker for the company, ordered by event code.
        /// </summary>
        public static SelRegistro SelRegistroListaEventos(CacConsultaContatoModulo pFiltro)
        {
            SelRegistro Sel = new SelRegistro();
            Sel.fChaveTipoString = true;
            Sel.fCampoChave = "Código,Descrição";
            Sel.fCommandText = $" Select EVENTO, DESCRICAO from CAC_LISTA_EVENTOS where EMPRESA={pFiltro.empresa} order by EVENTO";

            Sel.Colunas = new string[] { "Código", "Descrição" };
            Sel.fIndice = 0;
            Sel.fMultiplaEscolha = true;
            Sel.fSelecionados = pFiltro.Selecionados;
            return Sel;
        }

        /// <summary>
        /// Users who are sellers in a department identified 'V' in one of the given resales; a NULL
        /// ATIVO counts as 'S', so only users explicitly set to another value are hidden.
        /// </summary>
        public static SelRegistro SelRegistroUsuario(CacConsultaContatoModulo pFiltro, string revenda)
        {
            SelRegistro Sel = new SelRegistro();
            Sel.fChaveTipoString = true;
            Sel.fCampoChave = "Código,Nome";
            Sel.fCommandText = $"select USU.USUARIO, USU.NOME from GER_USUARIO USU, FAT_VENDEDOR FV, \n" +
                              $"                                                   GER_DEPARTAMENTO DEP where FV.USUARIO = USU.USUARIO and FV.EMPRESA = DEP.EMPRESA \n" +
                              $"                                                   and FV.REVENDA = DEP.REVENDA and FV.DEPARTAMENTO = DEP.DEPARTAMENTO \n" +
                              $"                                                   and DEP.IDENTIFICACAO = 'V' and FV.EMPRESA = {pFiltro.empresa} and FV.REVENDA in :revenda \n" +
                              $"                                                   and coalesce(USU.ATIVO,'S') = 'S' order by NOME";
            Sel.Parameters = new { revenda = revenda.Split(',') };

            Sel.Colunas = new string[] { "Código", "Nome" };
            Sel.fIndice = 0;
            Sel.fMultiplaEscolha = true;
            Sel.fSelecionados = pFiltro.Selecionados;
            return Sel;
        }

        /// <summary>
        /// Each char input is compared against fixed codes, and any other value leaves the matching
        /// filter off. The exception is abertoFechado, where anything but 'A' filters on closing
        /// date.
        /// </summary>
        public List<CacConsultaContatoModel> ObterResultadoConsulta(CacConsultaContatoEntradaModel model)
        {
            string situacao = "";
            string abertoFechado = "";
            string subtPsq = "";
            string parVendedor = "";
            string parOrgTrafego = "";
            string parSubtTrafego = "";
            string parTimeVenda = "";
            string sAuxTimeVenda = "";
            string listaOrigens = "";
            string orgSubtTrafego = "";
            string campoSelect = "";
            string sFiltroVenda = "";
            string whereEventos = "";
            string campoTipoFiltro = "";

            // With no origin chosen, all nine origin codes are allowed; ListaSql strips and
            // re-quotes them, so this quoted default and a plain "M,P" input end up in the same
            // form.
            if (model.origemContato == null)
            {
                listaOrigens = "'M', 'P', 'V', 'O', 'T', 'R', 'G', 'C', 'K'";
            }
            else
            {
                listaOrigens = model.origemContato;
            }

            if (model.eventos != null)
            {
                // Keeps contacts whose client has at least one of the chosen events.
                whereEventos = $"and exists (Select EVENTO from FAT_CLIENTE_EVENTOS where EMPRESA = CAC.EMPRESA and CLIENTE = CAC.CLIENTE and EVENTO in ({ListaSql(model.eventos)}))";
                // campoSelect carries the last select column plus the whole FROM clause, so both
                // branches must keep the aliases the WHERE uses. FCE joins every event of the
                // client, not only the chosen ones, so a contact can appear once per event row.
                campoSelect = ", CLE.DESCRICAO DescricaoEvento from GER_USUARIO GUR, CAC_ORIGEM_TRAFEGO COT, FAT_CLIENTE CLI left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = CLI.CLIENTE) , CAC_FORMA_CONTATO CFC, CAC_CONTATO CAC left join CAC_AGENDA_PESQUISA CAP on(CAP.EMPRESA = CAC.EMPRESA and CAP.REVENDA = CAC.REVENDA and CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA) left join FAT_CLIENTE_EVENTOS FCE on (FCE.EMPRESA = CAC.EMPRESA and FCE.REVENDA = CAC.REVENDA and FCE.CLIENTE = CAC.CLIENTE) left join CAC_LISTA_EVENTOS CLE on (CLE.EMPRESA = FCE.EMPRESA and CLE.EVENTO = FCE.EVENTO) ";
            }
            else
            {
                // An empty DescricaoEvento keeps the same column list as the events branch.
                campoSelect = " ,cast('' as varchar(1)) DescricaoEvento from GER_USUARIO GUR, CAC_ORIGEM_TRAFEGO COT, FAT_CLIENTE CLI left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = CLI.CLIENTE) , CAC_FORMA_CONTATO CFC, CAC_CONTATO CAC left join CAC_AGENDA_PESQUISA CAP on(CAP.EMPRESA = CAC.EMPRESA and CAP.REVENDA = CAC.REVENDA and CAP.AGENDA_PESQUISA = CAC.AGENDA_PESQUISA)";
            }

            if (model.resgate == 'S')
            {
                // resgate 'S' keeps only contacts that have a RESGATE value.
                subtPsq = " and CAC.RESGATE IS NOT NULL";
            }

            if (model.acaoCorretiva == 'S')
            {
                // acaoCorretiva 'S' keeps contacts with at least one providence marked as a
                // complaint; parOrgTrafego holds only this filter.
                parOrgTrafego = "and EXISTS (SELECT CPR.RECLAMACAO FROM CAC_PROVIDENCIA CPR WHERE CPR.EMPRESA = CAC.EMPRESA AND CPR.REVENDA = CAC.REVENDA AND CPR.CONTATO = CAC.CONTATO AND CPR.RECLAMACAO = 'S')";
            }

            // tipoDeFiltro picks the user column that usuarios is matched against: who opened the
            // contact, who it was first forwarded to, or who holds it now. The fragment ends at
            // the column name, waiting for the IN list.
            if (model.tipoDeFiltro == 'A')
            {
                campoTipoFiltro = " and CAC.USUARIO_ABRIU";
            }
            else if (model.tipoDeFiltro == 'P')
            {
                campoTipoFiltro = "and CAC.USUARIO_ENCAMINHADO_ORIGINAL";
            }
            else if (model.tipoDeFiltro == 'E')
            {
                campoTipoFiltro = "and CAC.USUARIO_ENCAMINHADO";
            }

            if (model.usuarios != null)
            {
                // usuarios is expected together with tipoDeFiltro 'A', 'P' or 'E', which supplies
                // the column before " in (".
                parVendedor = campoTipoFiltro + " in (" + ListaSql(model.usuarios) + ")";
            }

            if (model.semParticipacao == 'O')
            {
                // semParticipacao 'O' or 'V' drops contacts where any providence was recorded by a
                // seller of that FUNCAO in the same resale.
                parTimeVenda = " and not EXISTS (Select CPR.PROVIDENCIA from CAC_PROVIDENCIA CPR, FAT_VENDEDOR FVE where CPR.EMPRESA = CAC.EMPRESA and CPR.REVENDA = CAC.REVENDA and CPR.CONTATO = CAC.CONTATO and FVE.EMPRESA = CPR.EMPRESA and FVE.REVENDA = CPR.REVENDA and FVE.USUARIO = CPR.USUARIO and FVE.FUNCAO = 'O')";
            }
            else if (model.semParticipacao == 'V')
            {
                parTimeVenda = " and not EXISTS (Select CPR.PROVIDENCIA from CAC_PROVIDENCIA CPR, FAT_VENDEDOR FVE where CPR.EMPRESA = CAC.EMPRESA and CPR.REVENDA = CAC.REVENDA and CPR.CONTATO = CAC.CONTATO and FVE.EMPRESA = CPR.EMPRESA and FVE.REVENDA = CPR.REVENDA and FVE.USUARIO = CPR.USUARIO and FVE.FUNCAO = 'V')";
            }
            else
            {
                parTimeVenda = "";
            }

            if (model.abertoFechado == 'A')
            {
                // The fragment ends at the column, and the fixed "between" in the query completes
                // it with dataAbertura and dataFechamento.
                abertoFechado = "and  CAC.DTA_CONTATO";

                // The situation filter applies only when filtering by contact date: 'A' means
                // anything not closed, 'F' means closed.
                if (model.situacaoContato == 'A')
                {
                    situacao = "and  CAC.SITUACAO <> 'F'";
                }
                else if (model.situacaoContato == 'F')
                {
                    situacao = "and CAC.SITUACAO = 'F'";
                }
                else
                {
                    situacao = "";
                }
            }
            else
            {
                // For any other abertoFechado value the range applies to DTA_FECHAMENTO and
                // situacao stays empty.
                abertoFechado = " and CAC.DTA_FECHAMENTO";
            }

            // subtipoTrafego takes precedence, so trafego is ignored when both are set; items are
            // "origin.subtype" pairs separated by commas.
            if (model.subtipoTrafego != null)
            {
                foreach (var itens in model.subtipoTrafego.Split(','))
                {
                    string origem;
                    string listaSubt;

                    // The text before the first dot is the origin and the rest is the subtype; an
                    // item with no dot makes IndexOf return -1, and Substring then throws
                    // ArgumentOutOfRangeException.
                    origem = itens.Substring(0, itens.IndexOf("."));
                    listaSubt = itens.Substring((itens.IndexOf(".") + 1), (itens.Length - (itens.IndexOf(".") + 1)));

                    // For "1.3,2.5" this yields the terms CAC.ORIGEM_TRAFEGO = (literal of 1) and
                    // CAC.SUBTIPO_TRAFEGO in (literal of 3), then the same for 2 and 5, joined by
                    // OR. Each pair is its own term, even when origins repeat.
                    orgSubtTrafego = orgSubtTrafego + " CAC.ORIGEM_TRAFEGO = " + ListaSql(origem) + " and CAC.SUBTIPO_TRAFEGO in (" + ListaSql(listaSubt) + ") ";
                    orgSubtTrafego += " OR ";
                }

                // Removes the final " OR " (4 characters) left by the last pass; the parentheses
                // keep the ORs from breaking out of the surrounding AND chain.
                orgSubtTrafego = orgSubtTrafego.Substring(0, orgSubtTrafego.Length - 4);
                parSubtTrafego = "and (" + orgSubtTrafego + ")";
            }
            else if (model.trafego != null)
            {
                // Without subtypes, whole origins are matched.
                parSubtTrafego = "and CAC.ORIGEM_TRAFEGO in(" + ListaSql(model.trafego) + ")";
            }

            if (model.timeVenda != null)
            {
                // timeVenda holds "resale.team" pairs and is split like the subtypes, including
                // the throw on an item without a dot.
                foreach (var timev in model.timeVenda.Split(','))
                {
                    string pRevenda;
                    string pTimeVenda;

                    pRevenda = timev.Substring(0, timev.IndexOf("."));
                    pTimeVenda = timev.Substring((timev.IndexOf(".") + 1), (timev.Length - (timev.IndexOf(".") + 1)));
                    sAuxTimeVenda = sAuxTimeVenda + " (REVENDA = " + ListaSql(pRevenda) + " and TIME_VENDA = " + ListaSql(pTimeVenda) + ") ";
                    sAuxTimeVenda += " OR ";
                }

                // Removes the trailing " OR ", as with the subtypes.
                sAuxTimeVenda = sAuxTimeVenda.Substring(0, sAuxTimeVenda.Length - 4);

                // Keeps contacts whose current holder is a seller in at least one of the
                // resale/team pairs.
                sFiltroVenda = "and exists(Select VENDEDOR from FAT_VENDEDOR where EMPRESA = CAC.EMPRESA and USUARIO = CAC.USUARIO_ENCAMINHADO and(" + sAuxTimeVenda + "))";
            }

            // SituacaoCon takes the first non-null of: 'E' if closed, 'R' if RESGATE is 'S', else
            // 'C' with providences or 'I' without; an open contact with no rescue and two
            // providences gives 'C'. QtdDias is dataAtual minus DTA_CONTATO in days. IIStatus is
            // 'A' only for an open contact whose next-contact date is before dataAtual. Interest
            // columns read the contact's highest INTERESSE row, and DesMotivo reads the
            // highest-numbered providence, giving null when it has no motive. GUR, COT and CFC are
            // inner joins, so contacts without a matching row there are left out.
            string query = $@"select CAC.EMPRESA as Empresa, CAC.DES_CONTATO as DesContato, CAP.QUESTIONARIO as Questionario, coalesce(CAC.CLIENTE_INDICOU_VENDEDOR,'N')
            as ClienteIndicouVendedor, coalesce((case CAC.SITUACAO when 'F' then 'E' else null end), (case CAC.RESGATE when 'S'
            then 'R' else null end), (case when (select count(*) from CAC_PROVIDENCIA PROV where PROV.EMPRESA = CAC.EMPRESA and PROV.REVENDA =
            CAC.REVENDA and PROV.CONTATO = CAC.CONTATO) > 0 then 'C' else 'I' end)) as SituacaoCon, CAC.TIPO_REVISAO_SERVICO as TipoRevisaoServico,
            (select ORR.DES_REVISAO_SERVICO from OFI_REVISAO_SERVICO ORR where ORR.TIPO_REVISAO_SERVICO = CAC.TIPO_REVISAO_SERVICO) as DesRevisaoServico,
            coalesce(CAC.POSVENDA,'N') as PosVenda, CAC.CLIENTE as Cliente, cast(CAST({Conexao.GetInstance().ComAspasSimples(model.dataAtual)} AS DATETIME) - CAC.DTA_CONTATO as numeric) 
            QtdDias , CAC.DTA_CONTATO as DtaContato, CAC.REVENDA as Revenda, CAC.ATIVO_PASSIVO as
            AtivoPassivo, CAC.DTA_FECHAMENTO as DtaFechamento, CAC.DDD_1, CAC.TELEFONE_1 as Telefone1, CAC.DDD_2, CAC.TELEFONE_2 as Telefone2,
            CAC.DDD_3, CAC.TELEFONE_3 as Telefone3, COT.DES_ORIGEM_TRAFEGO as DesOrigemTrafego, CASE CAC.ATIVO_PASSIVO WHEN 'A' THEN 'Ativo' ELSE
            'Receptivo' END AtivoReceptivo, coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) as ProximoContato,
            CAC.ORIGEM, (select INTE.POSSIBILIDADE_FECHAR from CAC_INTERESSE INTE where INTE.EMPRESA = CAC.EMPRESA and INTE.REVENDA =
            CAC.REVENDA and INTE.CONTATO = CAC.CONTATO and INTE.INTERESSE = (select MAX(INTE2.INTERESSE) from CAC_INTERESSE INTE2
            where INTE2.EMPRESA = INTE.EMPRESA and INTE2.REVENDA = INTE.REVENDA and INTE2.CONTATO = INTE.CONTATO)) as Possibilidade,
            (select MD.DES_MODELO from CAC_INTERESSE INTE, VEI_MODELO MD where INTE.EMPRESA = CAC.EMPRESA and INTE.REVENDA = CAC.REVENDA
            and INTE.CONTATO = CAC.CONTATO and INTE.EMPRESA = MD.EMPRESA and INTE.MODELO = MD.MODELO and INTE.INTERESSE =
            (select MAX(INTE2.INTERESSE) from CAC_INTERESSE INTE2 where INTE2.EMPRESA = INTE.EMPRESA and INTE2.REVENDA = INTE.REVENDA
            and INTE2.CONTATO = INTE.CONTATO)) ModeloInteresse, (select VEF.DES_FAMILIA from CAC_INTERESSE INTE,
            VEI_MODELO MD, VEI_FAMILIA VEF where INTE.EMPRESA = CAC.EMPRESA and INTE.REVENDA = CAC.REVENDA and INTE.CONTATO = CAC.CONTATO and
            INTE.EMPRESA = MD.EMPRESA and INTE.MODELO = MD.MODELO and INTE.INTERESSE = (select MAX(INTE2.INTERESSE) from
            CAC_INTERESSE INTE2 where INTE2.EMPRESA = INTE.EMPRESA and INTE2.REVENDA = INTE.REVENDA and INTE2.CONTATO = INTE.CONTATO)
            and MD.EMPRESA = VEF.EMPRESA and MD.FAMILIA = VEF.FAMILIA) FamiliaInteresse, (select VEF.MARCA from
            CAC_INTERESSE INTE, VEI_MODELO MD, VEI_FAMILIA VEF where INTE.EMPRESA = CAC.EMPRESA and INTE.REVENDA = CAC.REVENDA and INTE.CONTATO = CAC.CONTATO
            and INTE.EMPRESA = MD.EMPRESA and INTE.MODELO = MD.MODELO and INTE.INTERESSE = (select MAX(INTE2.INTERESSE) from
            CAC_INTERESSE INTE2 where INTE2.EMPRESA = INTE.EMPRESA and INTE2.REVENDA = INTE.REVENDA and INTE2.CONTATO = INTE.CONTATO)
            and MD.EMPRESA = VEF.EMPRESA and MD.FAMILIA = VEF.FAMILIA) MarcaInteresse, (select INTE.ANO from CAC_INTERESSE INTE
            where INTE.EMPRESA = CAC.EMPRESA and INTE.REVENDA = CAC.REVENDA and INTE.CONTATO = CAC.CONTATO and INTE.INTERESSE =
            (select MAX(INTE2.INTERESSE) from CAC_INTERESSE INTE2 where INTE2.EMPRESA = INTE.EMPRESA and INTE2.REVENDA = INTE.REVENDA
            and INTE2.CONTATO = INTE.CONTATO)) as AnoInteresse, (select VEC.DES_COR from CAC_INTERESSE INTE, VEI_COR VEC where
            INTE.EMPRESA = CAC.EMPRESA and INTE.REVENDA = CAC.REVENDA and INTE.CONTATO = CAC.CONTATO and INTE.EMPRESA = VEC.EMPRESA
            and INTE.COR = VEC.COR and INTE.INTERESSE = (select MAX(INTE2.INTERESSE) from CAC_INTERESSE INTE2 where INTE2.EMPRESA =
            INTE.EMPRESA and INTE2.REVENDA = INTE.REVENDA and INTE2.CONTATO = INTE.CONTATO)) CorInteresse, CASE CAC.ORIGEM WHEN 'A'
            THEN 'Mensagem SMS' WHEN 'C' THEN 'Consórcio' WHEN 'E' THEN 'Entradas' WHEN 'G' THEN 'Seguro' WHEN 'M' THEN 'Manual'
            WHEN 'O' THEN 'Oficina' WHEN 'P' THEN 'Peças' WHEN 'R' THEN 'Revisão' WHEN 'S' THEN 'Pesquisa Satisfação' WHEN 'T'
            THEN 'Telefone' WHEN 'V' THEN 'Veículos' WHEN 'K' THEN 'Atualização de KM' END Origem2, (select GU.LOGIN from GER_USUARIO
            GU where GU.USUARIO = CAC.USUARIO_ABRIU) as UsuarioAbriu, CAC.USUARIO_ENCAMINHADO UsuarioEncaminhado, CAC.CONTATO as Contato,
            case  CAC.RESULTADO when 'R' then 'Venda Realizada' when 'P' then 'Venda Perdida' else null end Resultado, (select MOT.DES_MOTIVO from GER_MOTIVO MOT,
            CAC_PROVIDENCIA PROV where MOT.EMPRESA = PROV.EMPRESA and MOT.REVENDA = PROV.REVENDA and MOT.MOTIVO = PROV.MOTIVO and
            PROV.EMPRESA = CAC.EMPRESA and PROV.REVENDA = CAC.REVENDA and PROV.CONTATO = CAC.CONTATO and PROV.PROVIDENCIA = (select
            MAX(PP.PROVIDENCIA) from CAC_PROVIDENCIA PP where PP.EMPRESA = PROV.EMPRESA and PP.REVENDA = PROV.REVENDA and PP.CONTATO =
            PROV.CONTATO and PROV.MOTIVO is not null)) DesMotivo, (select min(PROP.PROPOSTA) from VEI_PROPOSTA PROP where PROP.EMPRESA =
            CAC.EMPRESA and PROP.REVENDA = CAC.REVENDA and PROP.CONTATO = CAC.CONTATO) Proposta, (select GU.LOGIN from GER_USUARIO GU
            where GU.USUARIO = CAC.USUARIO_ENCAMINHADO_ORIGINAL) PrimeiroEncaminhamento, GUR.LOGIN, CLI.NOME as Nome,
            DAY(FPF.DTA_NASCIMENTO) DiaAniver, MONTH(FPF.DTA_NASCIMENTO) as MesAniver, cast('' as varchar(3))  Aniversariante, coalesce((select 'SIM' from FAT_CATEGORIA_CLIENTE CAT where CAT.CATEGORIA = CLI.CATEGORIA and CAT.FROTISTA = 'S'), 'NÃO') Frotista,
            case when CAC.CAMPANHA is null then 'NÃO' else 'SIM' end Campanha, case CLI.PROCON when 'S' then 'SIM' else 'NÃO' end Procon,
            case when CAC.SITUACAO = 'F' then 'D' when coalesce(CAC.DTA_NOVO_CONTATO,CAC.DTA_CONTATO) < CAST({Conexao.GetInstance().ComAspasSimples(model.dataAtual)} AS DATETIME) 
            then 'A' else 'D' end IIStatus, (select count(*) from CAC_PROVIDENCIA PROV where PROV.EMPRESA = CAC.EMPRESA and PROV.REVENDA =
            CAC.REVENDA and PROV.CONTATO = CAC.CONTATO) Providencias, (select STT.DES_SUBTIPO from CAC_SUBTIPO_TRAFEGO STT where STT.EMPRESA =
            CAC.EMPRESA and STT.ORIGEM_TRAFEGO = CAC.ORIGEM_TRAFEGO and STT.SUBTIPO = CAC.SUBTIPO_TRAFEGO) DesSubtipo, CFC.DES_FORMA_CONTATO as
            DesFormaContato, case CAC.NOVO_USADO when 'N' then 'Novos Varejo' when 'U' then 'Usados' when 'C' then 'Vendas Corporativas' else 'Não informado'
            end InteCliente, coalesce((SELECT min(RECLAMACAO) FROM CAC_PROVIDENCIA CCP WHERE CCP.EMPRESA = CAC.EMPRESA AND CCP.REVENDA =
            CAC.REVENDA AND CCP.CONTATO = CAC.CONTATO AND RECLAMACAO = 'S'), 'N') Reclamacao {campoSelect} where CAC.USUARIO_ENCAMINHADO = 
            GUR.USUARIO and CAC.CLIENTE = CLI.CLIENTE and CAC.EMPRESA = COT.EMPRESA and CAC.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO and CAC.EMPRESA = 
            CFC.EMPRESA and CAC.FORMA_CONTATO = CFC.FORMA_CONTATO and CAC.EMPRESA = 1 and CAC.REVENDA in ({ListaSql(model.revenda)}) {parSubtTrafego}
            {situacao}  {parVendedor} {abertoFechado} between CAST({Conexao.GetInstance().ComAspasSimples(model.dataAbertura)} AS DATETIME) and 
            CAST({Conexao.GetInstance().ComAspasSimples(model.dataFechamento)} AS DATETIME) and CAC.ORIGEM in ({ListaSql(listaOrigens)}) {sFiltroVenda} {whereEventos}
            {parTimeVenda} {parOrgTrafego} {subtPsq} order by CAC.DTA_CONTATO";

            // The query runs exactly as built, with no separate parameters; every input value is
            // already embedded as a literal.
            return Conexao.GetInstance().ObterLista<CacConsultaContatoModel>(query, true);
        }

        /// <summary>
        /// A list of codes sent as "1,2" or "'M', 'P'", each code as a quoted SQL literal, as Conexao
        /// binds its values (ObterLista takes no parameters).
        /// </summary>
        private static string ListaSql(string valores)
        {
            // Trim drops spaces first, then single quotes at either end, so " 'P'" and "P" give
            // the same literal; "'M', 'P'" becomes two ComAspasSimples results joined by ", ". A
            // code cannot itself contain a comma, because every comma splits.
            return string.Join(", ", valores.Split(',').Select(valor => Conexao.GetInstance().ComAspasSimples(valor.Trim().Trim('\''))));
        }
    }
}
