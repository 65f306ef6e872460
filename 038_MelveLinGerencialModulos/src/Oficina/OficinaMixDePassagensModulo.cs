/*
 * Builds the workshop pass-mix figures for a date range. For each vehicle model or family, model
 * year, or odometer reading, it totals labor, parts and distinct order counts. It also counts, per
 * store, how many days orders took from emission to each completion date. Each report has a public
 * entry that reads the user's saved filter JSON and forwards to an overload. The overload
 * assembles SQL text, runs it through Conexao.GetInstance().ObterLista and reshapes the rows. The
 * grouped reports each run an end-date query and an emission-based query, and RetornaLista merges
 * them by Descricao into the *Encerrada and *Aberto columns.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;
using System.Globalization;

namespace MelveLin.Gerencial.Modulos.Oficina
{
    /// <summary>
    /// Holds no fields. Every method creates its own GeralUtils, GerRevendaModulo, parameter
    /// objects and SQL strings, so calls do not share state and can run in any order on the same
    /// instance.
    /// </summary>
    public class OficinaMixDePassagensModulo
    {
        #region Homologar 

        /// <summary>
        /// Merges two grouped result sets into one entry per Descricao. encerradas is walked first
        /// and fills the *Encerrada totals and Ticket. abertas is walked second and adds to the
        /// *Aberto totals and ValMoTerceiro, reusing an entry when the Descricao already exists and
        /// appending one otherwise. Output order is first appearance: every Descricao from
        /// encerradas, then those found only in abertas. Callers pass the emission-based rows as
        /// abertas and the end-date rows as encerradas.
        /// </summary>
        private List<OficinaMixDePassagensModel> RetornaLista(List<OficinaMixDePassagensCalculoModel> abertas, List<OficinaMixDePassagensCalculoModel> encerradas)
        {
            // Every incoming row is matched by a linear scan of this list, so entries are unique
            // per Descricao value no matter how the input lists are ordered.
            List<OficinaMixDePassagensModel> registros = new();
            foreach (OficinaMixDePassagensCalculoModel registro in encerradas)
            {
                // Groups with no orders are skipped. The left outer joins in the model and
                // model-year queries return every model or year, and those without matching items
                // come back with a count of 0 and zero sums. The guard also keeps the Ticket
                // division below from dividing by zero.
                if (registro.QtdOS > 0)
                {
                    // Matching is on Descricao equality alone; company, model code or year are not
                    // part of the key, so anything the query gave the same Descricao folds into
                    // one entry.
                    OficinaMixDePassagensModel regADD = registros.Where(x => x.Descricao == registro.Descricao).FirstOrDefault();
                    // isNewADD is captured before regADD is replaced by a new instance. The entry
                    // is therefore appended exactly once, after its sums are applied, and its
                    // Descricao is set only on creation.
                    bool isNewADD = regADD == null;
                    if (regADD == null)
                        regADD = new OficinaMixDePassagensModel();

                    regADD.ValMoEncerrada += registro.ValMo;
                    regADD.ValPecasEncerrada += registro.ValPecas;
                    // The total is built from the same row's labor and parts, so for these fields
                    // ValTotEncerrada always equals ValMoEncerrada plus ValPecasEncerrada.
                    regADD.ValTotEncerrada += registro.ValMo + registro.ValPecas;
                    regADD.QtdOsEncerrada += registro.QtdOS;
                    // Ticket is this row's average value per order, rounded to 2 decimals. For
                    // example, ValMo 300, ValPecas 200 and QtdOS 4 give 500 / 4 = 125.00. It
                    // accumulates per row, so two encerradas rows with the same Descricao add
                    // their two averages rather than averaging their combined totals. Open rows
                    // never change it.
                    regADD.Ticket += Math.Round((registro.ValMo + registro.ValPecas) / registro.QtdOS, 2);
                    // Carries a value only when the query built the TIPO_REQUISICAO = 2 sums; for
                    // every other store the SQL returns the literal 0 here.
                    regADD.ValMoTerceiroEncerrada += registro.ValMoTerceiro;

                    if (isNewADD)
                    {
                        regADD.Descricao = registro.Descricao;
                        registros.Add(regADD);
                    }
                }
            }

            // Second pass over the emission-based rows. A model already created by the closed pass
            // gets its open figures on the same entry, so one line can show both sides.
            foreach (OficinaMixDePassagensCalculoModel registro in abertas)
            {
                if (registro.QtdOS > 0)
                {
                    OficinaMixDePassagensModel regADD = registros.Where(x => x.Descricao == registro.Descricao).FirstOrDefault();
                    bool isNewADD = regADD == null;
                    if (regADD == null)
                        regADD = new OficinaMixDePassagensModel();

                    regADD.ValMoAberto += registro.ValMo;
                    regADD.ValPecasAberto += registro.ValPecas;
                    regADD.ValTotAberto += registro.ValMo + registro.ValPecas;
                    // Open third-party labor goes to ValMoTerceiro, while closed third-party labor
                    // went to ValMoTerceiroEncerrada. Open rows contribute nothing to Ticket.
                    regADD.ValMoTerceiro += registro.ValMoTerceiro;
                    regADD.QtdOsAberto += registro.QtdOS;

                    // A Descricao seen only in abertas is appended after all closed entries. Its
                    // Encerrada totals and Ticket stay at the model's initial values.
                    if (isNewADD)
                    {
                        regADD.Descricao = registro.Descricao;
                        registros.Add(regADD);
                    }
                }
            }

            return registros;
        }

        /// <summary>
        /// Public entry for the model or family view. With mock set it returns an empty list and
        /// does nothing else. Otherwise it splits codigoFilial, loads the user's saved filter for
        /// the route and forwards the four service-type flags plus agruparPor == 1 as family
        /// grouping. The store half of codigoFilial is forwarded as iLcOfiRevendaOrigem. A non-zero
        /// store therefore switches the end-date query's company filter to the FAT_MOVIMENTO_CAPA
        /// origin check.
        /// </summary>
        public List<OficinaMixDePassagensModel> ConsultaOficinaMixDePassagensPorModelo(GerencialConsultaModel consultaGerencialConsulta, string rota, bool mock)
        {
            if (mock)
                return new List<OficinaMixDePassagensModel>();

            GeralUtils geralUtils = new();
            // Splits the composite branch code into company and store. The store value is what the
            // overload compares against 0 to choose how the company selection is applied.
            geralUtils.DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out int iLcOfiEmpresa, out int iLcOfiRevendaOrigem);
            var default1 = GerDefault.ObterDefault(iLcOfiEmpresa, iLcOfiRevendaOrigem, rota, consultaGerencialConsulta.codigoUsuario);
            // The static GerDefault.ObterDefault returns the saved filter as JSON text for this
            // company, store, route and user. It is deserialized here into the four considerar
            // flags and agruparPor.
            var filtro = JsonConvert.DeserializeObject<FiltrosOficinaMixDePassagens>(default1);
            // When deserialization yields null, every service type is considered and grouping
            // stays by model (agruparPor 0).
            filtro ??= new FiltrosOficinaMixDePassagens { considerarExterna = true, considerarInterna = true, considerarRevisao = true, considerarGarantia = true, agruparPor = 0 };

            // Only agruparPor equal to 1 selects family grouping; any other number groups by model
            // description.
            return ConsultaOficinaMixDePassagensPorModelo(consultaGerencialConsulta, iLcOfiRevendaOrigem, filtro.considerarExterna, filtro.considerarInterna
                                                        , filtro.considerarRevisao, filtro.considerarGarantia, filtro.agruparPor == 1);
        }
        /// <summary>
        /// Builds and runs two SQL statements that share filters. sSQL1 takes labor and part items
        /// whose type-specific end date lies between dataInicio and dataFim. sSQL2 takes items of
        /// orders with a SERVICO_* column at 1 or 8, emitted up to the end of the last day. Both
        /// left-join the item subquery to the company's VEI_MODELO rows and group by model or
        /// family description. RetornaLista then receives sSQL2's rows as abertas and sSQL1's as
        /// encerradas.
        /// </summary>
        public List<OficinaMixDePassagensModel> ConsultaOficinaMixDePassagensPorModelo(GerencialConsultaModel filtro, int iLcOfiRevendaOrigem, bool bLcExternaMix, bool bLcInternaMix
                                                    , bool bLcRevisaoMix, bool bLcGarantiaMix, bool agrupamentoFamilia)
        {
            #region Variaveis

            // The company/store selection text handed to GeralUtils.SQLEmpresaRevenda. When it
            // equals the empty string, no company/store condition is added to any item subquery.
            string ssLcEmpresa = filtro.empresaRevenda;
            bool ilceEmpty = ssLcEmpresa == "";

            //Desmonta Empresa e REVENDA
            GeralUtils geralUtils = new GeralUtils();

            // The same split as in the entry method. The company feeds the MOD.EMPRESA
            // restriction, and the company and store pick the brand data below.
            geralUtils.DesmontaEmpRev(filtro.codigoFilial, out int iLcOfiEmpresa, out int iLcOfiRevenda);

            // Workshop parameters come from their own saved route. When nothing is stored, an
            // empty object is used, departamentos stays null, and MontaListaDepartamentos returns
            // an empty string, so no department filter is added.
            DTO.Models.Gerencial.Oficina.FiltrosOficinaParametros parametros = new GerDefault().ObterDefault<DTO.Models.Gerencial.Oficina.FiltrosOficinaParametros>(filtro.codigoFilial, "ConsultaGerencial/Oficina/Parametros", filtro.codigoUsuario) ?? new();
            // Converts the saved comma list into the body of an IN list. An empty result makes
            // every subquery skip its department condition instead of emitting IN ().
            string departamentos = MontaListaDepartamentos(parametros.departamentos);

            // int.ToString never returns an empty string, so the outer where MOD.EMPRESA in (...)
            // is always emitted. The family join conditions appended after it begin with and, and
            // rely on that where clause.
            string sLcOfiEmpresa = iLcOfiEmpresa.ToString();
            // Supplies Marca and TipoMarca, which choose between the SQL variants assembled below.
            GerRevendaModulo geralRevenda = new GerRevendaModulo(iLcOfiEmpresa, iLcOfiRevenda);

            // The database kind is passed to DataPSql and DataHoraPSql, which turn the filter
            // dates into the literals spliced into the SQL text.
            string database = Conexao.BancoDados();
            string dataInicio = MelveLin.Utils.CNPComponentes.CNPUtils.DataPSql(filtro.dataInicio, database);
            string dataFim = MelveLin.Utils.CNPComponentes.CNPUtils.DataPSql(filtro.dataFim, database);
            // Reused as a suffix after each DTA_FIM_* column. Every date test in the end-date
            // query is therefore an inclusive between on the same two literals.
            string dataInicioFim = $" between {dataInicio} and {dataFim} ";

            // Upper bound for the emission-based query: the last day at 23:59, so orders emitted
            // during the final day up to that minute still qualify. That query has no lower bound
            // on emission.
            string dataMax = MelveLin.Utils.CNPComponentes.CNPUtils.DataHoraPSql(filtro.dataFim.Date.AddHours(23).AddMinutes(59), database);

            // Stays false except for the Marca/TipoMarca pair tested below. When true,
            // ValMoTerceiro is computed instead of returned as the constant 0.
            var lcTipoRequisicao = false; //valida se o tipo requisicao deve ser fixo
            var strTipoRequisicao = string.Empty;
            // Service-type letters to keep. Each enabled flag adds its letter. With all four flags
            // false the list falls back to every type, so the TIPO_SERVICO_OS IN clause is never
            // empty.
            var flagTipo = new List<string>();
            if (bLcExternaMix) flagTipo.Add("E");
            if (bLcInternaMix) flagTipo.Add("I");
            if (bLcRevisaoMix) flagTipo.Add("R");
            if (bLcGarantiaMix) flagTipo.Add("G");
            if (flagTipo.Count == 0) flagTipo.AddRange(new[] { "E", "I", "R", "G" });
            // Quotes and comma-joins the letters. Externa and Revisao enabled give 'E','R'. Types
            // left out still have SUM terms in the select list, but those terms add 0 because
            // their rows are filtered out of TMP.
            var strFlagTipo = string.Join(',', flagTipo.Select(x => $"'{x}'"));

            // For this Marca and TipoMarca pair, labor is split by TIPO_REQUISICAO.
            // strTipoRequisicao limits the regular labor terms to 1, and lcTipoRequisicao turns on
            // third-party terms that take 2. All other stores get an empty suffix and a literal 0
            // ValMoTerceiro.
            if (geralRevenda.Marca == "RENNOTIA" && geralRevenda.TipoMarca == "C")
            {
                lcTipoRequisicao = true;
                strTipoRequisicao = " AND TMP.TIPO_REQUISICAO = 1 ";
            }
            #endregion

            string sSQL1 = "";
            #region Montagem SQL DTA_REFERENCIA != DTA_EMISSAO

            sSQL1 = "";
            // Descricao comes from the family or the model description, matching the from list and
            // group by chosen at the end. Each labor term keeps TIPO 'S' rows only when that
            // service type's own end date is in range. An order whose internal work ended in range
            // but whose warranty ended outside therefore contributes only its internal labor.
            // QtdOs still counts the order once.
            sSQL1 += $@"Select {(agrupamentoFamilia ? "FAM.DES_FAMILIA" : "MOD.DES_MODELO")} Descricao, 
                                     count(distinct TMP.NRO_OS) QtdOs, 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'E' {strTipoRequisicao}
                                               and TMP.TIPO = 'S' 
                                               and TMP.DTA_FIM_EXTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I' {strTipoRequisicao}
                                               and TMP.TIPO = 'S' 
                                               and TMP.DTA_FIM_INTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + ";
            // For the Marca tested here, revision labor drops strTipoRequisicao and the
            // numeric(12,2) cast. This Marca cannot also satisfy the Marca/TipoMarca check above,
            // so the suffix is empty on this path anyway. Only the cast differs: VAL_SERVICO times
            // QUANTIDADE keeps full precision before the discount is subtracted instead of being
            // cast to two decimals.
            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.TIPO = 'S'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + $@"
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + ";
            else
                sSQL1 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'R' {strTipoRequisicao}
                                               and TMP.TIPO = 'S' 
                                               and TMP.DTA_FIM_REVISAO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";

            // Warranty labor is the last ValMo term. In both branches it subtracts the discount
            // from the uncast product, unlike the external, internal and non-branch revision
            // terms.
            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.TIPO = 'S' " + "\r\n" +
                         "                                               and TMP.DTA_FIM_GARANTIA " + dataInicioFim + $@"
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) ValMo, ";
            else
                sSQL1 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'G' {strTipoRequisicao}
                                               and TMP.TIPO = 'S'
                                               and TMP.DTA_FIM_GARANTIA {dataInicioFim}
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) ValMo, ";

            // The third-party total mirrors the four labor terms with TIPO_REQUISICAO = 2 instead
            // of 1. For this brand, ValMo takes requisition 1 and ValMoTerceiro takes requisition
            // 2, and labor rows with any other requisition value fall in neither. Elsewhere the
            // column is the constant 0, so the result has the same shape for every store.
            if (lcTipoRequisicao)
                sSQL1 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'E'
                                               AND TMP.TIPO_REQUISICAO = 2 
                                               and TMP.TIPO = 'S' 
                                               and TMP.DTA_FIM_EXTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                               AND TMP.TIPO_REQUISICAO = 2 
                                               and TMP.TIPO = 'S' 
                                               and TMP.DTA_FIM_INTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'R'
                                               AND TMP.TIPO_REQUISICAO = 2 
                                               and TMP.TIPO = 'S' 
                                               and TMP.DTA_FIM_REVISAO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'G'
                                               AND TMP.TIPO_REQUISICAO = 2 
                                               and TMP.TIPO = 'S'
                                               and TMP.DTA_FIM_GARANTIA {dataInicioFim}
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) ValMoTerceiro, ";
            else
                sSQL1 += " 0 ValMoTerceiro, ";

            // Parts totals use TIPO 'P' rows, which only the OFI_PECA_OS half of the union
            // produces. strTipoRequisicao is not applied to parts, whose rows carry a literal
            // TIPO_REQUISICAO of 0 that a = 1 test would reject.
            sSQL1 += $@"       sum(case when TMP.TIPO_SERVICO_OS = 'E'
                                               and TMP.TIPO = 'P'
                                               and TMP.DTA_FIM_EXTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + 

                                     sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                               and TMP.TIPO = 'P'
                                               and TMP.DTA_FIM_INTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + ";

            // Same Marca split as for labor: revision parts for the tested Marca subtract the
            // discount from the uncast product.
            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) " + "\r\n" +
                         "                                         else 0 end) + ";
            else
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + "\r\n" +
                         "                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) + ";

            // ValPecas is the last column. Warranty parts are never cast, and the two branches
            // build the same expression apart from spacing.
            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P' " + "\r\n" +
                         "                                               and TMP.DTA_FIM_GARANTIA " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) \r\n" +
                         "                                         else 0 end) ValPecas ";
            else
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_GARANTIA " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) " + "\r\n" +
                         "                                         else 0 end) ValPecas ";

            // Family grouping adds VEI_FAMILIA as a comma join. Its link to VEI_MODELO is appended
            // after the where clause at the end rather than here.
            sSQL1 += ($" from {(agrupamentoFamilia ? "VEI_FAMILIA FAM, VEI_MODELO MOD" : "VEI_MODELO MOD")} ");

            // TMP unions labor items (OFI_SERVICO_OS, TIPO 'S') with part items (OFI_PECA_OS, TIPO
            // 'P') and carries all four end dates so each SUM term can test its own. An order
            // enters when any end date is in range, its items have SITUACAO 'N' and its
            // SITUACAO_OS is not 7. The attendance row, joined on empresa, revenda and contato,
            // supplies the model and the department.
            sSQL1 += $@"left outer join  (select ATE.EMPRESA, ATE.MODELO, OS.NRO_OS, 
                                                       TS.TIPO_SERVICO_OS, SOS.VAL_SERVICO,  
                                                       SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                                                       OS.DTA_FIM_EXTERNO,
                                                       OS.DTA_FIM_INTERNO, OS.DTA_FIM_GARANTIA,
                                                       OS.DTA_FIM_REVISAO, cast('S' as varchar(1)) TIPO, SOS.TIPO_REQUISICAO
                                                  from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS,
                                                       OFI_ORDEM_SERVICO OS, 
                                                       OFI_ATENDIMENTO ATE 
                                                 where SOS.SITUACAO = 'N'
                                                 and OS.EMPRESA = SOS.EMPRESA
                                                 and OS.REVENDA = SOS.REVENDA
                                                 and OS.NRO_OS = SOS.NRO_OS
                                                 and ((OS.DTA_FIM_EXTERNO {dataInicioFim}) or
                                                      (OS.DTA_FIM_INTERNO {dataInicioFim}) or
                                                      (OS.DTA_FIM_GARANTIA {dataInicioFim}) or
                                                      (OS.DTA_FIM_REVISAO {dataInicioFim}))
                                                 and OS.SITUACAO_OS <> 7" + "\r\n" +
                        "                                                 and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                        "                                                 and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                        "                                                 and ATE.CONTATO = OS.CONTATO ";

            // The company/store condition is added only when a selection was given. Store 0
            // filters the orders on OS.EMPRESA and OS.REVENDA. A non-zero store instead keeps
            // attendances whose contact has a FAT_MOVIMENTO_CAPA row in the same company and store
            // with an origin company/store matching the selection.
            if (ssLcEmpresa != "" && !ilceEmpty)
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sSQL1 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";
                }
                else
                {
                    // The subquery is correlated on ATE.EMPRESA, ATE.REVENDA and ATE.CONTATO. It
                    // only decides whether this contact has a movement whose EMPRESA_ORIGEM and
                    // REVENDA_ORIGEM satisfy SQLEmpresaRevenda; the orders' own company and store
                    // are not tested on this path.
                    sSQL1 += $@"and ATE.CONTATO in (select distinct FMC.CONTATO 
                                                            from FAT_MOVIMENTO_CAPA FMC 
                                                           where FMC.EMPRESA = ATE.EMPRESA 
                                                             and FMC.REVENDA = ATE.REVENDA 
                                                             and FMC.CONTATO = ATE.CONTATO 
                                                             and " + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }

            // Restricts by the attendance's department. The clause is left out entirely when the
            // saved list produced an empty string.
            if (departamentos != "")
                sSQL1 += " and ate.departamento in (" + departamentos + ")";

            // Keeps only orders whose category row exists and has TIPO_INDUSTRIALIZACAO null. An
            // order whose CATEGORIA_OS has no matching OFI_CATEGORIA_OS row is excluded as well.
            sSQL1 += $@" and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                           where EMPRESA = OS.EMPRESA 
                                             and REVENDA = OS.REVENDA 
                                             and CATEGORIA_OS = OS.CATEGORIA_OS
                                             and TIPO_INDUSTRIALIZACAO is null) ";

            // Links each labor item to its service type and applies the type IN list, then opens
            // the parts half of the union. The parts half selects VAL_UNITARIO as VAL_SERVICO and
            // the same column list in the same order, which a union all requires. The outer sums
            // can then treat both halves alike.
            sSQL1 += $@" and TS.EMPRESA = SOS.EMPRESA
                               and TS.REVENDA = SOS.REVENDA
                               and TS.TIPO_SERVICO = SOS.TIPO_SERVICO 
                               and TS.TIPO_SERVICO_OS in ({strFlagTipo}) 
                         union all 
                        select ATE.EMPRESA, ATE.MODELO, OS.NRO_OS, 
                               TS.TIPO_SERVICO_OS, SOS.VAL_UNITARIO VAL_SERVICO,
                               SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                               OS.DTA_FIM_EXTERNO,
                               OS.DTA_FIM_INTERNO, OS.DTA_FIM_GARANTIA,
                               OS.DTA_FIM_REVISAO, cast('P' as varchar(1)) TIPO, 0 TIPO_REQUISICAO  
                          from OFI_PECA_OS SOS, OFI_TIPO_SERVICO TS,
                               OFI_ORDEM_SERVICO OS, OFI_ATENDIMENTO ATE 
                         where SOS.SITUACAO = 'N'
                           and OS.EMPRESA = SOS.EMPRESA
                           and OS.REVENDA = SOS.REVENDA
                           and OS.NRO_OS = SOS.NRO_OS
                           and ((OS.DTA_FIM_EXTERNO {dataInicioFim}) or
                                (OS.DTA_FIM_INTERNO {dataInicioFim}) or
                                (OS.DTA_FIM_GARANTIA {dataInicioFim}) or
                                (OS.DTA_FIM_REVISAO {dataInicioFim}))
                           and OS.SITUACAO_OS <> 7" + "\r\n" +
                    "                           and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                    "                           and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                    "                           and ATE.CONTATO = OS.CONTATO";

            // Repeats the labor half's company/store rule for parts. Keeping both halves identical
            // is what makes labor and parts come from the same set of orders.
            if (ssLcEmpresa != "" && !ilceEmpty)
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sSQL1 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";
                }
                else
                {
                    sSQL1 += $@" and ATE.CONTATO in (select distinct FMC.CONTATO 
                                                            from FAT_MOVIMENTO_CAPA FMC 
                                                           where FMC.EMPRESA = ATE.EMPRESA 
                                                             and FMC.REVENDA = ATE.REVENDA 
                                                             and FMC.CONTATO = ATE.CONTATO 
                                                             and " + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }

            // Department restriction for the parts half, with the same empty-list rule as the
            // labor half.
            if (departamentos != "")
                sSQL1 += " and ate.departamento in (" + departamentos + ")";

            sSQL1 += $@" and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                            where EMPRESA = OS.EMPRESA 
                                              and REVENDA = OS.REVENDA 
                                              and CATEGORIA_OS = OS.CATEGORIA_OS
                                              and TIPO_INDUSTRIALIZACAO is null)";


            // Closes TMP and left-joins it on company and model. Every model of the company
            // therefore yields a row, including models with no items, whose count is 0 and which
            // RetornaLista skips.
            sSQL1 += "\r\n" +
                    $@" and TS.EMPRESA = SOS.EMPRESA
                               and TS.REVENDA = SOS.REVENDA
                               and TS.TIPO_SERVICO = SOS.TIPO_SERVICO 
                               and TS.TIPO_SERVICO_OS in ({strFlagTipo})) TMP on 
                                                         (TMP.EMPRESA = MOD.EMPRESA and TMP.MODELO  = MOD.MODELO) ";

            // Always true because sLcOfiEmpresa comes from int.ToString. It limits the models, and
            // so the result, to the branch's company.
            if (sLcOfiEmpresa != "")
            {
                sSQL1 += "\r\n" +
                        " where MOD.EMPRESA in (" + sLcOfiEmpresa + ") ";
            }

            // For families, the model-to-family link sits in the where clause and acts as the join
            // between the comma-joined tables. Grouping by family description folds several models
            // into one row.
            if (agrupamentoFamilia)
            {
                sSQL1 += @" and MOD.EMPRESA = FAM.EMPRESA 
                                  and MOD.FAMILIA = FAM.FAMILIA 
                                group by FAM.DES_FAMILIA ";
            }
            else
            {
                // Grouping by description merges distinct models that share a DES_MODELO into a
                // single row.
                sSQL1 += "\r\n" +
                        " group by MOD.DES_MODELO";
            }


            #endregion

            // Runs the end-date query. Its rows become the encerradas argument of RetornaLista.
            List<OficinaMixDePassagensCalculoModel> aExec1 = Conexao.GetInstance().ObterLista<OficinaMixDePassagensCalculoModel>(sSQL1);

            string sSQL2 = "";
            #region Montagem SQL DTA_REFERENCIA = DTA_EMISSAO
            sSQL2 = "";
            // Emission-based query: no date range on items. Each term takes rows of a service type
            // whose matching SERVICO_* column on the order is 1 or 8, with the same TIPO,
            // requisition-suffix and cast rules as the end-date query.
            sSQL2 += $@"Select {(agrupamentoFamilia ? "FAM.DES_FAMILIA" : "MOD.DES_MODELO")} Descricao, 
                                     count(distinct TMP.NRO_OS) QtdOs,   
                                     sum(case when TMP.TIPO_SERVICO_OS = 'E' {strTipoRequisicao}
                                               and TMP.SERVICO_EXTERNO in (1, 8) 
                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I' {strTipoRequisicao}
                                               and TMP.SERVICO_INTERNO in (1, 8)
                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + ";
            // Same Marca split as before: for the tested Marca, revision labor is uncast and has
            // no requisition suffix.
            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            else
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R' " + strTipoRequisicao + "\r\n" +
                         "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";

            // Warranty labor ends ValMo; neither branch casts the product.
            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValMo, ";
            else
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G' " + strTipoRequisicao + "\r\n" +
                         "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) ValMo, ";

            // Third-party labor for the emission-based query. Each service type pairs
            // TIPO_REQUISICAO = 2 with its own SERVICO_* flag, only for the brand that set
            // lcTipoRequisicao.
            if (lcTipoRequisicao)
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'E'" + "\r\n" +
                         "                                               AND TMP.TIPO_REQUISICAO = 2 " + "\r\n" +
                         "                                               and TMP.SERVICO_EXTERNO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                               AND TMP.TIPO_REQUISICAO = 2 " + "\r\n" +
                         "                                               and TMP.SERVICO_INTERNO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'R'
                                               AND TMP.TIPO_REQUISICAO = 2" + "\r\n" +
                         "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'G'
                                               AND TMP.TIPO_REQUISICAO = 2" + "\r\n" +
                         "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) ValMoTerceiro, ";
            else
                sSQL2 += " 0 ValMoTerceiro, ";

            // Parts for the emission-based query, keyed on the same SERVICO_* flags. As in the
            // end-date query, parts are not restricted by requisition type.
            sSQL2 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'E'
                                           and TMP.SERVICO_EXTERNO in (1, 8)
                                           and TMP.TIPO = 'P'
                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                     else 0 end) + 
                                 sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                           and TMP.SERVICO_INTERNO in (1, 8) 
                                           and TMP.TIPO = 'P'
                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0) 
                                     else 0 end) + ";

            // Revision parts: uncast for the tested Marca, cast to two decimals otherwise.
            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" +
                         "\r\n" + "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'P'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            else
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" +
                         "\r\n" + "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'P'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + ";

            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'P'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValPecas ";
            else
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'P'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValPecas ";
            // Same from list and family choice as the end-date query, so both result sets describe
            // groups the same way and RetornaLista can match them by Descricao.
            sSQL2 += $@" from {(agrupamentoFamilia ? "VEI_FAMILIA FAM, VEI_MODELO MOD" : "VEI_MODELO MOD")} ";
            // Item subquery for the emission-based totals. It takes items whose SITUACAO is
            // anything but 'N' (the end-date query takes only 'N') on orders with any SERVICO_* at
            // 1 or 8, emitted no later than dataMax, with SITUACAO_OS not 7. It carries the
            // SERVICO_* columns instead of end dates so the sums can test them.
            sSQL2 += $@"       left outer join (select ATE.EMPRESA, ATE.MODELO, OS.NRO_OS, 
                                                             TS.TIPO_SERVICO_OS, SOS.VAL_SERVICO,
                                                             SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                                                             OS.SERVICO_INTERNO,OS.SERVICO_EXTERNO, 
                                                             OS.SERVICO_GARANTIA,OS.SERVICO_REVISAO,
                                                             cast('S' as varchar(1)) TIPO, SOS.TIPO_REQUISICAO
                                                        from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS,
                                                             OFI_ORDEM_SERVICO OS, 
                                                             OFI_ATENDIMENTO ATE
                                                       where SOS.SITUACAO <> 'N'
                                                         and OS.EMPRESA = SOS.EMPRESA
                                                         and OS.REVENDA = SOS.REVENDA
                                                         and OS.NRO_OS = SOS.NRO_OS
                                                         and ( ( OS.SERVICO_INTERNO  in (1, 8) ) or 
                                                               ( OS.SERVICO_EXTERNO  in (1, 8) ) or 
                                                               ( OS.SERVICO_GARANTIA in (1, 8) ) or 
                                                               ( OS.SERVICO_REVISAO  in (1, 8) ) )  
                                                         and OS.DTA_EMISSAO <= {dataMax} 
                                                         and OS.SITUACAO_OS <> 7
                                                         and ATE.EMPRESA = OS.EMPRESA
                                                         and ATE.REVENDA = OS.REVENDA
                                                         and ATE.CONTATO = OS.CONTATO";
            // In this query the selection always filters OS.EMPRESA and OS.REVENDA. The
            // FAT_MOVIMENTO_CAPA origin path used by the end-date query is not taken here,
            // whatever iLcOfiRevendaOrigem holds.
            if (ssLcEmpresa != "" && !ilceEmpty)
                sSQL2 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";

            if (departamentos != "")
                sSQL2 += " and ate.departamento in (" + departamentos + ")";

            sSQL2 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                               where EMPRESA = OS.EMPRESA
                                                 and REVENDA = OS.REVENDA
                                                 and CATEGORIA_OS = OS.CATEGORIA_OS
                                                 and TIPO_INDUSTRIALIZACAO is null)";

            // Service-type link and IN list for labor, then the parts half with the same
            // open-order, emission and status conditions.
            sSQL2 += $@"   and TS.EMPRESA = SOS.EMPRESA
                                 and TS.REVENDA = SOS.REVENDA
                                 and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                 and TS.TIPO_SERVICO_OS in ({strFlagTipo}) 
                               union all
                              select ATE.EMPRESA, ATE.MODELO, OS.NRO_OS, 
                                     TS.TIPO_SERVICO_OS, SOS.VAL_UNITARIO VAL_SERVICO,
                                     SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                                     OS.SERVICO_INTERNO,OS.SERVICO_EXTERNO,  
                                     OS.SERVICO_GARANTIA,OS.SERVICO_REVISAO, 
                                     cast('P' as varchar(1)) TIPO, 0 TIPO_REQUISICAO 
                                from OFI_PECA_OS SOS, OFI_TIPO_SERVICO TS,
                                     OFI_ORDEM_SERVICO OS, 
                                     OFI_ATENDIMENTO ATE 
                               where SOS.SITUACAO <> 'N'
                                 and OS.EMPRESA = SOS.EMPRESA
                                 and OS.REVENDA = SOS.REVENDA
                                 and OS.NRO_OS = SOS.NRO_OS
                                 and ( ( OS.SERVICO_INTERNO  in (1, 8) ) or 
                                       ( OS.SERVICO_EXTERNO  in (1, 8) ) or 
                                       ( OS.SERVICO_GARANTIA in (1, 8) ) or 
                                       ( OS.SERVICO_REVISAO  in (1, 8) ) )  
                                 and OS.DTA_EMISSAO <= {dataMax} 
                                 and OS.SITUACAO_OS <> 7" + "\r\n" +
                       "                                 and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                       "                                 and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                       "                                 and ATE.CONTATO = OS.CONTATO";

            // Parts half uses the same company/store condition as the labor half of this query.
            if (ssLcEmpresa != "" && !ilceEmpty)
                sSQL2 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";

            if (departamentos != "")
                sSQL2 += " and ate.departamento in (" + departamentos + ")";

            sSQL2 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OS.EMPRESA 
                                                and REVENDA = OS.REVENDA 
                                                and CATEGORIA_OS = OS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // Closes TMP and left-joins it on company and model, as in the end-date query.
            sSQL2 += $@"   and TS.EMPRESA = SOS.EMPRESA
                                 and TS.REVENDA = SOS.REVENDA
                                 and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                 and TS.TIPO_SERVICO_OS in ({strFlagTipo})) TMP on 
                                                         (TMP.EMPRESA = MOD.EMPRESA 
                                                      and TMP.MODELO  = MOD.MODELO ) ";

            // Always emitted, since sLcOfiEmpresa is never empty; the family conditions below
            // start with and and depend on it.
            if (sLcOfiEmpresa != "")
                sSQL2 += " where mod.empresa in (" + sLcOfiEmpresa + ") ";

            if (agrupamentoFamilia)
            {
                sSQL2 += @" and MOD.EMPRESA = FAM.EMPRESA 
                                  and MOD.FAMILIA = FAM.FAMILIA 
                                group by FAM.DES_FAMILIA ";
            }
            else
            {
                sSQL2 += "\r\n" +
                     " group by MOD.DES_MODELO";
            }


            #endregion

            // Runs the emission-based query.
            List<OficinaMixDePassagensCalculoModel> aExec2 = Conexao.GetInstance().ObterLista<OficinaMixDePassagensCalculoModel>(sSQL2);

            // The emission-based rows go first as abertas and the end-date rows second as
            // encerradas. Swapping them would put the Ticket and *Encerrada totals on the
            // emission-based figures.
            return RetornaLista(aExec2, aExec1);
        }
        #endregion
        #region Homologar 2


        /// <summary>
        /// Entry for the model-year view. It has the same mock short-circuit, branch split and
        /// saved-filter fallback as the model view. agruparPor is read but not forwarded, because
        /// this view always groups by ANO_MODELO.
        /// </summary>
        public List<OficinaMixDePassagensModel> ConsultaOficinaMixDePassagensPorAnoModelo(GerencialConsultaModel consultaGerencialConsulta, string rota, bool mock)
        {
            if (mock)
                return new List<OficinaMixDePassagensModel>();

            GeralUtils geralUtils = new();
            geralUtils.DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out int iLcOfiEmpresa, out int iLcOfiRevendaOrigem);
            var default1 = GerDefault.ObterDefault(iLcOfiEmpresa, iLcOfiRevendaOrigem, rota, consultaGerencialConsulta.codigoUsuario);
            var filtro = JsonConvert.DeserializeObject<FiltrosOficinaMixDePassagens>(default1);
            filtro ??= new FiltrosOficinaMixDePassagens { considerarExterna = true, considerarInterna = true, considerarRevisao = true, considerarGarantia = true, agruparPor = 0 };

            return ConsultaOficinaMixDePassagensPorAnoModelo(consultaGerencialConsulta, iLcOfiRevendaOrigem, filtro.considerarExterna, filtro.considerarInterna
                                                           , filtro.considerarRevisao, filtro.considerarGarantia);
        }
        /// <summary>
        /// Same two-query scheme as the model view, driven by OAT, the distinct ANO_MODELO values
        /// of OFI_ATENDIMENTO. Here sSQL2 holds the end-date query and sSQL1 the emission-based
        /// one, the reverse of the model view's naming. The final RetornaLista call orders them
        /// accordingly.
        /// </summary>
        public List<OficinaMixDePassagensModel> ConsultaOficinaMixDePassagensPorAnoModelo(GerencialConsultaModel filtro
                    , int iLcOfiRevendaOrigem, bool bLcExternaMix, bool bLcInternaMix, bool bLcRevisaoMix
                    , bool bLcGarantiaMix)
        {
            #region Variaveis
            string ssLcEmpresa = filtro.empresaRevenda;
            bool ilceEmpty = ssLcEmpresa == "";

            // Parameters are loaded before the company split here. Both depend only on filtro, so
            // the order has no effect.
            DTO.Models.Gerencial.Oficina.FiltrosOficinaParametros parametros = new GerDefault().ObterDefault<DTO.Models.Gerencial.Oficina.FiltrosOficinaParametros>(filtro.codigoFilial, "ConsultaGerencial/Oficina/Parametros", filtro.codigoUsuario) ?? new();
            string departamentos = MontaListaDepartamentos(parametros.departamentos);

            //Desmonta Empresa e REVENDA
            GeralUtils geralUtils = new GeralUtils();

            geralUtils.DesmontaEmpRev(filtro.codigoFilial, out int iLcOfiEmpresa, out int iLcOfiRevenda);

            string sLcOfiEmpresa = iLcOfiEmpresa.ToString();

            GerRevendaModulo geralRevenda = new GerRevendaModulo(iLcOfiEmpresa, iLcOfiRevenda);

            string database = Conexao.BancoDados();
            string dataInicio = MelveLin.Utils.CNPComponentes.CNPUtils.DataPSql(filtro.dataInicio, database);
            string dataFim = MelveLin.Utils.CNPComponentes.CNPUtils.DataPSql(filtro.dataFim, database);
            string dataInicioFim = $" between {dataInicio} and {dataFim} ";

            // End of the last day at 23:59, the only bound on emission in the emission-based
            // query.
            string dataMax = MelveLin.Utils.CNPComponentes.CNPUtils.DataHoraPSql(filtro.dataFim.Date.AddHours(23).AddMinutes(59), database);
            var lcTipoRequisicao = false; //valida se o tipo requisicao deve ser fixo
            var strTipoRequisicao = string.Empty;
            var flagTipo = new List<string>();
            if (bLcExternaMix) flagTipo.Add("E");
            if (bLcInternaMix) flagTipo.Add("I");
            if (bLcRevisaoMix) flagTipo.Add("R");
            if (bLcGarantiaMix) flagTipo.Add("G");
            // Same fallback to all four type letters when no flag is set.
            if (flagTipo.Count == 0) flagTipo.AddRange(new[] { "E", "I", "R", "G" });
            var strFlagTipo = string.Join(',', flagTipo.Select(x => $"'{x}'"));

            // Same brand rule as the model view: regular labor takes TIPO_REQUISICAO 1 and the
            // third-party terms take 2.
            if (geralRevenda.Marca == "RENNOTIA" && geralRevenda.TipoMarca == "C")
            {
                lcTipoRequisicao = true;
                strTipoRequisicao = " AND TMP.TIPO_REQUISICAO = 1 ";
            }
            #endregion

            string sSQL2 = "";

            #region Montagem SQL DTA_REFERENCIA != DTA_EMISSAO
            sSQL2 = "";
            // Descricao is the model year. Every term repeats TMP.ANO_MODELO = OAT.ANO_MODELO
            // besides the join and tests its own end date, so each service type counts only items
            // finished in range.
            sSQL2 += $@"Select OAT.ANO_MODELO Descricao, 
                                     count(distinct TMP.NRO_OS) QtdOs, 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'E' {strTipoRequisicao}
                                               and TMP.TIPO = 'S'
                                               and TMP.ANO_MODELO = OAT.ANO_MODELO 
                                               and TMP.DTA_FIM_EXTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I' {strTipoRequisicao}
                                               and TMP.TIPO = 'S'
                                               and TMP.ANO_MODELO = OAT.ANO_MODELO 
                                               and TMP.DTA_FIM_INTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + ";
            // Revision labor: the tested Marca takes the uncast form without the requisition
            // suffix.
            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.TIPO = 'S'" + "\r\n" +
                         "                                               and TMP.ANO_MODELO = OAT.ANO_MODELO" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) + ";
            else
                sSQL2 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'R' {strTipoRequisicao}
                                               and TMP.TIPO = 'S'
                                               and TMP.ANO_MODELO = OAT.ANO_MODELO 
                                               and TMP.DTA_FIM_REVISAO {dataInicioFim}
                                             then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                             else 0 end) + ";

            // Warranty labor closes ValMo; neither branch casts the product.
            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                        $@"                                    and TMP.TIPO = 'S'
                                               and TMP.ANO_MODELO = OAT.ANO_MODELO " + "\r\n" +
                         "                                               and TMP.DTA_FIM_GARANTIA " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) ValMo, ";
            else
                sSQL2 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'G' {strTipoRequisicao}
                                               and TMP.TIPO = 'S'
                                               and TMP.ANO_MODELO = OAT.ANO_MODELO
                                               and TMP.DTA_FIM_GARANTIA {dataInicioFim}
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValMo, ";

            // Third-party labor with TIPO_REQUISICAO = 2 per service type and end date, built only
            // for the brand that sets lcTipoRequisicao.
            if (lcTipoRequisicao)
                sSQL2 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'E'
                                               AND TMP.TIPO_REQUISICAO = 2 
                                               and TMP.TIPO = 'S'
                                               and TMP.ANO_MODELO = OAT.ANO_MODELO 
                                               and TMP.DTA_FIM_EXTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                               AND TMP.TIPO_REQUISICAO = 2 
                                               and TMP.TIPO = 'S'
                                               and TMP.ANO_MODELO = OAT.ANO_MODELO 
                                               and TMP.DTA_FIM_INTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'R'
                                               AND TMP.TIPO_REQUISICAO = 2 
                                               and TMP.TIPO = 'S'
                                               and TMP.ANO_MODELO = OAT.ANO_MODELO
                                               and TMP.DTA_FIM_REVISAO {dataInicioFim}
                                             then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                             else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'G'
                                               AND TMP.TIPO_REQUISICAO = 2 
                                               and TMP.TIPO = 'S'
                                               and TMP.ANO_MODELO = OAT.ANO_MODELO
                                               and TMP.DTA_FIM_GARANTIA {dataInicioFim}
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValMoTerceiro, ";
            else
                sSQL2 += "   0 ValMoTerceiro, ";

            // Parts terms keyed by each type's end date. No requisition suffix is used, since
            // parts rows carry TIPO_REQUISICAO 0.
            sSQL2 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'E'
                                           and TMP.TIPO = 'P'
                                           and TMP.ANO_MODELO = OAT.ANO_MODELO
                                           and TMP.DTA_FIM_EXTERNO {dataInicioFim}
                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                     else 0 end) + 
                                 sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                           and TMP.TIPO = 'P'
                                           and TMP.ANO_MODELO = OAT.ANO_MODELO
                                           and TMP.DTA_FIM_INTERNO {dataInicioFim}
                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0)
                                     else 0 end) + ";

            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P'" + "\r\n" +
                         "                                               and TMP.ANO_MODELO = OAT.ANO_MODELO" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) + ";
            else
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P'" + "\r\n" +
                         "                                               and TMP.ANO_MODELO = OAT.ANO_MODELO" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + "\r\n" +
                         "                                             then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                             else 0 end) + ";
            // Warranty parts use one uncast expression for every Marca, so there is no branch
            // here.
            sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                     "                                               and TMP.TIPO = 'P'" + "\r\n" +
                     "                                               and TMP.ANO_MODELO = OAT.ANO_MODELO" + "\r\n" +
                     "                                               and TMP.DTA_FIM_GARANTIA " + dataInicioFim + "\r\n" +
                     "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                     "                                         else 0 end) ValPecas ";

            // OAT lists every distinct ANO_MODELO in OFI_ATENDIMENTO with no company, date or
            // department filter, and TMP is left-joined to it. Years without matching items return
            // a count of 0 and are skipped by RetornaLista. TMP carries no EMPRESA, so one year
            // totals every order that passes the conditions below.
            sSQL2 += $@"  from (select distinct (ANO_MODELO) from OFI_ATENDIMENTO) OAT 
                               left outer join  (select ATE.ANO_MODELO, OS.NRO_OS, 
                                                        TS.TIPO_SERVICO_OS, SOS.VAL_SERVICO,  
                                                        SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                                                        OS.DTA_FIM_EXTERNO,
                                                        OS.DTA_FIM_INTERNO, OS.DTA_FIM_GARANTIA,
                                                        OS.DTA_FIM_REVISAO, cast('S' as varchar(1)) TIPO, SOS.TIPO_REQUISICAO
                                                   from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS,
                                                        OFI_ORDEM_SERVICO OS, 
                                                        OFI_ATENDIMENTO ATE 
                                                  where SOS.SITUACAO = 'N'
                                                    and OS.EMPRESA = SOS.EMPRESA
                                                    and OS.REVENDA = SOS.REVENDA
                                                    and OS.NRO_OS = SOS.NRO_OS
                                                    and ((OS.DTA_FIM_EXTERNO {dataInicioFim}) or
                                                         (OS.DTA_FIM_INTERNO {dataInicioFim}) or
                                                         (OS.DTA_FIM_GARANTIA {dataInicioFim}) or
                                                         (OS.DTA_FIM_REVISAO {dataInicioFim}))
                                                    and OS.SITUACAO_OS <> 7" + "\r\n" +
                    $@"                                 and ATE.EMPRESA = OS.EMPRESA
                                                    and ATE.REVENDA = OS.REVENDA
                                                    and ATE.CONTATO = OS.CONTATO";

            // Company/store rule for the labor half. Store 0 filters the order itself; otherwise
            // an exists over FAT_MOVIMENTO_CAPA checks the contact's movement origin.
            if (ssLcEmpresa != "" && !ilceEmpty)
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sSQL2 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";
                }
                else
                {
                    sSQL2 += $@" and exists  (select 1 
                                                      from FAT_MOVIMENTO_CAPA FMC 
                                                     where FMC.EMPRESA = ATE.EMPRESA 
                                                       and FMC.REVENDA = ATE.REVENDA 
                                                       and FMC.CONTATO = ATE.CONTATO 
                                                       and " + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }

            if (departamentos != "")
                sSQL2 += " and ate.departamento in (" + departamentos + ")";

            sSQL2 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OS.EMPRESA
                                                and REVENDA = OS.REVENDA
                                                and CATEGORIA_OS = OS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // Service-type link and IN list, then the parts half with the same end-date window and
            // status condition.
            sSQL2 += $@"   and TS.EMPRESA = SOS.EMPRESA
                                 and TS.REVENDA = SOS.REVENDA
                                 and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                 and TS.TIPO_SERVICO_OS in ({strFlagTipo})
                               union all 
                              select ATE.ANO_MODELO, OS.NRO_OS, 
                                     TS.TIPO_SERVICO_OS, SOS.VAL_UNITARIO VAL_SERVICO ,
                                     SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                                     OS.DTA_FIM_EXTERNO,
                                     OS.DTA_FIM_INTERNO, OS.DTA_FIM_GARANTIA,
                                     OS.DTA_FIM_REVISAO, cast('P' as varchar(1)) TIPO, 0 TIPO_REQUISICAO 
                                from OFI_PECA_OS SOS, OFI_TIPO_SERVICO TS,
                                     OFI_ORDEM_SERVICO OS, 
                                     OFI_ATENDIMENTO ATE 
                               where SOS.SITUACAO = 'N'
                                 and OS.EMPRESA = SOS.EMPRESA
                                 and OS.REVENDA = SOS.REVENDA
                                 and OS.NRO_OS = SOS.NRO_OS
                                 and ((OS.DTA_FIM_EXTERNO {dataInicioFim}) or
                                      (OS.DTA_FIM_INTERNO {dataInicioFim}) or
                                      (OS.DTA_FIM_GARANTIA {dataInicioFim}) or
                                      (OS.DTA_FIM_REVISAO {dataInicioFim}))
                                 and OS.SITUACAO_OS <> 7" + "\r\n" +
                     "                                 and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                     "                                 and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                     "                                 and ATE.CONTATO = OS.CONTATO";

            // The parts half repeats the company/store rule so that labor and parts cover the same
            // orders.
            if (ssLcEmpresa != "" && !ilceEmpty)
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sSQL2 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";
                }
                else
                {
                    sSQL2 += $@" and exists  (select 1 
                                                      from FAT_MOVIMENTO_CAPA FMC 
                                                     where FMC.EMPRESA = ATE.EMPRESA 
                                                       and FMC.REVENDA = ATE.REVENDA 
                                                       and FMC.CONTATO = ATE.CONTATO 
                                                       and " + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }

            if (departamentos != "")
                sSQL2 += " and ate.departamento in (" + departamentos + ")";

            sSQL2 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OS.EMPRESA
                                                and REVENDA = OS.REVENDA
                                                and CATEGORIA_OS = OS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // Closes TMP and joins it on model year only.
            sSQL2 += "\r\n" +
                     $@"   and TS.EMPRESA = SOS.EMPRESA
                                 and TS.REVENDA = SOS.REVENDA
                                 and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                 and TS.TIPO_SERVICO_OS in ({strFlagTipo})) TMP on
                                                                   (TMP.ANO_MODELO = OAT.ANO_MODELO) ";

            // One row per ANO_MODELO in OAT, including years whose sums are all zero.
            sSQL2 += " group by OAT.ANO_MODELO ";

            #endregion

            // End-date rows, used as encerradas.
            List<OficinaMixDePassagensCalculoModel> aExec2 = Conexao.GetInstance().ObterLista<OficinaMixDePassagensCalculoModel>(sSQL2);

            string sSQL1 = "";

            #region Montagem SQL DTA_REFERENCIA = DTA_EMISSAO
            sSQL1 = "";
            // Emission-based query by model year: SERVICO_* flags 1 or 8 replace the end-date
            // tests, with the same TIPO, requisition and cast rules.
            sSQL1 += $@"Select OAT.ANO_MODELO Descricao, 
                                     count(distinct TMP.NRO_OS) QtdOs,   
                                     sum(case when TMP.TIPO_SERVICO_OS = 'E' {strTipoRequisicao}
                                               and TMP.SERVICO_EXTERNO in (1, 8) 
                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I' {strTipoRequisicao}
                                               and TMP.SERVICO_INTERNO in (1, 8) 
                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            // Revision labor: the tested Marca skips the cast and the requisition suffix.
            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" +
                         "\r\n" + "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            else
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R' " + strTipoRequisicao +
                         "\r\n" + "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValMo, ";
            else
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G' " + strTipoRequisicao +
                         "\r\n" + "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) ValMo, ";

            // Third-party labor for the emission-based totals, TIPO_REQUISICAO = 2 paired with
            // each SERVICO_* flag.
            if (lcTipoRequisicao)
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'E'" + "\r\n" +
                         "                                               AND TMP.TIPO_REQUISICAO = 2" + "\r\n" +
                         "                                               and TMP.SERVICO_EXTERNO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                          then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                          else 0 end) + 
                                      sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                                AND TMP.TIPO_REQUISICAO = 2" + "\r\n" +
                         "                                                and TMP.SERVICO_INTERNO in (1, 8)" + "\r\n" +
                        $@"                                                and TMP.TIPO = 'S'
                                          then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0)
                                          else 0 end) + 
                                      sum(case when TMP.TIPO_SERVICO_OS = 'R'
                                                AND TMP.TIPO_REQUISICAO = 2" + "\r\n" +
                         "                                                and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                                and TMP.TIPO = 'S'
                                            then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                            else 0 end) + 
                                      sum(case when TMP.TIPO_SERVICO_OS = 'G'
                                                AND TMP.TIPO_REQUISICAO = 2" + "\r\n" +
                         "                                                and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                                and TMP.TIPO = 'S'
                                          then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                          else 0 end) ValMoTerceiro, ";
            else
                sSQL1 += "   0 ValMoTerceiro, ";

            // Parts for external and internal service, keyed by their SERVICO_* flags and always
            // cast to two decimals.
            sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'E'" + "\r\n" +
                     "                                           and TMP.SERVICO_EXTERNO in (1, 8)" + "\r\n" +
                    $@"                                           and TMP.TIPO = 'P'
                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                     else 0 end) + 
                                 sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                          and  TMP.SERVICO_INTERNO in (1, 8)
                                           and TMP.TIPO = 'P'
                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0) 
                                     else 0 end) + ";

            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'P'
                                           then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            else
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.SERVICO_REVISAO in (1, 8)" +
                        $@"                                               and TMP.TIPO = 'P'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0) 
                                         else 0 end) + ";

            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'P'
                                          then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                        else 0 end) ValPecas ";
            else
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and  TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'P'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValPecas ";

            // OAT is again every distinct ANO_MODELO. The item subquery takes items with SITUACAO
            // other than 'N' on orders flagged 1 or 8 and emitted up to dataMax.
            sSQL1 += @"  from (select distinct (ANO_MODELO) from OFI_ATENDIMENTO) OAT
                                        left outer join (select ATE.ANO_MODELO, OS.NRO_OS, 
                                                                TS.TIPO_SERVICO_OS, SOS.VAL_SERVICO,
                                                                SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                                                                OS.SERVICO_INTERNO,OS.SERVICO_EXTERNO, 
                                                                OS.SERVICO_GARANTIA,OS.SERVICO_REVISAO,
                                                                cast('S' as varchar(1)) TIPO, SOS.TIPO_REQUISICAO
                                                           from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS,
                                                                OFI_ORDEM_SERVICO OS, 
                                                                OFI_ATENDIMENTO ATE 
                                                          where SOS.SITUACAO <> 'N'
                                                            and OS.EMPRESA = SOS.EMPRESA
                                                            and OS.REVENDA = SOS.REVENDA
                                                            and OS.NRO_OS = SOS.NRO_OS
                                                            and ( ( OS.SERVICO_INTERNO  in (1, 8) ) or 
                                                                  ( OS.SERVICO_EXTERNO  in (1, 8) ) or 
                                                                  ( OS.SERVICO_GARANTIA in (1, 8) ) or 
                                                                  ( OS.SERVICO_REVISAO  in (1, 8) ) )  
                                                            and OS.DTA_EMISSAO <= " + dataMax + "\r\n" +
                     "                                          and OS.SITUACAO_OS <> 7" + "\r\n" +
                     "                                            and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                     "                                            and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                     "                                            and ATE.CONTATO = OS.CONTATO";

            // Emission-based query: the selection always filters OS.EMPRESA and OS.REVENDA, with
            // no FAT_MOVIMENTO_CAPA path.
            if (ssLcEmpresa != "" && !ilceEmpty)
                sSQL1 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";

            if (departamentos != "")
                sSQL1 += " and ate.departamento in (" + departamentos + ")";

            sSQL1 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OS.EMPRESA
                                                and REVENDA = OS.REVENDA
                                                and CATEGORIA_OS = OS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // Service-type link for labor, then the parts half under the same emission and flag
            // conditions.
            sSQL1 += $@"   and TS.EMPRESA = SOS.EMPRESA
                                 and TS.REVENDA = SOS.REVENDA
                                 and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                 and TS.TIPO_SERVICO_OS in ({strFlagTipo}) 
                               union all
                              select ATE.ANO_MODELO, OS.NRO_OS,
                                     TS.TIPO_SERVICO_OS, SOS.VAL_UNITARIO VAL_SERVICO,
                                     SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA,
                                     OS.SERVICO_INTERNO,OS.SERVICO_EXTERNO,
                                     OS.SERVICO_GARANTIA,OS.SERVICO_REVISAO,
                                     cast('P' as varchar(1)) TIPO, 0 TIPO_REQUISICAO
                                from OFI_PECA_OS SOS, OFI_TIPO_SERVICO TS,
                                     OFI_ORDEM_SERVICO OS,
                                     OFI_ATENDIMENTO ATE
                               where SOS.SITUACAO <> 'N'
                                 and OS.EMPRESA = SOS.EMPRESA
                                 and OS.REVENDA = SOS.REVENDA
                                 and OS.NRO_OS = SOS.NRO_OS
                                 and ( ( OS.SERVICO_INTERNO  in (1, 8) ) or 
                                       ( OS.SERVICO_EXTERNO  in (1, 8) ) or 
                                       ( OS.SERVICO_GARANTIA in (1, 8) ) or 
                                       ( OS.SERVICO_REVISAO  in (1, 8) ) )  
                                 and OS.DTA_EMISSAO <= {dataMax}
                                 and OS.SITUACAO_OS <> 7" + "\r\n" +
                       "                                 and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                       "                                 and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                       "                                 and ATE.CONTATO = OS.CONTATO";

            if (ssLcEmpresa != "" && !ilceEmpty)
                sSQL1 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";

            if (departamentos != "")
                sSQL1 += " and ate.departamento in (" + departamentos + ")";

            sSQL1 += " and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS\n" +
                    $@"                                            where EMPRESA = OS.EMPRESA 
                                              and REVENDA = OS.REVENDA 
                                              and CATEGORIA_OS = OS.CATEGORIA_OS
                                              and TIPO_INDUSTRIALIZACAO is null)";

            // Closes TMP and joins it to OAT on model year.
            sSQL1 += " and TS.EMPRESA = SOS.EMPRESA" + "\r\n" +
                     "                               and TS.REVENDA = SOS.REVENDA" + "\r\n" +
                    $@"                               and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                               and TS.TIPO_SERVICO_OS in ({strFlagTipo})) TMP on (TMP.ANO_MODELO = OAT.ANO_MODELO)";

            sSQL1 += " group by OAT.ANO_MODELO ";
            #endregion

            // Runs the emission-based query.
            List<OficinaMixDePassagensCalculoModel> aExec1 = Conexao.GetInstance().ObterLista<OficinaMixDePassagensCalculoModel>(sSQL1);

            // aExec1 is the emission-based list here, so it is passed first as abertas.
            return RetornaLista(aExec1, aExec2);
        }
        #endregion


        /// <summary>
        /// Entry for the odometer view. It has the same mock short-circuit, branch split,
        /// saved-filter fallback and store-as-origin forwarding as the other entries. agruparPor is
        /// not used.
        /// </summary>
        public List<OficinaMixDePassagensModel> ConsultaOficinaMixDePassagensPorKM(GerencialConsultaModel consultaGerencialConsulta, string rota, bool mock)
        {
            if (mock)
                return new List<OficinaMixDePassagensModel>();

            GeralUtils geralUtils = new();
            geralUtils.DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out int iLcOfiEmpresa, out int iLcOfiRevendaOrigem);
            var default1 = GerDefault.ObterDefault(iLcOfiEmpresa, iLcOfiRevendaOrigem, rota, consultaGerencialConsulta.codigoUsuario);
            var filtro = JsonConvert.DeserializeObject<FiltrosOficinaMixDePassagens>(default1);
            filtro ??= new FiltrosOficinaMixDePassagens { considerarExterna = true, considerarInterna = true, considerarRevisao = true, considerarGarantia = true, agruparPor = 0 };
            return ConsultaOficinaMixDePassagensPorKM(consultaGerencialConsulta, iLcOfiRevendaOrigem
                                                        , filtro.considerarExterna, filtro.considerarInterna
                                                        , filtro.considerarRevisao, filtro.considerarGarantia);
        }

        /// <summary>
        /// Groups by the exact KILOMETRAGEM on the attendance, so every distinct reading is its own
        /// row. Unlike the model and year views, OAT is filtered by the same period, company,
        /// department and category rules and keeps only readings above 0. TMP is inner-joined to
        /// OAT, so readings without matching items never reach RetornaLista.
        /// </summary>
        public List<OficinaMixDePassagensModel> ConsultaOficinaMixDePassagensPorKM(GerencialConsultaModel filtro, int iLcOfiRevendaOrigem, bool bLcExternaMix, bool bLcInternaMix
                                                , bool bLcRevisaoMix, bool bLcGarantiaMix)
        {
            #region Variaveis
            string ssLcEmpresa = filtro.empresaRevenda;
            bool ilceEmpty = ssLcEmpresa == "";

            DTO.Models.Gerencial.Oficina.FiltrosOficinaParametros parametros = new GerDefault().ObterDefault<DTO.Models.Gerencial.Oficina.FiltrosOficinaParametros>(filtro.codigoFilial, "ConsultaGerencial/Oficina/Parametros", filtro.codigoUsuario) ?? new();
            string departamentos = MontaListaDepartamentos(parametros.departamentos);

            //Desmonta Empresa e REVENDA
            GeralUtils geralUtils = new GeralUtils();

            geralUtils.DesmontaEmpRev(filtro.codigoFilial, out int iLcOfiEmpresa, out int iLcOfiRevenda);

            string sLcOfiEmpresa = iLcOfiEmpresa.ToString();

            GerRevendaModulo geralRevenda = new GerRevendaModulo(iLcOfiEmpresa, iLcOfiRevenda);

            string database = Conexao.BancoDados();
            string dataInicio = MelveLin.Utils.CNPComponentes.CNPUtils.DataPSql(filtro.dataInicio, database);
            string dataFim = MelveLin.Utils.CNPComponentes.CNPUtils.DataPSql(filtro.dataFim, database);
            string dataInicioFim = $" between {dataInicio} and {dataFim} ";

            string dataMax = MelveLin.Utils.CNPComponentes.CNPUtils.DataHoraPSql(filtro.dataFim.Date.AddHours(23).AddMinutes(59), database);
            var lcTipoRequisicao = false; //valida se o tipo requisicao deve ser fixo
            var strTipoRequisicao = string.Empty;
            var flagTipo = new List<string>();
            if (bLcExternaMix) flagTipo.Add("E");
            if (bLcInternaMix) flagTipo.Add("I");
            if (bLcRevisaoMix) flagTipo.Add("R");
            if (bLcGarantiaMix) flagTipo.Add("G");
            // Same fallback to all four type letters when no flag is set.
            if (flagTipo.Count == 0) flagTipo.AddRange(new[] { "E", "I", "R", "G" });
            var strFlagTipo = string.Join(',', flagTipo.Select(x => $"'{x}'"));

            if (geralRevenda.Marca == "RENNOTIA" && geralRevenda.TipoMarca == "C")
            {
                lcTipoRequisicao = true;
                strTipoRequisicao = " AND TMP.TIPO_REQUISICAO = 1 ";
            }
            #endregion

            string sSQL2 = "";

            #region Montagem SQL DTA_REFERENCIA != DTA_EMISSAO
            sSQL2 = "";
            // Descricao is the odometer reading. The labor terms test each type's end date exactly
            // as in the other views.
            sSQL2 += $@"Select OAT.KILOMETRAGEM Descricao, 
                                     count(distinct TMP.NRO_OS) QtdOs, 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'E' {strTipoRequisicao}
                                               and TMP.TIPO = 'S'
                                               and TMP.DTA_FIM_EXTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I' {strTipoRequisicao}
                                               and TMP.TIPO = 'S'
                                               and TMP.DTA_FIM_INTERNO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            // Revision labor: the tested Marca takes the uncast form without the requisition
            // suffix.
            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.TIPO = 'S'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) + ";
            else
                sSQL2 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'R' {strTipoRequisicao}
                                               and TMP.TIPO = 'S'
                                               and TMP.DTA_FIM_REVISAO {dataInicioFim}
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";

            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.TIPO = 'S'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_GARANTIA " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) ValMo, ";
            else
                sSQL2 += $@"   sum(case when TMP.TIPO_SERVICO_OS = 'G' {strTipoRequisicao}
                                               and TMP.TIPO = 'S'
                                               and TMP.DTA_FIM_GARANTIA {dataInicioFim}
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValMo, ";

            // Third-party labor with TIPO_REQUISICAO = 2, built only when lcTipoRequisicao is
            // true.
            if (lcTipoRequisicao)
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'E'" + "\r\n" +
                         "                                               AND TMP.TIPO_REQUISICAO = 2" + "\r\n" +
                         "                                               and TMP.TIPO = 'S'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_EXTERNO " + dataInicioFim + "\r\n" +
                         "                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) + " +

                         "                                     sum(case when TMP.TIPO_SERVICO_OS = 'I'" + "\r\n" +
                         "                                               AND TMP.TIPO_REQUISICAO = 2" + "\r\n" +
                         "                                               and TMP.TIPO = 'S'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_INTERNO " + dataInicioFim + "\r\n" +
                         "                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) + " +

                         "                                     sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               AND TMP.TIPO_REQUISICAO = 2" + "\r\n" +
                         "                                               and TMP.TIPO = 'S'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + "\r\n" +
                         "                                             then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                             else 0 end) +\r\n" +
                         "                                     sum(case when TMP.TIPO_SERVICO_OS = 'G'\r\n" +
                         "                                               AND TMP.TIPO_REQUISICAO = 2 " + "\r\n" +
                         "                                               and TMP.TIPO = 'S'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_GARANTIA " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) ValMoTerceiro, ";
            else
                sSQL2 += "   0 ValMoTerceiro, ";

            // External and internal parts, cast to two decimals and keyed by their end dates.
            sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'E'" + "\r\n" +
                     "                                           and TMP.TIPO = 'P'" + "\r\n" +
                     "                                           and TMP.DTA_FIM_EXTERNO " + dataInicioFim + "\r\n" +
                     "                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                     "                                     else 0 end) + " +

                     "                                 sum(case when TMP.TIPO_SERVICO_OS = 'I'" + "\r\n" +
                     "                                           and TMP.TIPO = 'P'" + "\r\n" +
                     "                                           and TMP.DTA_FIM_INTERNO " + dataInicioFim + "\r\n" +
                     "                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                     "                                     else 0 end) + ";

            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) + ";
            else
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_REVISAO " + dataInicioFim + "\r\n" +
                         "                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) + ";

            if (geralRevenda.Marca == "GM")
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_GARANTIA " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0) " + "\r\n" +
                         "                                         else 0 end) ValPecas ";
            else
                sSQL2 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.TIPO = 'P'" + "\r\n" +
                         "                                               and TMP.DTA_FIM_GARANTIA " + dataInicioFim + "\r\n" +
                         "                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)" + "\r\n" +
                         "                                         else 0 end) ValPecas ";

            // OAT is built from orders with any end date in range and SITUACAO_OS not 7, joined to
            // their attendances. The conditions added below narrow it the same way as the item
            // subquery.
            sSQL2 += $@"  from (select distinct (OFA.KILOMETRAGEM) 
                                        from OFI_ORDEM_SERVICO OOS, OFI_ATENDIMENTO OFA
                                       where ((OOS.DTA_FIM_EXTERNO {dataInicioFim}) or
                                              (OOS.DTA_FIM_INTERNO {dataInicioFim}) or
                                              (OOS.DTA_FIM_GARANTIA {dataInicioFim}) or
                                              (OOS.DTA_FIM_REVISAO {dataInicioFim}))
                                         and OOS.SITUACAO_OS <> 7" + "\r\n" +
                     "                                         and OFA.EMPRESA = OOS.EMPRESA" + "\r\n" +
                     "                                         and OFA.REVENDA = OOS.REVENDA" + "\r\n" +
                    $@"                                         and OFA.CONTATO = OOS.CONTATO";

            // Company/store rule applied to OAT through the OOS and OFA aliases.
            if (ssLcEmpresa != "" && !ilceEmpty)
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sSQL2 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OOS.EMPRESA", "OOS.REVENDA") + ")";
                }
                else
                {
                    sSQL2 += $@" and exists  (select 1 
                                                      from FAT_MOVIMENTO_CAPA FMC 
                                                     where FMC.EMPRESA = OFA.EMPRESA 
                                                       and FMC.REVENDA = OFA.REVENDA 
                                                       and FMC.CONTATO = OFA.CONTATO 
                                                       and " + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }
            // Department restriction on OAT uses the OFA alias.
            if (departamentos != "")
                sSQL2 += " and OFA.DEPARTAMENTO in (" + departamentos + ")";

            sSQL2 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OOS.EMPRESA
                                                and REVENDA = OOS.REVENDA
                                                and CATEGORIA_OS = OOS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // coalesce turns a null reading into 0, which fails the > 0 test, so OAT holds only
            // positive readings.
            sSQL2 += " and coalesce(OFA.KILOMETRAGEM,0) > 0) OAT ";

            // Inner join: items whose reading is null, 0 or otherwise absent from OAT are dropped
            // rather than grouped.
            sSQL2 += $@"       inner join  (select ATE.KILOMETRAGEM, OS.NRO_OS, 
                                                         TS.TIPO_SERVICO_OS, SOS.VAL_SERVICO, 
                                                         SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                                                         OS.DTA_FIM_EXTERNO,
                                                         OS.DTA_FIM_INTERNO, OS.DTA_FIM_GARANTIA,
                                                         OS.DTA_FIM_REVISAO, cast('S' as varchar(1)) TIPO, SOS.TIPO_REQUISICAO 
                                                    from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS,
                                                         OFI_ORDEM_SERVICO OS,
                                                         OFI_ATENDIMENTO ATE 
                                                   where SOS.SITUACAO = 'N'                                        
                                                     and OS.EMPRESA = SOS.EMPRESA
                                                     and OS.REVENDA = SOS.REVENDA
                                                     and OS.NRO_OS = SOS.NRO_OS
                                                     and ((OS.DTA_FIM_EXTERNO {dataInicioFim}) or
                                                          (OS.DTA_FIM_INTERNO {dataInicioFim}) or
                                                          (OS.DTA_FIM_GARANTIA {dataInicioFim}) or
                                                          (OS.DTA_FIM_REVISAO {dataInicioFim}))
                                                     and OS.SITUACAO_OS <> 7" + "\r\n" +
                     "                                     and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                     "                                     and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                     "                                     and ATE.CONTATO = OS.CONTATO";

            // Company/store rule for the labor half of TMP.
            if (ssLcEmpresa != "" && !ilceEmpty)
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sSQL2 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";
                }
                else
                {
                    sSQL2 += $@" and exists  (select 1 
                                                      from FAT_MOVIMENTO_CAPA FMC 
                                                     where FMC.EMPRESA = ATE.EMPRESA 
                                                       and FMC.REVENDA = ATE.REVENDA 
                                                       and FMC.CONTATO = ATE.CONTATO 
                                                       and " + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }

            if (departamentos != "")
                sSQL2 += " and ate.departamento in (" + departamentos + ")";

            sSQL2 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OS.EMPRESA 
                                                and REVENDA = OS.REVENDA 
                                                and CATEGORIA_OS = OS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // Service-type link and IN list, then the parts half with the same end-date window.
            sSQL2 += $@"                  and TS.EMPRESA = SOS.EMPRESA
                                                and TS.REVENDA = SOS.REVENDA
                                                and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                                and TS.TIPO_SERVICO_OS in ({strFlagTipo})
                                              union all 
                                             select ATE.KILOMETRAGEM, OS.NRO_OS, 
                                                    TS.TIPO_SERVICO_OS, SOS.VAL_UNITARIO VAL_SERVICO,
                                                    SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA,
                                                    OS.DTA_FIM_EXTERNO,
                                                    OS.DTA_FIM_INTERNO, OS.DTA_FIM_GARANTIA,
                                                    OS.DTA_FIM_REVISAO, cast('P' as varchar(1)) TIPO, 0 TIPO_REQUISICAO
                                               from OFI_PECA_OS SOS, OFI_TIPO_SERVICO TS,
                                                    OFI_ORDEM_SERVICO OS,
                                                    OFI_ATENDIMENTO ATE
                                              where SOS.SITUACAO = 'N'
                                                and OS.EMPRESA = SOS.EMPRESA
                                                and OS.REVENDA = SOS.REVENDA
                                                and OS.NRO_OS = SOS.NRO_OS
                                                and ((OS.DTA_FIM_EXTERNO {dataInicioFim}) or
                                                     (OS.DTA_FIM_INTERNO {dataInicioFim}) or
                                                     (OS.DTA_FIM_GARANTIA {dataInicioFim}) or
                                                     (OS.DTA_FIM_REVISAO {dataInicioFim}))
                                                and OS.SITUACAO_OS <> 7" + "\r\n" +
                     "                                                and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                     "                                                and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                     "                                                and ATE.CONTATO = OS.CONTATO";

            // The parts half repeats the company/store rule so that labor and parts cover the same
            // orders.
            if (ssLcEmpresa != "" && !ilceEmpty)
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sSQL2 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";
                }
                else
                {
                    sSQL2 += $@" and exists  (select 1 
                                                      from FAT_MOVIMENTO_CAPA FMC 
                                                     where FMC.EMPRESA = ATE.EMPRESA 
                                                       and FMC.REVENDA = ATE.REVENDA 
                                                       and FMC.CONTATO = ATE.CONTATO 
                                                       and " + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }

            if (departamentos != "")
                sSQL2 += " and ate.departamento in (" + departamentos + ")";

            sSQL2 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OS.EMPRESA 
                                                and REVENDA = OS.REVENDA 
                                                and CATEGORIA_OS = OS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // Closes TMP and joins it on the exact reading.
            sSQL2 += $@"                      and TS.EMPRESA = SOS.EMPRESA
                                              and TS.REVENDA = SOS.REVENDA
                                              and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                              and TS.TIPO_SERVICO_OS in ({strFlagTipo})) TMP on 
                                                                (TMP.KILOMETRAGEM = OAT.KILOMETRAGEM) ";

            // One row per odometer reading present in both OAT and TMP.
            sSQL2 += " group by OAT.KILOMETRAGEM";

            #endregion

            // End-date rows, used as encerradas.
            List<OficinaMixDePassagensCalculoModel> aExec2 = Conexao.GetInstance().ObterLista<OficinaMixDePassagensCalculoModel>(sSQL2);

            string sSQL1 = "";

            #region Montagem SQL DTA_REFERENCIA = DTA_EMISSAO
            sSQL1 = "";
            // Emission-based query by odometer reading, with the SERVICO_* flags replacing the
            // end-date tests.
            sSQL1 += $@"Select OAT.KILOMETRAGEM Descricao, 
                                     count(distinct TMP.NRO_OS) QtdOs,  
                                     sum(case when TMP.TIPO_SERVICO_OS = 'E' {strTipoRequisicao}
                                               and TMP.SERVICO_EXTERNO in (1, 8)
                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I' {strTipoRequisicao}
                                               and TMP.SERVICO_INTERNO in (1, 8)
                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            // Revision labor: the tested Marca skips the cast and the requisition suffix.
            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" +
                         "\r\n" + "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            else
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R' " + strTipoRequisicao +
                        $@"                                               and TMP.SERVICO_REVISAO in (1, 8)
                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";

            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                         "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValMo, ";
            else
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G' " + strTipoRequisicao +
                         "\r\n" + "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValMo, ";

            // Third-party labor for the emission-based totals, per service type and SERVICO_*
            // flag.
            if (lcTipoRequisicao)
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'E'" + "\r\n" +
                         "                                               AND TMP.TIPO_REQUISICAO = 2 " + "\r\n" +
                         "                                               and TMP.SERVICO_EXTERNO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                               AND TMP.TIPO_REQUISICAO = 2
                                               and TMP.SERVICO_INTERNO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'R'
                                               AND TMP.TIPO_REQUISICAO = 2 " + "\r\n" +
                         "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                           then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + 
                                     sum(case when TMP.TIPO_SERVICO_OS = 'G'
                                               AND TMP.TIPO_REQUISICAO = 2
                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'S'
                                           then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                           else 0 end) ValMoTerceiro, ";
            else
                sSQL1 += " 0 ValMoTerceiro, ";

            // External and internal parts, keyed by their SERVICO_* flags.
            sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'E'" + "\r\n" +
                     "                                           and TMP.SERVICO_EXTERNO in (1, 8)" + "\r\n" +
                    $@"                                           and TMP.TIPO = 'P'
                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                     else 0 end) + 
                                 sum(case when TMP.TIPO_SERVICO_OS = 'I'
                                           and TMP.SERVICO_INTERNO in (1, 8)" + "\r\n" +
                    $@"                                           and TMP.TIPO = 'P'
                                     then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) -  coalesce(TMP.VAL_DESCONTO,0)
                                     else 0 end) +  ";

            if (geralRevenda.Marca == "GM")
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'P'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";
            else
                sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'R'" + "\r\n" +
                         "                                               and TMP.SERVICO_REVISAO in (1, 8)" + "\r\n" +
                        $@"                                               and TMP.TIPO = 'P'
                                         then cast((TMP.VAL_SERVICO * TMP.QUANTIDADE) as numeric(12, 2)) - coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) + ";

            // Warranty parts use one uncast expression for every Marca.
            sSQL1 += "   sum(case when TMP.TIPO_SERVICO_OS = 'G'" + "\r\n" +
                     "                                               and TMP.SERVICO_GARANTIA in (1, 8)" + "\r\n" +
                    $@"                                               and TMP.TIPO = 'P'
                                         then (TMP.VAL_SERVICO * TMP.QUANTIDADE) -  coalesce(TMP.VAL_DESCONTO,0)
                                         else 0 end) ValPecas ";

            // OAT for the emission-based query: readings from orders with any SERVICO_* at 1 or 8,
            // emitted up to dataMax and with SITUACAO_OS not 7.
            sSQL1 += @"  from (select distinct (OFA.KILOMETRAGEM) 
                                        from OFI_ORDEM_SERVICO OOS, OFI_ATENDIMENTO OFA
                                       where ((OOS.SERVICO_INTERNO  in (1, 8) ) or 
                                              (OOS.SERVICO_EXTERNO  in (1, 8) ) or 
                                              (OOS.SERVICO_GARANTIA in (1, 8) ) or 
                                              (OOS.SERVICO_REVISAO  in (1, 8) ) )  
                                         and OOS.DTA_EMISSAO <= " + dataMax + "\r\n" +
                     "                                         and OOS.SITUACAO_OS <> 7" + "\r\n" +
                     "                                         and OFA.EMPRESA = OOS.EMPRESA" + "\r\n" +
                     "                                         and OFA.REVENDA = OOS.REVENDA" + "\r\n" +
                    $@"                                         and OFA.CONTATO = OOS.CONTATO";

            // Emission-based query: the selection filters OOS.EMPRESA and OOS.REVENDA directly,
            // with no origin path.
            if (ssLcEmpresa != "" && !ilceEmpty)
                sSQL1 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OOS.EMPRESA", "OOS.REVENDA") + ")";

            if (departamentos != "")
                sSQL1 += " and OFA.DEPARTAMENTO in (" + departamentos + ")";

            sSQL1 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OOS.EMPRESA 
                                                and REVENDA = OOS.REVENDA 
                                                and CATEGORIA_OS = OOS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // Again only positive readings; null becomes 0 through coalesce and is excluded.
            sSQL1 += " and coalesce(OFA.KILOMETRAGEM,0) > 0) OAT ";

            // Inner-joined item subquery for the emission-based totals: items with SITUACAO other
            // than 'N' on flagged orders emitted up to dataMax.
            sSQL1 += $@"        inner  join (select ATE.KILOMETRAGEM, OS.NRO_OS, 
                                                          TS.TIPO_SERVICO_OS, SOS.VAL_SERVICO,
                                                          SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                                                          OS.SERVICO_INTERNO,OS.SERVICO_EXTERNO,  
                                                          OS.SERVICO_GARANTIA,OS.SERVICO_REVISAO, 
                                                          cast('S' as varchar(1)) TIPO, SOS.TIPO_REQUISICAO  
                                                     from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS,
                                                          OFI_ORDEM_SERVICO OS, 
                                                          OFI_ATENDIMENTO ATE
                                                    where SOS.SITUACAO <> 'N'
                                                      and OS.EMPRESA = SOS.EMPRESA
                                                      and OS.REVENDA = SOS.REVENDA
                                                      and OS.NRO_OS = SOS.NRO_OS
                                                      and ( ( OS.SERVICO_INTERNO  in (1, 8) ) or 
                                                            ( OS.SERVICO_EXTERNO  in (1, 8) ) or 
                                                            ( OS.SERVICO_GARANTIA in (1, 8) ) or 
                                                            ( OS.SERVICO_REVISAO  in (1, 8) ) )  
                                                      and OS.DTA_EMISSAO <= " + dataMax + "\r\n" +
                     "                                      and OS.SITUACAO_OS <> 7" + "\r\n" +
                     "                                      and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                     "                                      and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                     "                                      and ATE.CONTATO = OS.CONTATO";

            // Company/store rule for the labor half.
            if (ssLcEmpresa != "" && !ilceEmpty)
                sSQL1 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";

            if (departamentos != "")
                sSQL1 += " and ate.departamento in (" + departamentos + ")";

            sSQL1 += $@"   and exists (select TIPO_INDUSTRIALIZACAO 
                                               from OFI_CATEGORIA_OS
                                              where EMPRESA = OS.EMPRESA
                                                and REVENDA = OS.REVENDA
                                                and CATEGORIA_OS = OS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // Service-type link, then the parts half under the same flag and emission conditions.
            sSQL1 += $@"   and TS.EMPRESA = SOS.EMPRESA
                                 and TS.REVENDA = SOS.REVENDA
                                 and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                 and TS.TIPO_SERVICO_OS in ({strFlagTipo})
                               union all
                              select ATE.KILOMETRAGEM, OS.NRO_OS, 
                                     TS.TIPO_SERVICO_OS, SOS.VAL_UNITARIO VAL_SERVICO,
                                     SOS.QUANTIDADE, SOS.VAL_DESCONTO, SOS.VAL_DESCONTO_FRANQUIA, 
                                     OS.SERVICO_INTERNO,OS.SERVICO_EXTERNO,  
                                     OS.SERVICO_GARANTIA,OS.SERVICO_REVISAO, 
                                     cast('P' as varchar(1)) TIPO, 0 TIPO_REQUISICAO 
                                from OFI_PECA_OS SOS, OFI_TIPO_SERVICO TS,
                                     OFI_ORDEM_SERVICO OS, 
                                     OFI_ATENDIMENTO ATE 
                               where SOS.SITUACAO <> 'N'
                                 and OS.EMPRESA = SOS.EMPRESA
                                 and OS.REVENDA = SOS.REVENDA
                                 and OS.NRO_OS = SOS.NRO_OS
                                 and ( ( OS.SERVICO_INTERNO  in (1, 8) ) or 
                                       ( OS.SERVICO_EXTERNO  in (1, 8) ) or 
                                       ( OS.SERVICO_GARANTIA in (1, 8) ) or 
                                       ( OS.SERVICO_REVISAO  in (1, 8) ) )  
                                 and OS.DTA_EMISSAO <= {dataMax}
                                 and OS.SITUACAO_OS <> 7" + "\r\n" +
                       "                                 and ATE.EMPRESA = OS.EMPRESA" + "\r\n" +
                       "                                 and ATE.REVENDA = OS.REVENDA" + "\r\n" +
                       "                                 and ATE.CONTATO = OS.CONTATO";

            if (ssLcEmpresa != "" && !ilceEmpty)
                sSQL1 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";

            if (departamentos != "")
                sSQL1 += " and ate.departamento in (" + departamentos + ")";

            sSQL1 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OS.EMPRESA 
                                                and REVENDA = OS.REVENDA 
                                                and CATEGORIA_OS = OS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";
            // Closes TMP and joins it on the reading.
            sSQL1 += "   and TS.EMPRESA = SOS.EMPRESA" + "\r\n" +
                     "                                 and TS.REVENDA = SOS.REVENDA" + "\r\n" +
                    $@"                                 and TS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                 and TS.TIPO_SERVICO_OS in ({strFlagTipo})) TMP on 
                                                                   (TMP.KILOMETRAGEM = OAT.KILOMETRAGEM) ";

            sSQL1 += " group by OAT.KILOMETRAGEM ";

            #endregion

            // Runs the emission-based query.
            List<OficinaMixDePassagensCalculoModel> aExec1 = Conexao.GetInstance().ObterLista<OficinaMixDePassagensCalculoModel>(sSQL1);

            // aExec1 holds the emission-based rows here, so it is passed first as abertas.
            return RetornaLista(aExec1, aExec2);
        }



        /// <summary>
        /// Entry for the completion-time view. It has the same mock short-circuit, branch split and
        /// saved-filter fallback, and forwards the four service-type flags.
        /// </summary>
        public List<OficinaMixDePassagensTempoParaEntregaModel> ConsultaOficinaMixDePassagensTempoParaEntrega(GerencialConsultaModel consultaGerencialConsulta, string rota, bool mock)
        {
            if (mock)
                return new List<OficinaMixDePassagensTempoParaEntregaModel>();

            GeralUtils geralUtils = new();
            geralUtils.DesmontaEmpRev(consultaGerencialConsulta.codigoFilial, out int iLcOfiEmpresa, out int iLcOfiRevendaOrigem);
            var default1 = GerDefault.ObterDefault(iLcOfiEmpresa, iLcOfiRevendaOrigem, rota, consultaGerencialConsulta.codigoUsuario);
            var filtro = JsonConvert.DeserializeObject<FiltrosOficinaMixDePassagens>(default1);
            filtro ??= new FiltrosOficinaMixDePassagens { considerarExterna = true, considerarInterna = true, considerarRevisao = true, considerarGarantia = true, agruparPor = 0 };
            return ConsultaOficinaMixDePassagensTempoParaEntrega(consultaGerencialConsulta, iLcOfiRevendaOrigem
                                                                    , filtro.considerarExterna, filtro.considerarInterna
                                                                    , filtro.considerarRevisao, filtro.considerarGarantia);
        }

        /// <summary>
        /// Returns one entry per store with counts of how many days orders took from emission to
        /// each enabled completion date. The SQL returns one row per qualifying order and
        /// attendance pair with its emission and four end dates. The loop groups the rows by
        /// Empresa and Revenda and lets SomaDiferenca bucket each enabled, non-null gap. Here the
        /// flags only choose which end dates count; there is no TIPO_SERVICO_OS filter and no
        /// fallback when all four are false.
        /// </summary>
        public List<OficinaMixDePassagensTempoParaEntregaModel> ConsultaOficinaMixDePassagensTempoParaEntrega(GerencialConsultaModel filtro, int iLcOfiRevendaOrigem
                                                    , bool bLcExternaMix, bool bLcInternaMix, bool bLcRevisaoMix
                                                    , bool bLcGarantiaMix)
        {
            #region Variaveis
            string ssLcEmpresa = filtro.empresaRevenda;
            bool ilceEmpty = ssLcEmpresa == "";

            DTO.Models.Gerencial.Oficina.FiltrosOficinaParametros parametros = new GerDefault().ObterDefault<DTO.Models.Gerencial.Oficina.FiltrosOficinaParametros>(filtro.codigoFilial, "ConsultaGerencial/Oficina/Parametros", filtro.codigoUsuario) ?? new();
            string departamentos = MontaListaDepartamentos(parametros.departamentos);

            //Desmonta Empresa e REVENDA
            GeralUtils geralUtils = new GeralUtils();

            geralUtils.DesmontaEmpRev(filtro.codigoFilial, out int iLcOfiEmpresa, out int iLcOfiRevenda);

            string sLcOfiEmpresa = iLcOfiEmpresa.ToString();

            string database = Conexao.BancoDados();
            string dataInicio = MelveLin.Utils.CNPComponentes.CNPUtils.DataPSql(filtro.dataInicio, database);
            string dataFim = MelveLin.Utils.CNPComponentes.CNPUtils.DataPSql(filtro.dataFim, database);
            // Inclusive between on the two date literals. An order qualifies when any of its four
            // end dates falls inside.
            string dataInicioFim = $" between {dataInicio} and {dataFim} ";

            #endregion



            string sSQL1 = "";
            // GER_REVENDA supplies the store name. The inner join keeps only stores with at least
            // one qualifying order, and rows are per order and attendance pair, not per item.
            sSQL1 += $@"  select GER.EMPRESA Empresa, GER.REVENDA Revenda, GER.NOME_FANTASIA NomeFantasia, 
                                       TMP.DTA_EMISSAO Emissao, TMP.DTA_FIM_EXTERNO FimExterno, TMP.DTA_FIM_REVISAO FimRevisao, 
                                       TMP.DTA_FIM_INTERNO FimInterno, TMP.DTA_FIM_GARANTIA FimGarantia
                                  from GER_REVENDA GER 
                                 inner join (select OS.EMPRESA, OS.REVENDA, OS.DTA_EMISSAO,    
                                                    OS.DTA_FIM_EXTERNO, OS.DTA_FIM_REVISAO,    
                                                    OS.DTA_FIM_INTERNO, OS.DTA_FIM_GARANTIA    
                                               from OFI_ORDEM_SERVICO OS, 
                                                    OFI_ATENDIMENTO ATE 
                                              where ((OS.DTA_FIM_EXTERNO {dataInicioFim}) or
                                                     (OS.DTA_FIM_INTERNO {dataInicioFim}) or
                                                     (OS.DTA_FIM_GARANTIA {dataInicioFim}) or
                                                     (OS.DTA_FIM_REVISAO {dataInicioFim}))
                                                and OS.SITUACAO_OS <> 7";
            // Store 0 filters the orders by OS.EMPRESA and OS.REVENDA; a non-zero store checks the
            // contact's FAT_MOVIMENTO_CAPA origin through ATE.
            if (ssLcEmpresa != "" && !ilceEmpty)
            {
                if (iLcOfiRevendaOrigem == 0)
                {
                    sSQL1 += " and (" + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "OS.EMPRESA", "OS.REVENDA") + ")";
                }
                else
                {
                    sSQL1 += $@" and exists  (select 1 
                                                      from FAT_MOVIMENTO_CAPA FMC 
                                                     where FMC.EMPRESA = ATE.EMPRESA 
                                                       and FMC.REVENDA = ATE.REVENDA 
                                                       and FMC.CONTATO = ATE.CONTATO 
                                                       and " + GeralUtils.SQLEmpresaRevenda(ssLcEmpresa, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM") + ")";
                }
            }

            // Department restriction on the attendance; it is omitted when the saved list is
            // empty.
            if (departamentos != "")
                sSQL1 += " and ate.departamento in (" + departamentos + ")";

            // Only orders whose category exists with TIPO_INDUSTRIALIZACAO null are kept.
            sSQL1 += $@"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS
                                              where EMPRESA = OS.EMPRESA 
                                                and REVENDA = OS.REVENDA 
                                                and CATEGORIA_OS = OS.CATEGORIA_OS
                                                and TIPO_INDUSTRIALIZACAO is null)";

            // The order-to-attendance join conditions come last. The filters above already refer
            // to ATE, which works because all conditions share one where clause. TMP is then
            // matched to the store on company and store.
            sSQL1 += $@"   and ATE.EMPRESA = OS.EMPRESA  
                                 and ATE.REVENDA = OS.REVENDA  
                                 and ATE.CONTATO = OS.CONTATO) TMP on (TMP.EMPRESA = GER.EMPRESA and 
                                                                       TMP.REVENDA = GER.REVENDA) ";
            // Each row carries Emissao and the four nullable completion dates under the aliases
            // used in the select list.
            var result = Conexao.GetInstance().ObterLista<OficinaMixPassagensDatasModel>(sSQL1);
            List<OficinaMixDePassagensTempoParaEntregaModel> registros = new();
            foreach (OficinaMixPassagensDatasModel registro in result)
            {
                // Linear lookup by the Empresa and Revenda pair. The first row of a store creates
                // its entry, and later rows only add counts.
                OficinaMixDePassagensTempoParaEntregaModel regADD = registros.Where(x => x.Empresa == registro.Empresa && x.Revenda == registro.Revenda).FirstOrDefault();
                bool isNewADD = regADD == null;
                if (isNewADD)
                {
                    regADD = new OficinaMixDePassagensTempoParaEntregaModel();
                }
                // Each enabled flag whose date is present adds one count, so an order finished on
                // two tracks counts twice for its store. Emissao is read with .Value, so a null
                // emission date on such a row throws InvalidOperationException. A DaysBetween
                // result of 10 lands in QtdDia915.
                if (bLcExternaMix && registro.FimExterno.HasValue) SomaDiferenca(ref regADD, Convert.ToInt32(registro.Emissao.Value.DaysBetween(registro.FimExterno.Value)));
                if (bLcGarantiaMix && registro.FimGarantia.HasValue) SomaDiferenca(ref regADD, Convert.ToInt32(registro.Emissao.Value.DaysBetween(registro.FimGarantia.Value)));
                if (bLcInternaMix && registro.FimInterno.HasValue) SomaDiferenca(ref regADD, Convert.ToInt32(registro.Emissao.Value.DaysBetween(registro.FimInterno.Value)));
                if (bLcRevisaoMix && registro.FimRevisao.HasValue) SomaDiferenca(ref regADD, Convert.ToInt32(registro.Emissao.Value.DaysBetween(registro.FimRevisao.Value)));

                // Store identity and name are set once, from the store's first row, after its
                // counts are added.
                if (isNewADD)
                {
                    regADD.Empresa = registro.Empresa;
                    regADD.Revenda = registro.Revenda;
                    regADD.NomeRevenda = registro.NomeFantasia;
                    registros.Add(regADD);
                }
            }

            return registros;
        }

        /// <summary>
        /// Turns the saved comma-separated department text into an IN list body. Blank items are
        /// skipped. Items wrapped in single quotes are unwrapped, their doubled quotes collapsed
        /// and every quote doubled again. Whole integers (sign and surrounding spaces allowed,
        /// invariant culture) pass through bare, and anything else is quoted with apostrophes
        /// doubled. Example: 10, 'A''B', x'y becomes 10,'A''B','x''y'. Null, empty or all-blank
        /// input returns an empty string, which callers read as no filter.
        /// </summary>
        private static string MontaListaDepartamentos(string departamentos)
        {
            if (string.IsNullOrEmpty(departamentos))
                return "";

            List<string> itens = new();
            foreach (string item in departamentos.Split(','))
            {
                // Trimming makes items such as " 5 " and "5" identical and lets a list like "5,,7"
                // skip its empty middle item.
                string valor = item.Trim();
                if (valor == "")
                    continue;

                // Collapsing and then re-doubling keeps an already escaped value from being
                // escaped twice: 'A''B' comes out unchanged. A lone apostrophe has length 1, so it
                // goes to the last branch and becomes four apostrophes.
                if (valor.Length >= 2 && valor[0] == '\'' && valor[^1] == '\'')
                    itens.Add("'" + valor[1..^1].Replace("''", "'").Replace("'", "''") + "'");
                else if (long.TryParse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                    itens.Add(valor);
                else
                    itens.Add("'" + valor.Replace("'", "''") + "'");
            }

            return string.Join(",", itens);
        }

        /// <summary>
        /// Increments the bucket that holds diferenca. Zero or negative counts as same day, 1
        /// through 8 each have their own counter, then come 9–15, 16–30 and 31 or more. Every int
        /// lands in exactly one bucket: 8 goes to QtdDia8, 12 to QtdDia915, 30 to QtdDia1630 and 31
        /// to QtdDiaMais31.
        /// </summary>
        private void SomaDiferenca(ref OficinaMixDePassagensTempoParaEntregaModel regData, int diferenca)
        {
            // A completion dated before emission gives a negative difference and is counted with
            // same-day completions rather than rejected.
            if (diferenca <= 0)
            {
                regData.QtdDiaMesmo++;
            }
            else if (diferenca == 1)
            {
                regData.QtdDia1++;
            }
            else if (diferenca == 2)
            {
                regData.QtdDia2++;
            }
            else if (diferenca == 3)
            {
                regData.QtdDia3++;
            }
            else if (diferenca == 4)
            {
                regData.QtdDia4++;
            }
            else if (diferenca == 5)
            {
                regData.QtdDia5++;
            }
            else if (diferenca == 6)
            {
                regData.QtdDia6++;
            }
            else if (diferenca == 7)
            {
                regData.QtdDia7++;
            }
            else if (diferenca == 8)
            {
                regData.QtdDia8++;
            }
            else if (diferenca >= 9 && diferenca <= 15)
            {
                // Inclusive range: 9 and 15 both land here, and 16 moves to the next bucket.
                regData.QtdDia915++;
            }
            else if (diferenca >= 16 && diferenca <= 30)
            {
                regData.QtdDia1630++;
            }
            else if (diferenca >= 31)
            {
                // The last branch covers every value from 31 up, so no int above 30 is left
                // uncounted.
                regData.QtdDiaMais31++;
            }
        }
    }
}
