/*
 * Helpers for service orders: they ask for an SMS to an order's customer, turn an order's
 * service-type flags into a quoted letter list, build the SQL text that selects an order's
 * requests, and add lines to a daily log file. SolicitaEnvioSMS relies on funcoesGerais for the
 * SMS setup check, the phone lookup and creating the contact. TipoServicoPorOS and
 * MontaSQLSolicitacoes each read one OFI_ORDEM_SERVICO row through DbContext.ToDictionary and
 * build the same letter list, which MontaSQLSolicitacoes then uses as a filter. GravaLogSob works
 * only with files in the dealership's directory.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Mensagem is written only when the customer lacks a DDD or mobile number; otherwise it
        /// keeps the caller's value. The transaction is passed through to every funcoesGerais call.
        /// </summary>
        public void SolicitaEnvioSMS(SolicitaEnvioSmsModel request, ref string Mensagem, IDbTransaction transaction = null)
        {
            int codigoMensagem = 0;
            int ddd = 0;
            int celular = 0;

            // The && stops early, so SMSCliente runs only when SMS is set up. SMSCliente fills
            // codigoMensagem, ddd and celular through ref, so they are read only after it returns
            // true.
            if (funcoesGerais.SMSConfigurado(request.Empresa, request.Revenda, "C", request.TipoOs, transaction)
                && funcoesGerais.SMSCliente(request.Empresa, request.Revenda, request.Cliente, ref codigoMensagem, ref ddd, ref celular, transaction))
            {
                // A zero here means the lookup left the starting value in place.
                if (ddd == 0 || celular == 0)
                {
                    Mensagem = "Cliente não possui DDD ou Celular cadastrado.";
                    return;
                }
                // The order number goes in twice, once as text and once as an int.
                funcoesGerais.GeraContatoSMS(request.Empresa, request.Revenda, request.Cliente, request.UsuarioLogado, codigoMensagem, ddd, celular, "C", request.NroOs.ToString(), false, request.TipoOs, request.NroOs, null, null, null, null, null, transaction);
            }
        }

        /// <summary>
        /// An empresaAux or revendaAux of -1 means the order is looked up under empresa or revenda
        /// instead. The result is empty when no row is returned or no flag is set; with
        /// SERVICO_EXTERNO = 1 and SERVICO_REVISAO = 2 it is "'E','R'".
        /// </summary>
        public string TipoServicoPorOS(int empresa, int revenda, int nroOS, int revendaAux = -1, int empresaAux = -1)
        {
            string retorno = "";

            if (empresaAux == -1)
            {
                empresaAux = empresa;
            }
            if (revendaAux == -1)
            {
                revendaAux = revenda;
            }

            string sql = "Select * from OFI_ORDEM_SERVICO\n                    where EMPRESA  = :empresaAux\n                      and REVENDA  = :revendaAux\n                      and NRO_OS   = :nroOS";

            var retorno_ = DbContext.ToDictionary(@sql, new { empresaAux, revendaAux, nroOS });

            if (retorno_ != null)
            {
                // A flag counts only when it parses to an integer above zero. A null column makes
                // the comparison false. The order of these checks fixes the letter order E, I, R,
                // G.
                if (retorno_ != null) if (retorno_["SERVICO_EXTERNO"]?.ToString()?.ToInt() > 0) retorno += "'E'";
                if (retorno_ != null) if (retorno_["SERVICO_INTERNO"]?.ToString()?.ToInt() > 0)
                    {
                        // A comma is added only when a letter is already there, so the list never
                        // starts with one.
                        if (!String.IsNullOrEmpty(retorno))
                            retorno += ",'I'";
                        else
                            retorno += "'I'";
                    }
                if (retorno_ != null) if (retorno_["SERVICO_REVISAO"]?.ToString()?.ToInt() > 0)
                    {
                        if (!String.IsNullOrEmpty(retorno))
                            retorno += ",'R'";
                        else
                            retorno += "'R'";
                    }
                if (retorno_ != null) if (retorno_["SERVICO_GARANTIA"]?.ToString()?.ToInt() > 0)
                    {
                        if (!String.IsNullOrEmpty(retorno))
                            retorno += ",'G'";
                        else
                            retorno += "'G'";
                    }
            }
            return retorno;
        }

        /// <summary>
        /// Returns SQL text for the caller to run, or an empty string when the order row is not
        /// found. modelSelect must name OFI_SOLICITACAO as OS, because the where clause refers to
        /// OS.
        /// </summary>
        public string MontaSQLSolicitacoes(int empresa, int revenda, int nroOS, bool orcamento = false, string modelSelect = " Select 1 IndTot, OS.* from OFI_SOLICITACAO OS ")
        {
            string aux = "";
            string retorno = "";
            string sql = "Select SERVICO_EXTERNO, SERVICO_INTERNO, SERVICO_REVISAO, SERVICO_GARANTIA, CONTATO from OFI_ORDEM_SERVICO\n                    where EMPRESA  = :empresa\n                      and REVENDA  = :revenda\n                      and NRO_OS   = :nroOS";

            var retorno_ = DbContext.ToDictionary(@sql, new { empresa, revenda, nroOS });
            if (retorno_ != null)
            {
                if (retorno_ != null) if (retorno_["SERVICO_EXTERNO"]?.ToString()?.ToInt() > 0) aux += "'E'";
                if (retorno_ != null) if (retorno_["SERVICO_INTERNO"]?.ToString()?.ToInt() > 0)
                    {
                        if (!String.IsNullOrEmpty(aux))
                            aux += ",'I'";
                        else
                            aux += "'I'";
                    }
                if (retorno_ != null) if (retorno_["SERVICO_REVISAO"]?.ToString()?.ToInt() > 0)
                    {
                        if (!String.IsNullOrEmpty(aux))
                            aux += ",'R'";
                        else
                            aux += "'R'";
                    }
                if (retorno_ != null) if (retorno_["SERVICO_GARANTIA"]?.ToString()?.ToInt() > 0)
                    {
                        if (!String.IsNullOrEmpty(aux))
                            aux += ",'G'";
                        else
                            aux += "'G'";
                    }

                // Company, dealership and contact are written directly into the SQL text. A null
                // CONTACT is written as null, so no request matches.
                retorno = $" {modelSelect} \n                 where OS.EMPRESA = {empresa}\n                   and OS.REVENDA = {revenda}\n                   and OS.CONTATO = {(String.IsNullOrEmpty(retorno_["CONTATO"]?.ToString()) ? "null" : retorno_["CONTATO"].ToString())} ";

                // Budget mode keeps only requests in situation 1 or 2 and ignores service types.
                // Otherwise situations 6, 7 and 9 are kept, and the type filter is added only when
                // at least one flag is set.
                if (orcamento)
                {
                    retorno += " and SITUACAO in (1, 2)";
                }
                else
                {
                    // With E and G set, this adds " and TIPO_SERVICO_OS in ('E','G') and SITUACAO
                    // in (6, 7, 9) ".
                    if (!String.IsNullOrEmpty(aux))
                    {
                        retorno += " and TIPO_SERVICO_OS in (" + aux + ") and SITUACAO in (6, 7, 9) ";
                    }
                    else
                    {
                        retorno += " and SITUACAO in (6, 7, 9)";
                    }
                }
                retorno += " Order by NRO_SOLICITACAO ";
            }

            return retorno;
        }

        /// <summary>
        /// Writes one line per call and closes the writer, so each entry is on disk when the method
        /// returns.
        /// </summary>
        public void GravaLogSob(string Comando, int Empresa, int Revenda)
        {
            string ArquivoLog;
            StreamWriter txt;
            string DirArquivos = new GerRevendaModulo(Empresa, Revenda).DirArquivos;
            // One file per day, with the date parts not zero-padded, e.g.
            // "LogBeltaroSOBVW2024_3_5.txt". DirArquivos must already end with a path separator.
            ArquivoLog = DirArquivos + "LogBeltaroSOBVW" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + ".txt";
            // The file is created for the first entry of the day and appended to after that.
            if (!File.Exists(ArquivoLog))
            {
                txt = File.CreateText(ArquivoLog);
            }
            else
            {
                txt = File.AppendText(ArquivoLog);
            }
            // In .NET, zzz is the local UTC offset, giving lines like "05-03-24 14:07:09.-03:00
            // Emp.Rev 1.2 - command".
            txt.WriteLine(DateTime.Now.ToString("dd'-'MM'-'yy HH:mm:ss.zzz") + " Emp.Rev " + $"{Empresa}" + "." + $"{Revenda}" + " - " + Comando);
            txt.Close();
        }
    }
}
