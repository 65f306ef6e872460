/*
 * Decides a customer's special classification, records CRM lead updates and answers a few
 * existence queries. ClassificaCliente reads up to three classification rules from the
 * CAC_PARAMETRO row of the company and dealer and tries them in order through
 * TestaParametroClassificacao. It then writes the winning rule number, or 'N', to FAT_CLIENTE.
 * TestaParametroClassificacao counts the customer's currently owned vehicles that match a rule
 * and, for those chassis, compares expected and performed revisions obtained from
 * BuscaNroRevisoes. The CRM methods check whether integration is enabled, translate reason codes
 * and append numbered rows to GMC_LEADS_ATUALIZACOES, with all data access going through DbContext
 * and named parameters.
 */
using System;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.DTO.Models.Oficina;
using System.Linq;
using MelveLin.DTO.Models;
using AspNetCore.Reporting;
using iTextSharp.text.pdf;
using iTextSharp.text;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Interfaces;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        #region Classificação Cliente

        /// <summary>
        /// Returns 0 when no rule passes or when VerificaCreditoClienteA returns a positive value,
        /// otherwise 1, 2 or 3 for the first rule that passes, and records that outcome on the
        /// customer row as a side effect. dataProcessamento is a date string parsed with ToDateTime
        /// both for the check and for the stored inclusion date.
        /// </summary>
        public int ClassificaCliente(int empresa, int revenda, int cliente, string dataProcessamento, int opcao = 0)
        {
            // Defaults for rule 1: a zero vehicle count and a blank revision flag make the rule
            // skipped below, so a missing or switched-off configuration leaves every rule
            // inactive. Rules 2 and 3 use the same defaults.
            int? c1nroVeiculo = 0;
            int? c1Periodo = 0;
            int? c1Condicao = 0;
            string c1Marca = "";
            string c1Modelo = "";
            string c1Local = "";
            char? c1NovoUsado = ' ';
            char? c1Revisao = ' ';

            int? c2nroVeiculo = 0;
            int? c2Periodo = 0;
            int? c2Condicao = 0;
            string c2Marca = "";
            string c2Modelo = "";
            string c2Local = "";
            char? c2NovoUsado = ' ';
            char? c2Revisao = ' ';

            int? c3nroVeiculo = 0;
            int? c3Periodo = 0;
            int? c3Condicao = 0;
            string c3Marca = "";
            string c3Modelo = "";
            string c3Local = "";
            char? c3NovoUsado = ' ';
            char? c3Revisao = ' ';

            // Holds the number of the first rule that passed; while it stays 0 the later rules are
            // still tried, and a final 0 selects the reset branch of the update.
            int result = 0;
            string strSql = "";

            // One row per company and dealer holds the switch and three rule definitions, each
            // with a vehicle count, a period in months, a condition mode, brand, model, dealer
            // list, new/used type and revision flag.
            string Sql = @"SELECT CLASSIFICA_CLIENTE_ESPECIAL ClassificaClienteEspecial,
                                                                    NRO_VEICULO_C1 NroVeiculoC1,
                                                                    PERIODO_AQUISICAO_C1 PeriodoAquisicaoC1,
                                                                    CONDICAO_C1 CondicaoC1, 
                                                                    MARCA_C1 MarcaC1,  
                                                                    MODELO_C1 ModeloC1,
                                                                    LOCAL_COMPRA_C1 LocalCompraC1,
                                                                    TIPO_VEICULO_C1 TipoVeiculoC1,
                                                                    REVISAO_C1 RevisaoC1,
                                                                    
                                                                    NRO_VEICULO_C2 NroVeiculoC2,
                                                                    PERIODO_AQUISICAO_C2 PeriodoAquisicaoC2,
                                                                    CONDICAO_C2 CondicaoC2, 
                                                                    MARCA_C2 MarcaC2,  
                                                                    MODELO_C2 ModeloC2,
                                                                    LOCAL_COMPRA_C2 LocalCompraC2,
                                                                    TIPO_VEICULO_C2 TipoVeiculoC2,
                                                                    REVISAO_C2 RevisaoC2,
    
                                                                    NRO_VEICULO_C3 NroVeiculoC3,
                                                                    PERIODO_AQUISICAO_C3 PeriodoAquisicaoC3,
                                                                    CONDICAO_C3 CondicaoC3, 
                                                                    MARCA_C3 MarcaC3,  
                                                                    MODELO_C3 ModeloC3,
                                                                    LOCAL_COMPRA_C3 LocalCompraC3,
                                                                    TIPO_VEICULO_C3 TipoVeiculoC3,
                                                                    REVISAO_C3 RevisaoC3
                                                               from CAC_PARAMETRO
                                                              WHERE EMPRESA = :empresa
                                                                and REVENDA = :revenda";
            var p = new
            {
                empresa
                ,
                revenda
            };
            var clssCClienteConfig = DbContext.Obter<CacParametroAux>(Sql, p);
            if (clssCClienteConfig != null)
            {
                // Rule values are copied only when the switch is 'S'; with any other value, or
                // with no row, the defaults above remain and every rule is skipped.
                if (clssCClienteConfig.ClassificaClienteEspecial == 'S')
                {
                    c1nroVeiculo = clssCClienteConfig.NroVeiculoC1;
                    c1Periodo = clssCClienteConfig.PeriodoAquisicaoC1;
                    c1Condicao = clssCClienteConfig.CondicaoC1;
                    c1Marca = clssCClienteConfig.MarcaC1;
                    c1Modelo = clssCClienteConfig.ModeloC1;
                    c1Local = clssCClienteConfig.LocalCompraC1;
                    c1NovoUsado = clssCClienteConfig.TipoVeiculoC1;
                    c1Revisao = clssCClienteConfig.RevisaoC1;

                    c2nroVeiculo = clssCClienteConfig.NroVeiculoC2;
                    c2Periodo = clssCClienteConfig.PeriodoAquisicaoC2;
                    c2Condicao = clssCClienteConfig.CondicaoC2;
                    c2Marca = clssCClienteConfig.MarcaC2;
                    c2Modelo = clssCClienteConfig.ModeloC2;
                    c2Local = clssCClienteConfig.LocalCompraC2;
                    c2NovoUsado = clssCClienteConfig.TipoVeiculoC2;
                    c2Revisao = clssCClienteConfig.RevisaoC2;

                    c3nroVeiculo = clssCClienteConfig.NroVeiculoC3;
                    c3Periodo = clssCClienteConfig.PeriodoAquisicaoC3;
                    c3Condicao = clssCClienteConfig.CondicaoC3;
                    c3Marca = clssCClienteConfig.MarcaC3;
                    c3Modelo = clssCClienteConfig.ModeloC3;
                    c3Local = clssCClienteConfig.LocalCompraC3;
                    c3NovoUsado = clssCClienteConfig.TipoVeiculoC3;
                    c3Revisao = clssCClienteConfig.RevisaoC3;
                }
            }

            // A positive result ends the method with 0 before any rule is tested, and in that case
            // FAT_CLIENTE is not updated, so the customer keeps whatever classification it already
            // had.
            if (FuncoesGerais.VerificaCreditoClienteA(empresa, revenda, 0, 0, 0, cliente, 1, "", dataProcessamento.ToDateTime()) > 0)
            {
                return 0;
            }
            // A rule is tested when it asks for at least one vehicle or demands revisions; with a
            // count of 0 and revision 'S', the vehicle-count test passes whenever the count query
            // returns a value, so only the revision comparison matters. For an active rule the
            // count, period, condition and type columns must be filled, since .Value on a null
            // Nullable throws.
            if ((c1nroVeiculo > 0) || (c1Revisao == 'S'))
            {
                if (TestaParametroClassificacao(empresa, cliente, c1nroVeiculo!.Value, c1Periodo!.Value, c1Condicao!.Value, c1Marca, c1Modelo, c1Local, c1NovoUsado!.Value, dataProcessamento) == true)
                {
                    result = 1;
                }
            }
            // Rules are ordered by priority: rule 2 is tried only if rule 1 did not pass, so a
            // customer matching rules 1 and 3 is stored as 1.
            if (((c2nroVeiculo > 0) || (c2Revisao == 'S')) && (result == 0))
            {
                if (TestaParametroClassificacao(empresa, cliente, c2nroVeiculo!.Value, c2Periodo!.Value, c2Condicao!.Value, c2Marca, c2Modelo, c2Local, c2NovoUsado!.Value, dataProcessamento) == true)
                {
                    result = 2;
                }
            }
            // Rule 3 is tried last and only when neither earlier rule passed; if it also fails,
            // result stays 0.
            if (((c3nroVeiculo > 0) || (c3Revisao == 'S')) && (result == 0))
            {
                if (TestaParametroClassificacao(empresa, cliente, c3nroVeiculo!.Value, c3Periodo!.Value, c3Condicao!.Value, c3Marca, c3Modelo, c3Local, c3NovoUsado!.Value, dataProcessamento) == true)
                {
                    result = 3;
                }
            }
            // With no passing rule the customer is reset to type 'N' and its inclusion date is
            // cleared, so a customer that no longer qualifies loses an earlier special status.
            if (result == 0)
            {
                strSql = @"UPDATE FAT_CLIENTE set TIPOCLI = 'N',
                                                DTA_INCLUSAO_ESPECIAL = null";
            }
            else
            {
                // The rule number is bound as the TIPOCLI value and the parsed processing date as
                // the inclusion date.
                strSql = @"UPDATE FAT_CLIENTE set TIPOCLI = :result,
                                                DTA_INCLUSAO_ESPECIAL = :dataProcessamento ";
            }
            // Both branches share this filter on the customer code alone.
            strSql += " where CLIENTE = :cliente ";
            // Any exception from the update is caught and discarded, so the returned rule number
            // does not tell whether the row was written. The parameter object always carries
            // result and the date, even in the reset branch that does not reference them.
            try
            {
                var prm = new
                {
                    result
                    ,
                    cliente
                    ,
                    dataProcessamento = dataProcessamento.ToDateTime()
                };

                DbContext.Execute(strSql, prm, null, true);
            }
            catch
            { }
            return result;
        }

        /// <summary>
        /// Tests one classification rule for a customer and returns true when its vehicle-count and
        /// revision checks satisfy its condition mode. The filters built here go into two queries
        /// with the same joins, so the chassis checked for revisions are exactly the vehicles
        /// counted.
        /// </summary>
        public bool TestaParametroClassificacao(int empresa, int cliente, int nroVeiculos, int aquisicao, int condicao, string marca, string modelo, string local, char novoUsado, string dataProcessamento)
        {
            bool VerificaCondic1 = false;
            bool VerificaCondic2 = false;
            int nroSevicos = 0;
            string strParam = "";
            string strSql = "";

            // Brand and model filters are added only when the rule has a value; an empty or null
            // string means any brand or model.
            if (String.IsNullOrEmpty(marca) == false)
            {
                strParam += " and FA.MARCA in (:marca) ";
            }
            if (String.IsNullOrEmpty(modelo) == false)
            {
                strParam += " and MO.MODELO in (:modelo) ";
            }
            // The empresa/revenda pairs of local are bound as parameters, added to the
            // query's own parameters.
            var empresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(local, "FS.EMPRESA", "FS.REVENDA", new
            {
                marca,
                modelo,
                dataProcessamento = dataProcessamento.ToDateTime().AddMonths(aquisicao * -1),
                cliente
            });
            // The dealer restriction text is appended only when the rule names a dealer list,
            // although its parameter object is used by both queries in every case.
            if (String.IsNullOrEmpty(local) == false)
            {
                strParam += " and " + empresaRevenda.Command;
            }
            // Only 'N' and 'U' add a new/used filter; any other character, such as the blank
            // default, leaves both kinds counted.
            if (String.IsNullOrEmpty(novoUsado.ToString()) == false)
            {
                if (novoUsado == 'N')
                {
                    strParam += " and VE.NOVO_USADO = 'N' ";
                }
                if (novoUsado == 'U')
                {
                    strParam += " and VE.NOVO_USADO = 'U' ";
                }
            }
            // The period reaches back from the processing date: with aquisicao 12 the bound date
            // is twelve months earlier and only vehicles sold on or after it count. With 0 no date
            // filter is added, so the shifted date is bound but not referenced.
            if (aquisicao > 0)
            {
                strParam += " and FS.DTA_VENDA >= :dataProcessamento ";
            }
            // Counts chassis the customer currently owns; the VE.DTA_VENDA subquery keeps only the
            // vehicle row with the latest sale date of each chassis, so a vehicle sold several
            // times is matched on its most recent sale record.
            strSql = @" SELECT count(FP.CHASSI) NroVeiculos
                           from OFI_FICHA_PROPRIETARIO FP, OFI_FICHA_SEGUIMENTO FS, VEI_MODELO MO, VEI_FAMILIA FA, VEI_VEICULO VE
                          where FP.CLIENTE = :cliente
                            and FP.PROPRIETARIO_ATUAL = 'S'
                            and FS.CHASSI = FP.CHASSI
                            and MO.EMPRESA = FS.EMPRESA
                            and MO.MODELO = FS.MODELO
                            and FA.EMPRESA = MO.EMPRESA
                            and FA.FAMILIA = MO.FAMILIA
                            and VE.CHASSI = FS.CHASSI
                            and VE.DTA_VENDA = (select max(DTA_VENDA) from VEI_VEICULO 
                                                 WHERE CHASSI = FS.CHASSI)
                            " + strParam + " ";

            var p = empresaRevenda.Parameter;

            // The count is read as a string and converted with ToInt before comparing.
            string retorno = DbContext.Obter<string>(strSql, p);
            if (retorno != null)
            {
                // The first condition holds when the customer owns at least the required number:
                // with nroVeiculos 2, a count of 3 passes and a count of 1 fails. A required count
                // of 0 passes for any count returned.
                if (retorno.ToInt() >= nroVeiculos)
                {
                    VerificaCondic1 = true;
                }
            }
            // Revisions are checked only after the vehicle count passed, so VerificaCondic2 can be
            // true only when VerificaCondic1 is.
            if (VerificaCondic1)
            {
                // Starts true, so a filtered list with no chassis passes the revision check; any
                // chassis whose performed count differs from its expected total turns it false,
                // and it never returns to true.
                VerificaCondic2 = true;
                strSql = @"SELECT FP.CHASSI
                           from OFI_FICHA_PROPRIETARIO FP, OFI_FICHA_SEGUIMENTO FS, VEI_MODELO MO, VEI_FAMILIA FA, VEI_VEICULO VE
                          where FP.CLIENTE = :cliente
                            and FP.PROPRIETARIO_ATUAL = 'S'
                            and FS.CHASSI = FP.CHASSI
                            and MO.EMPRESA = FS.EMPRESA
                            and MO.MODELO = FS.MODELO
                            and FA.EMPRESA = MO.EMPRESA
                            and FA.FAMILIA = MO.FAMILIA
                            and VE.CHASSI = FS.CHASSI
                            and VE.DTA_VENDA = (select max(DTA_VENDA) from VEI_VEICULO
                                                 where CHASSI = FS.CHASSI) 
                            " + strParam + " ";

                var prm2 = empresaRevenda.Parameter;
                // Same joins and filters as the count, but returning each chassis so its revisions
                // can be compared.
                var listaChassi = DbContext.ObterLista<string>(strSql,prm2);
                foreach (string chassi in listaChassi )
                {
                    // The call runs before nroSevicos is read on the right side of !=, so
                    // BuscaNroRevisoes first stores the expected total through the ref argument
                    // and the comparison then matches it against the performed count it returns.
                    // Example: 4 expected and 3 performed fails the check; 4 and 4 keeps it. If
                    // the expected-count query yields null, the ref value left by the previous
                    // chassis remains.
                    if (BuscaNroRevisoes(chassi, empresa, dataProcessamento, ref nroSevicos) != nroSevicos)
                    {
                        VerificaCondic2 = false;
                    }
                }
            }

            // condicao 1 requires both checks; condicao 2 accepts either, which, since
            // VerificaCondic2 depends on VerificaCondic1, passes exactly when the vehicle count
            // passes. Any other condicao value returns false.
            if ((condicao == 1) && (VerificaCondic1) && (VerificaCondic2))
            {
                return true;
            }
            else if ((condicao == 2) && (VerificaCondic1 || VerificaCondic2))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns how many plan items for the chassis have labour on an OFI_SERVICO_OS row with
        /// SITUACAO 'N' for one of its contacts, and writes into totalRevisoes how many plan items
        /// are due, judged by projected mileage or elapsed months.
        /// </summary>
        public int BuscaNroRevisoes(string chassi, int empresa, string dataProcessamento, ref int totalRevisoes)
        {
            // Parsed once; the month differences below use only its year and month, never the day.
            DateTime? dataProc = dataProcessamento.ToDateTime()!;
            DateTime? aux;
            int nroSevicos = 0;
            int kmMedia = 0;
            int kmPrevista = 0;
            int nroMes = 0;
            int nroMes2 = 0;

            string strSql = @"SELECT KM_ATUAL KmAtual,
                                                                    DTA_ATUALIZACAO_KM DtaAtualizacaoKm,
                                                                    KM_MEDIA KmMedia,
                                                                    coalesce(DTA_PRIMEIRA_VENDA, DTA_VENDA) DtaPrimeiraVenda
                                                               from OFI_FICHA_SEGUIMENTO
                                                              where CHASSI = :chassi";

            var pp = new
            {
                chassi
            };

            // Mileage and sale date come from the OFI_FICHA_SEGUIMENTO row of the chassis, with
            // the first sale date falling back to the sale date; if there is no row, projected
            // mileage and months both stay 0.
            OfiFichaSeguimentoAux ofiFichaSeguimento = DbContext.Obter<OfiFichaSeguimentoAux>(strSql, pp);
            if (ofiFichaSeguimento != null)
            {
                // A missing average mileage counts as 0, which makes the projected mileage 0.
                kmMedia = ofiFichaSeguimento.KmMedia ?? 0;

                // Absolute month count from the sale to the processing date: a sale in month 11 of
                // one year and processing in month 2 of the next give 12 + 2 - 11 = 3. This value
                // is the one bound as the elapsed months.
                if (ofiFichaSeguimento.DtaPrimeiraVenda != null)
                {
                    aux = ofiFichaSeguimento.DtaPrimeiraVenda!;
                    nroMes2 = (dataProc.Value.Year - aux.Value.Year) * 12 + dataProc.Value.Month - aux.Value.Month;
                    if (nroMes2 < 0)
                    {
                        nroMes2 = nroMes2 * -1;
                    }
                    nroMes = nroMes2;
                }
                else
                {
                    // Without a sale date the reference is the processing date itself, so the
                    // difference below becomes 0 and nroMes keeps its initial 0.
                    aux = dataProc;
                }
                // Recomputes the same month difference for the mileage projection; with the
                // example above, an average of 1000 per month projects 3000.
                nroMes2 = (dataProc.Value.Year - aux.Value.Year) * 12 + dataProc.Value.Month - aux.Value.Month;
                if (nroMes2 < 0)
                {
                    nroMes2 = nroMes2 * -1;
                }
                kmPrevista = kmMedia * nroMes2;
            }

            // Counts plan items that apply to the chassis: the plan is found from model and brand
            // through OFI_CICLO_MODELO and the model-year range of OFI_CICLO_MODELO_ANO, a null
            // maintenance group is treated as group 2, and open-ended sale-date ranges are closed
            // with the wide bounds bound below. An item counts when its mileage is within the
            // projected mileage or its month count within the elapsed months.
            strSql = @"SELECT count(*) NroServicos
                                                               from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS,
                                                                    OFI_FICHA_SEGUIMENTO FICHA,
                                                                    VEI_MODELO MO,
                                                                    VEI_FAMILIA FAM,
                                                                    OFI_CICLO_MODELO OCM,
                                                                    OFI_CICLO_MODELO_ANO OCMA
                                                              where FICHA.EMPRESA = MO.EMPRESA
                                                                and FICHA.MODELO = MO.MODELO
                                                                and MO.EMPRESA = FAM.EMPRESA
                                                                and MO.FAMILIA = FAM.FAMILIA
                                                                and OCM.MARCA = FAM.MARCA
                                                                and OCM.MODELO = MO.MODELO
                                                                and OCMA.ID_CICLO_MODELO = OCM.ID
                                                                and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO
                                                                and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO, 2)
                                                                and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM
                                                                and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA)
                                                                    between coalesce(OCMA.DTA_VENDA_INI, :dataIni)
                                                                        and coalesce(OCMA.DTA_VENDA_FIM, :dataFim)
                                                                and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))
                                                                and FICHA.CHASSI = :chassi
                                                                and ((ITENS.KM <= :kmAtualPrevista)
                                                                 or (ITENS.QTD_MESES <= :qtdMeses))";

            // kmAtualPrevista and qtdMeses carry the values computed above; when both are 0, only
            // items with a mileage or month count of 0 or less match.
            var pp2 = new
            {
                dataIni = "01/01/1900".ToDateTime(),
                dataFim = "31/12/2999".ToDateTime(),
                chassi,
                kmAtualPrevista = kmPrevista,
                qtdMeses = nroMes
            };

            string retorno = DbContext.Obter<string>(strSql, pp2);
            if (retorno != null)
            {
                // The expected total is written through the ref parameter only when the query
                // returns a value.
                totalRevisoes = retorno.ToInt();
            }

            // Counts the same plan items, without the mileage or month limits, restricted to those
            // sharing a revision service type with a CAC_CONTATO row of the chassis and whose
            // labour code appears on a service of that contact with SITUACAO 'N'. Each matching
            // contact row adds to the count. This is the performed count compared against the
            // expected total.
            strSql = @"select count(*) NroServicos
                                                                  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS,
                                                                       OFI_FICHA_SEGUIMENTO FICHA,
                                                                       CAC_CONTATO CC,
                                                                       VEI_MODELO MO,
                                                                       VEI_FAMILIA FAM,
                                                                       OFI_CICLO_MODELO OCM,
                                                                       OFI_CICLO_MODELO_ANO OCMA
                                                                 where CC.CHASSI = FICHA.CHASSI
                                                                   and ITENS.TIPO_REVISAO_SERVICO = CC.TIPO_REVISAO_SERVICO
                                                                   and FICHA.EMPRESA = MO.EMPRESA
                                                                   and FICHA.MODELO = MO.MODELO
                                                                   and MO.EMPRESA = FAM.EMPRESA
                                                                   and MO.FAMILIA = FAM.FAMILIA
                                                                   and OCM.MARCA = FAM.MARCA
                                                                   and OCM.MODELO = MO.MODELO
                                                                   and OCMA.ID_CICLO_MODELO = OCM.ID
                                                                   and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO
                                                                   and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2)
                                                                   and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM
                                                                   and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA)
                                                                       between coalesce(OCMA.DTA_VENDA_INI, :dataIni)
                                                                           and coalesce(OCMA.DTA_VENDA_FIM, :dataFim)
                                                                   and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))
                                                                   and ITENS.MAODEOBRA in (select OSS.MAODEOBRA
                                                                                             from OFI_SERVICO_OS OFO, OFI_SERVICO OSS
                                                                                            where OFO.EMPRESA = CC.EMPRESA
                                                                                              and OFO.REVENDA = CC.REVENDA
                                                                                              and OFO.CONTATO = CC.CONTATO
                                                                                              and OFO.EMPRESA = OSS.EMPRESA
                                                                                              and OFO.SERVICO = OSS.SERVICO
                                                                                              and OSS.MAODEOBRA = ITENS.MAODEOBRA
                                                                                              and OFO.SITUACAO = 'N')
                                                                   and FICHA.CHASSI = :chassi";

            var pp3 = new
            {
                dataIni = "01/01/1990".ToDateTime(),
                dataFim = "31/12/2999".ToDateTime(),
                chassi
            };

            retorno = DbContext.Obter<string>(strSql, pp3);
            if (retorno != null)
            {
                nroSevicos = retorno.ToInt();
            }

            // Returns the performed count; it stays 0 when the query returns nothing.
            return nroSevicos;
        }

        #endregion Classificação Cliente

        #region CRM

        /// <summary>
        /// True only when the dealer's CRM integration parameter is 'S' and, when a contact is
        /// given, a lead row exists for it in GMC.LEADS_CONTATO; a null contato skips the lead
        /// lookup, so the parameter alone decides.
        /// </summary>
        public bool VerificaIntegraCRMGM(int empresa, int revenda, long? contato)
        {
            bool retorno = false;
            string strSql = @"SELECT UTILIZA_INTEGRACAO_CRM
                                                         from GMC_PARAMETRO
                                                        where EMPRESA = :empresa
                                                          and REVENDA = :revenda";

            var pp = new
            {
                empresa
                ,
                revenda
            };
            // Any result other than "S" ends the method with false before the lead lookup.
            retorno = DbContext.Obter<string>(strSql, pp) == "S";
            if (retorno == false)
            {
                return retorno;
            }

            if (contato != null)
            {
                strSql = @"SELECT 'S'
                                                         from GMC.LEADS_CONTATO
                                                        where EMPRESA = :empresa
                                                          and REVENDA = :revenda
                                                          and CONTATO = :contato";

                var pp2 = new
                {
                    empresa
                    ,
                    revenda
                    ,
                    contato
                };
                // The constant 'S' comes back only when a lead row matches all three keys.
                retorno = DbContext.Obter<string>(strSql, pp2) == "S";
            }
            return retorno;
        }

        /// <summary>
        /// Appends one update row for the contact's lead to GMC_LEADS_ATUALIZACOES, with extra
        /// columns chosen by metodo and opcao, and, when fecha is set, a second row that closes the
        /// opportunity. Returns whether the last insert attempted succeeded.
        /// </summary>
        public bool IntegraCRMGM(int empresa, int revenda, long contato, int metodo, int motivo, int? novoContato, bool opcao, bool fecha, string tipoLead = "", string serviceType = "", bool veiculoNovo = false)
        {
            string leadID = "";
            int seq = 0;
            bool retorno = false;
            string strSql = "";

            // Every row inserted here carries this lead id, which ties the contact to its CRM
            // lead.
            leadID = DbContext.Obter<string>(@"select LEAD_ID
                                                      from GMC_LEADS_CONTATO
                                                     where EMPRESA = :empresa
                                                       and REVENDA = :revenda
                                                       and CONTATO = :contato", new { empresa, revenda, contato });

            // The next sequence is one above the lead's highest, so the first update of a lead
            // gets 1 and one whose highest is 4 gets 5.
            seq = DbContext.Obter<string>(@"select coalesce(max(SEQUENCIA),0) + 1
                                                            from GMC_LEADS_ATUALIZACOES
                                                           where EMPRESA = :empresa
                                                             and REVENDA = :revenda
                                                             and LEAD_ID = :leadId", new { empresa, revenda, leadId = leadID }).ToInt();

            // The column list and the value list are built in two passes with the same metodo and
            // opcao tests; each column added in the first pass needs exactly one value in the
            // second, in the same order, or the insert fails.
            strSql = @"insert into GMC_LEADS_ATUALIZACOES
                                          (EMPRESA, REVENDA, LEAD_ID, SEQUENCIA, METODO, ENVIADO ";

            // metodo 1 adds PURCHASE_MADE plus SERVICE_TYPE when opcao is true, otherwise a reason
            // column.
            if (metodo == 1)
            {
                strSql += ", PURCHASE_MADE";
                if (opcao)
                {
                    strSql += ", SERVICE_TYPE";
                }
                else
                {
                    strSql += ", REASON_NO_PURSCHASE";
                }
            }

            if (metodo == 2)
            {
                strSql += ", APPOINTMENT_BOOKED";
            }

            // metodo 3 always adds two columns, plus a reason when opcao is false.
            if (metodo == 3)
            {
                strSql += ", CAR_BOUGHT, USED_CAR";
                if (!opcao)
                {
                    strSql += ", REASON_NO_PURSCHASE";
                }
            }

            // metodo 4 adds the contact flag and, only when opcao is false, the no-contact reason.
            if (metodo == 4)
            {
                strSql += ", LEAD_CONTACTED";
                if (!opcao)
                {
                    strSql += ", REASON_NO_CONTACT";
                }
            }

            if (metodo == 5)
            {
                strSql += ", OFFER_MADE";
            }

            // metodo 6 follows metodo 1 without a service type: a purchase flag and, when opcao is
            // false, a reason.
            if (metodo == 6)
            {
                strSql += ", PURCHASE_MADE";
                if (!opcao)
                {
                    strSql += ", REASON_NO_PURCHASE";
                }
            }

            if (metodo == 7)
            {
                strSql += ", QUOTE_PROVIDED";
            }

            if (metodo == 8)
            {
                strSql += ", TEST_DRIVE_TAKEN";
            }

            // metodo 9 writes the closing flag; values outside 1 to 9 add no columns here and no
            // values below, leaving only the six base columns.
            if (metodo == 9)
            {
                strSql += ", CLOSE_OPTY";
            }

            // The six base values, with ENVIADO always inserted as 'N'.
            strSql += " ) values (:empresa, :revenda, :leadId, :sequencia, :metodo, 'N' ";

            // For metodo 1 the purchase flag is 'N' when opcao is true and 'U' when false; the
            // second value is 'WARRANTY' for serviceType "G", 'SERVICE' for any other serviceType,
            // or the bound reason when opcao is false.
            if (metodo == 1)
            {
                if (opcao)
                {
                    strSql += ", 'N' ";
                }
                else
                {
                    strSql += ", 'U' ";
                }

                if (opcao)
                {
                    if (serviceType == "G")
                    {
                        strSql += ", 'WARRANTY' ";
                    }
                    else
                    {
                        strSql += ", 'SERVICE' ";
                    }
                }
                else
                {
                    strSql += ", :motivo";
                }
            }

            if (metodo == 2)
            {
                if (opcao)
                {
                    strSql += ", 'S' ";
                }
                else
                {
                    strSql += ", 'N' ";
                }
            }

            if (metodo == 3)
            {
                if (opcao)
                {
                    strSql += ", 'S' ";
                }
                else
                {
                    strSql += ", 'N' ";
                }

                // With opcao true the used-car column gets 'S' unless veiculoNovo is set; with
                // opcao false it gets null and the reason fills the extra column added above.
                if (opcao)
                {
                    if (!veiculoNovo)
                        strSql += ", 'S' ";
                    else
                        strSql += ", 'N' ";
                }
                else
                {
                    strSql += ", null, :motivo ";
                }
            }

            if (metodo == 4)
            {
                if (opcao)
                {
                    strSql += ", 'S' ";
                }
                else
                {
                    strSql += ", 'N' ";
                }

                if (!opcao)
                {
                    strSql += ", :motivo ";
                }
            }

            if (metodo == 5)
            {
                if (opcao)
                {
                    strSql += ", 'S' ";
                }
                else
                {
                    strSql += ", 'N' ";
                }
            }

            // metodo 6 uses the same 'N'/'U' purchase encoding as metodo 1.
            if (metodo == 6)
            {
                if (opcao)
                {
                    strSql += ", 'N' ";
                }
                else
                {
                    strSql += ", 'U' ";
                }

                if (!opcao)
                {
                    strSql += ", :motivo ";
                }
            }

            if (metodo == 7)
            {
                if (opcao)
                {
                    strSql += ", 'S' ";
                }
                else
                {
                    strSql += ", 'N' ";
                }
            }

            if (metodo == 8)
            {
                if (opcao)
                {
                    strSql += ", 'S' ";
                }
                else
                {
                    strSql += ", 'N' ";
                }
            }

            if (metodo == 9)
            {
                if (opcao)
                {
                    strSql += ", 'S' ";
                }
                else
                {
                    strSql += ", 'N' ";
                }
            }

            strSql += ")";
            try
            {
                // motivo is always supplied as a parameter, even for statements that do not
                // reference :motivo. An exception makes retorno false but does not stop the
                // closing insert below.
                DbContext.Execute(strSql, new { empresa, revenda, leadId = leadID, sequencia = seq, metodo, motivo }, null, true);
                retorno = true;
            }
            catch
            {
                retorno = false;
            }

            // The closing row takes the next sequence, METODO 9 and CLOSE_OPTY 'S'; its outcome
            // replaces retorno, so a failed first insert followed by a successful close returns
            // true.
            if (fecha)
            {
                seq = seq + 1;
                try
                {
                    strSql = @"insert into GMC_LEADS_ATUALIZACOES
                                                (EMPRESA, REVENDA, LEAD_ID, SEQUENCIA, METODO, ENVIADO, CLOSE_OPTY)
                                                values
                                                (:empresa, :revenda, :leadId, :sequencia, '9', 'N', 'S')";
                    
                    DbContext.Execute(strSql, new { empresa, revenda, leadId = leadID, sequencia = seq }, null, true);
                    retorno = true;
                }
                catch
                {
                    retorno = false;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Maps a reason to its CRM code unless tipoMotivo is "RFNC", in which case the given
        /// motivo comes back unchanged; a null from either path gives null.
        /// </summary>
        public int? VerificaMotivoCRMGM(int empresa, int revenda, int? motivo, string tipoMotivo)
        {
            int? result;
            result = null;

            if (tipoMotivo != "RFNC")
            {
                motivo = BuscaMotivoCRMGM(empresa, revenda, motivo);
            }

            // Both branches return motivo as it stands after the optional mapping.
            if (motivo == null)
            {
                result = null;
            }
            else
            {
                result = motivo;
            }

            return result;
        }

        /// <summary>
        /// Looks up the CRM code configured for a reason in GER_MOTIVO for the company and dealer.
        /// </summary>
        public int? BuscaMotivoCRMGM(int empresa, int revenda, int? motivo)
        {
            int? result;
            result = null;

            string strSql;
            string retorno;

            strSql = @"SELECT CODIGO_LEAD_GM
                                                         from GER_MOTIVO
                                                        where EMPRESA = :empresa
                                                          and REVENDA = :revenda
                                                          and MOTIVO = :motivo";
            
            retorno = DbContext.Obter<string>(strSql, new { empresa, revenda, motivo });
            // Only a positive code is returned; any result that ToInt turns into 0 or less gives
            // null, so callers get null for a reason without a usable code.
            if (retorno.ToInt() > 0)
            {
                result = (int?)retorno.ToInt();
            }
            else
            {
                result = null;
            }
            return result;
        }

        #endregion CRM

        #region Frente de Caixa

        /// <summary>
        /// Checks for pending requests only when marca is "SCA"; for any other value it returns
        /// false without querying.
        /// </summary>
        public bool ExisteSolicitacaoOsPmsPendenteFC(int empresa, int revenda, long contato, string marca)
        {
            bool retorno = false;
            if (marca == "SCA")
            {
                string strSql = @"select COUNT(1) QTDE_SOL_MS
                                                             from OFI_SOLICITACAO OS
                                                            inner join OFI_TIPO_SERVICO OTS on (OS.EMPRESA = OTS.EMPRESA
                                                                                                and OS.REVENDA = OTS.REVENDA
                                                                                                and OS.TIPO_SERVICO = OTS.TIPO_SERVICO)
                                                            where OS.EMPRESA = :empresa
                                                              and OS.REVENDA = :revenda
                                                              and OS.CONTATO = :contato
                                                              and OS.SITUACAO <> 8
                                                              and COALESCE(OTS.SCA_CONTRATO_MANUTENCAO, 'N') = 'S' 
                                                              and COALESCE(OS.PEND_FRENTE_CAIXA, 'N') = 'S'";
                // Counts the contact's OFI_SOLICITACAO rows with SITUACAO other than 8, a service
                // type with SCA_CONTRATO_MANUTENCAO 'S' and PEND_FRENTE_CAIXA 'S', where null
                // flags count as 'N'. A null count compares false, so it gives false.
                retorno = DbContext.ObterScalar<int?>(strSql, new { empresa, revenda, contato }) > 0;
            }
            return retorno;
        }

        #endregion Frente de Caixa

        /// <summary>
        /// True when an OFI_FICHA_MOVIMENTO row matches all seven keys: company, dealer, note
        /// number, series, transaction type, counter and chassis.
        /// </summary>
        public bool ExisteFichaMovimento(int empresa, int revenda, long nroNota, int contador, string serieNota, string chassi, string tipoTransacao)
        {
            bool retorno = false;
            string strSql = @" select 1 from OFI_FICHA_MOVIMENTO
                                                      where EMPRESA = :empresa
                                                        and REVENDA = :revenda
                                                        and NUMERO_NOTA_FISCAL = :nroNota
                                                        and SERIE_NOTA_FISCAL = :serieNota
                                                        and TIPO_TRANSACAO = :tipoTransacao
                                                        and CONTADOR = :contador
                                                        and CHASSI = :chassi";

            // Only the presence of a row matters; the selected constant is read as a string and
            // any non-null result counts as found.
            if (DbContext.Obter<string>(strSql, new { empresa, revenda, nroNota, serieNota, tipoTransacao, contador, chassi }) != null)
            {
                retorno = true;
            }
            return retorno;
        }
    }
}
