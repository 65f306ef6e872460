/*
 * Records changes to service orders in per-brand integration tables. AtualizaDataAlteracaoOS
 * stamps DTA_ULTIMA_ALTERACAO on an OFI_ORDEM_SERVICO row, then reads the dealership's Marca and
 * its parameter tables to decide which writers run: AtualizaSinDrabetix, AtualizaOSRenault,
 * AtualizaOSFCA or AtualizaOSHyundai. Each shown writer inserts a row keyed by EMPRESA, REVENDA
 * and NRO_OS with a TIPO code. AtualizaOSFCA and AtualizaOSHyundai derive that code from the
 * order's SITUACAO_OS and DTA_ENCERRAMENTO. RetornaContatosOSSelec stands apart: it returns,
 * through ref strings, the contacts and order numbers linked to one contact.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using System;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Fills both ref strings with comma-separated values, one entry per returned row. DISTINCT
        /// applies to the (Contato, NroOs) pair, so a contact repeats once per order. For example,
        /// rows (10, 5) and (10, 7) give contatosSelec "10, 10" and oSSelec "5, 7".
        /// </summary>
        public void RetornaContatosOSSelec(int empresa, int revenda, long contato, string marca, ref string contatosSelec, ref string oSSelec)
        {
            // Both outputs are reset first, so a null list or an empty result returns two empty
            // strings whatever the caller passed in.
            contatosSelec = "";
            oSSelec = "";

            List<OfiOrdemServicoOSAux> ordemServicoOSAux = DbContext.ObterLista<OfiOrdemServicoOSAux>(
                @"select DISTINCT CONTATO Contato,
                                                             NRO_OS NroOs
                                                        from OFI_ORDEM_SERVICO
                                                       where EMPRESA = :empresa
                                                         and REVENDA = :revenda
                                                         and CONTATO = :contato",
                 new { empresa, revenda, contato }
            );

            // For these brands the first result is thrown away and replaced by orders whose
            // CONTATO_NFREVISAO_LORNEREN matches, not CONTATO.
            if ((marca == "IVEC") || (marca == "RA") || (marca == "AG") || (marca == "MP") || (marca == "VL") || (marca == "CITR") || (marca == "PEUG"))
            {
                ordemServicoOSAux = DbContext.ObterLista<OfiOrdemServicoOSAux>(
                    @"select DISTINCT CONTATO Contato,
                                                             NRO_OS NroOs
                                                        from OFI_ORDEM_SERVICO
                                                       where EMPRESA = :empresa
                                                         and REVENDA = :revenda
                                                         and CONTATO_NFREVISAO_LORNEREN = :contato",
                     new { empresa, revenda, contato }
                );
            }

            if (ordemServicoOSAux != null)
            {
                foreach (var ordemServico in ordemServicoOSAux)
                {
                    // An empty accumulator marks the first row, which is written without a leading
                    // separator.
                    if (string.IsNullOrEmpty(contatosSelec))
                    {
                        contatosSelec = ordemServico.Contato.ToString();
                    }
                    else
                    {
                        contatosSelec += $", {ordemServico.Contato}";
                    }

                    if (string.IsNullOrEmpty(oSSelec))
                    {
                        oSSelec = ordemServico.NroOs.ToString();
                    }
                    else
                    {
                        oSSelec += $", {ordemServico.NroOs}";
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is written unless Empresa and Revenda are non-empty and StrToIntDef(NroOS, -1)
        /// is above zero. The brand integration steps run only after the date update.
        /// </summary>
        public void AtualizaDataAlteracaoOS(string Empresa, string Revenda, string NroOS, IDbTransaction dbTransaction = null)
        {
            string integraOS = "";

            // Built before the argument check, so the dealership lookup runs even when the update
            // is skipped.
            GerRevendaModulo revendaModulo = new GerRevendaModulo(Empresa.ToInt(), Revenda.ToInt());

            if (!string.IsNullOrEmpty(Empresa) && !string.IsNullOrEmpty(Revenda) && StrToIntDef(NroOS, -1) > 0)
            {
                string sql = @"update OFI_ORDEM_SERVICO
                         set DTA_ULTIMA_ALTERACAO = :Data
                       where EMPRESA = :Empresa
                         and REVENDA = :Revenda
                         and NRO_OS  = :NroOS ";

                // The timestamp comes from funcoesGerais.DataHoraBD inside the caller's
                // transaction. The queue writers below stamp DTA_INCLUSAO with DateTime.Now
                // instead.
                DbContext.Execute(sql, new { Empresa, Revenda, NroOS, Data = funcoesGerais.DataHoraBD(dbTransaction) }, dbTransaction);

                // Every integration step sits inside this catch-all, so no integration failure
                // reaches the caller. The date update above has already been executed by then.
                try
                {
                    // The Marca checks are separate ifs, but each compares against different
                    // codes, so at most one brand block runs per call.
                    if (revendaModulo.Marca == "NISS")
                    {
                        var registro = DbContext.ToDictionary(
                            @"Select NP.INTEGRA_SIN_OS, RP.INTEGRA_OS 
                                                                from NIS_PARAMETRO NP 
                                                                     left outer join REN_PARAMETRO RP 
                                                                       on (RP.EMPRESA = NP.EMPRESA 
                                                                       and RP.REVENDA = NP.REVENDA) 
                                                               Where NP.EMPRESA = :Empresa
                                                                 and NP.REVENDA = :Revenda ",
                            new { Empresa, Revenda },
                            dbTransaction
                            );
                        if (registro != null)
                        {
                            // A Drabetix dealership with REN_PARAMETRO.INTEGRA_OS = "S" also gets a
                            // Renault queue record; with no REN_PARAMETRO row this is null and
                            // that step is skipped.
                            integraOS = registro["INTEGRA_OS"]?.ToString();
                            // The two flags are independent. A row with both set to "S" runs both
                            // writers, each with its own empty catch so that one failing does not
                            // stop the other.
                            if (registro["INTEGRA_SIN_OS"]?.ToString() == "S")
                            {
                                try
                                {
                                    AtualizaSinDrabetix(Empresa, Revenda, NroOS);
                                }
                                catch
                                { }
                            }
                            if (integraOS == "S")
                            {
                                try
                                {
                                    AtualizaOSRenault(Empresa, Revenda, NroOS);
                                }
                                catch
                                { }
                            }
                        }
                    }
                    if (revendaModulo.Marca == "RENA")
                    {
                        // Unlike the NISS query, this read and the HYU_PARAMETRO read below are
                        // made without dbTransaction.
                        string integra = DbContext.ExecuteScalar<string>("Select INTEGRA_OS from REN_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", new { Empresa, Revenda });

                        if (integra == "S")
                        {
                            try
                            { AtualizaOSRenault(Empresa, Revenda, NroOS); }
                            catch { }
                        }
                    }
                    if ((revendaModulo.Marca == "CHRY") || (revendaModulo.Marca == "RALRETOR") || (revendaModulo.Marca == "JEEP"))
                    {
                        // This branch has no parameter flag and no inner catch, so any exception
                        // from AtualizaOSFCA is absorbed by the outer catch.
                        AtualizaOSFCA(Empresa, Revenda, NroOS);
                    }
                    if ((revendaModulo.Marca == "HYUN") || (revendaModulo.Marca == "HYU"))
                    {
                        string integra = DbContext.ExecuteScalar<string>("Select INTEGRA_SAP_OS from HYU_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", new { Empresa, Revenda });
                        if (integra == "S")
                        {
                            try { AtualizaOSHyundai(Empresa, Revenda, NroOS); } catch { }
                        }
                    }
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Chooses TIPO "C" when SITUACAO_OS is 7, "E" when a usable closing date exists, and "A"
        /// otherwise. It then inserts that code into ITC_OS_RENAULT, the same table
        /// AtualizaOSRenault writes to.
        /// </summary>
        public void AtualizaOSFCA(string Empresa, string Revenda, string NroOS)
        {
            string tipo = "";

            string sql = @"select SITUACAO_OS, 
                           DTA_ENCERRAMENTO 
                     from OFI_ORDEM_SERVICO 
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and NRO_OS = :NroOS";

            System.Collections.Generic.IDictionary<string, object> dictionary = DbContext.ToDictionary(
            sql,
            new { Empresa, Revenda, NroOS }
                );

            if (dictionary["SITUACAO_OS"]?.ToString().ToInt() == 7)
            {
                tipo = "C";
            }
            else if (!string.IsNullOrEmpty(dictionary["DTA_ENCERRAMENTO"].ToString()))
            {
                // A closing date whose OLE Automation value is 0 or less still counts as open
                // ("A"). DateTime.MinValue maps to 0 under ToOADate.
                if (dictionary["DTA_ENCERRAMENTO"].ToString().ToDateTime().ToOADate() > 0)
                {
                    tipo = "E";
                }
                else
                {
                    tipo = "A";
                }
            }
            else
            {
                tipo = "A";
            }

            sql = @"insert into ITC_OS_RENAULT 
                  (EMPRESA, REVENDA, NRO_OS, TIPO, DTA_INCLUSAO) 
                 values (:Empresa, :Revenda, :NroOS, :tipo, :Data)";
            // An insert failure is swallowed here, so callers cannot tell whether the row was
            // written.
            try
            {
                DbContext.Execute(sql, new { Empresa, Revenda, NroOS, tipo, Data = DateTime.Now });
            }
            catch
            { }
        }
        /// <summary>
        /// Always queues TIPO 'I' and has no catch of its own, which is why each caller wraps it in
        /// try/catch.
        /// </summary>
        public void AtualizaOSRenault(string Empresa, string Revenda, string NroOS)
        {
            string sql = "insert into ITC_OS_RENAULT (EMPRESA, REVENDA, NRO_OS, TIPO, DTA_INCLUSAO) values ( :Empresa, :Revenda, :NroOS, 'I' , :Data )";
            DbContext.Execute(sql, new { Empresa, Revenda, NroOS, Data = DateTime.Now });
        }
        /// <summary>
        /// Unlike AtualizaOSFCA, any non-empty closing date gives "E" here, with no OLE Automation
        /// check.
        /// </summary>
        public void AtualizaOSHyundai(string Empresa, string Revenda, string NroOS)
        {
            string tipo;

            string sql = @"select SITUACAO_OS, 
                           DTA_ENCERRAMENTO 
                     from OFI_ORDEM_SERVICO 
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and NRO_OS = :NroOS ";

            System.Collections.Generic.IDictionary<string, object> dictionary = DbContext.ToDictionary(
                sql,
                new { Empresa, Revenda, NroOS }
                );

            if (dictionary["SITUACAO_OS"].ToString().ToInt() == 7)
            {
                tipo = "C";
            }
            else if (!string.IsNullOrEmpty(dictionary["DTA_ENCERRAMENTO"].ToString()))
            {
                tipo = "E";
            }
            else
            {
                tipo = "A";
            }

            // An open order becomes "I" until at least one row for it has been transmitted
            // (DTA_TRANSMISSAO not null), whatever that row's TIPO.
            if (tipo == "A")
            {
                if (DbContext.ExecuteScalar<string>("select count(1) TOTAL from ITC_OS_HYUNDAI where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOS and DTA_TRANSMISSAO is not null", new { Empresa, Revenda, NroOS }).ToInt() == 0)
                {
                    tipo = "I";
                }
            }

            // A code that has already been transmitted for this order is dropped, and nothing is
            // inserted. For example, once an "E" row is transmitted, later calls on the closed
            // order add nothing. Untransmitted rows do not block this, so repeated calls before
            // transmission insert the same code again.
            if (DbContext.ExecuteScalar<string>("select count(1) TOTAL from ITC_OS_HYUNDAI where EMPRESA = :Empresa and REVENDA = :Revenda and NRO_OS = :NroOS and TIPO = :tipo and DTA_TRANSMISSAO is not null", new { Empresa, Revenda, NroOS, tipo }).ToInt() > 0)
            {
                tipo = "";
            }

            // An empty tipo is the skip signal set just above.
            if (!string.IsNullOrEmpty(tipo))
            {
                try
                {
                    sql = @"insert into ITC_OS_HYUNDAI 
                   (EMPRESA, REVENDA, NRO_OS, TIPO, DTA_INCLUSAO) 
                    values ( :Empresa, :Revenda, :NroOS, :tipo, :Data)";
                    DbContext.Execute(sql, new { Empresa, Revenda, NroOS, tipo, Data = DateTime.Now });
                }
                catch
                { }
            }
        }
    }
}
