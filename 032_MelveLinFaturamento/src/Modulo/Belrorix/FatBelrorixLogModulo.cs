#region Usings

using System;
using System.Data;
using System.Xml;
using MelveLin.DTO.Models.Faturamento.SchemaCte_v400.procCTe;
using MelveLin.Faturamento.Models.Belrorix;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Faturamento.Models.SchemaNFe_v4_00.procInutNFe;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

#endregion

namespace MelveLin.Faturamento.Modulo.Belrorix
{
    /// <summary>
    /// Writes the import log of the BELRORIX XML files (ING_LOG_IMPORTACAO_XML), read back by
    /// FatBelrorixModulo.ObterLogs. Situacao is "S" for a file imported and "E" for an error; a row
    /// written without it is listed with the errors. TipoIntegracao tells the step that wrote the
    /// row ("I" import, "F" financial posting, "C" accounting posting).
    /// </summary>
    public class FatBelrorixLogModulo : BaseModulo
    {
        public FatBelrorixLogModulo() : this(null)
        {
        }

        public FatBelrorixLogModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Error that no document could be read for (service or file structure).
        /// </summary>
        public void SetRegistroDeErroDeImportacaoDoXML(int empresa, int revenda, string descricao)
        {
            GravarLog(empresa, revenda, null, null, null, null, null, descricao, null, null);
        }

        /// <summary>
        /// Row of an NF-e file (nfeProc).
        /// </summary>
        public void SetRegistroDeErroDeImportacaoDoXML(int empresa, int revenda, int contador, string tipoTransacao, string situacao, string tipoXML, string descricao, TNfeProc doc, string tipoIntegracao = null, IDbTransaction transaction = null)
        {
            GravarLogChave(empresa, revenda, contador, tipoTransacao, situacao, descricao, tipoIntegracao, doc?.NFe?.infNFe?.Id, transaction);
        }

        /// <summary>
        /// Row of a CT-e file (cteProc).
        /// </summary>
        public void SetRegistroDeErroDeImportacaoDoXML(int empresa, int revenda, int contador, string tipoTransacao, string situacao, string tipoXML, string descricao, cteProc doc, string tipoIntegracao = null, IDbTransaction transaction = null)
        {
            GravarLogChave(empresa, revenda, contador, tipoTransacao, situacao, descricao, tipoIntegracao, doc?.CTe?.infCte?.Id, transaction);
        }

        /// <summary>
        /// Row of a number-voiding file (ProcInutNFe).
        /// </summary>
        public void SetRegistroDeErroDeImportacaoDoXML(int empresa, int revenda, string tipoXML, string descricao, TProcInutNFe doc, IDbTransaction transaction = null)
        {
            var infInut = doc?.retInutNFe?.infInut;
            GravarLog(empresa, revenda, infInut?.nNFIni, infInut?.serie, null, null, infInut?.CNPJ, descricao, null, null, transaction);
        }

        /// <summary>
        /// Row of a third-party cancellation file (infNFe).
        /// </summary>
        public void SetRegistroDeErroDeImportacaoDoXML(int empresa, int revenda, string tipoXML, string descricao, infNFe doc, IDbTransaction transaction = null)
        {
            GravarLog(empresa, revenda, doc?.numero, doc?.serie, null, null, doc?.CNPJ_EMIT, descricao, null, null, transaction);
        }

        /// <summary>
        /// Row of a cancellation event file, read through the access key in its chNFe tag.
        /// </summary>
        public void SetRegistroDeErroDeImportacaoDoXML(int empresa, int revenda, string situacao, string tipoXML, string descricao, XmlDocument doc, string tipoIntegracao = null, IDbTransaction transaction = null)
        {
            XmlNodeList chaves = doc?.GetElementsByTagName("chNFe");
            string chave = chaves != null && chaves.Count > 0 ? chaves[0].InnerText : null;
            GravarLogChave(empresa, revenda, null, null, situacao, descricao, tipoIntegracao, chave, transaction);
        }

        /// <summary>
        /// Row of an invoice already known by number (financial/accounting postings).
        /// </summary>
        public void SetRegistroDeErroDeImportacaoDoXML(int empresa, int revenda, string descricao, string numeroNF, string serieNF, int contador, string tipoTransacao, string cgcCpf, string tipoIntegracao, IDbTransaction transaction = null)
        {
            GravarLog(empresa, revenda, numeroNF, serieNF, contador, tipoTransacao, cgcCpf, descricao, null, tipoIntegracao, transaction);
        }

        /// <summary>
        /// Number, series and issuer are taken from the 44-digit access key (with or without its
        /// "NFe"/"CTe" prefix): CNPJ in digits 7-20, series in 23-25, number in 26-34.
        /// </summary>
        private void GravarLogChave(int empresa, int revenda, int? contador, string tipoTransacao, string situacao, string descricao, string tipoIntegracao, string chave, IDbTransaction transaction)
        {
            string numeroNF = null, serieNF = null, cgcCpf = null;
            if (!string.IsNullOrWhiteSpace(chave))
            {
                chave = chave.Trim();
                if (chave.Length > 44)
                    chave = chave.Substring(chave.Length - 44);
                if (chave.Length == 44)
                {
                    cgcCpf = chave.Substring(6, 14);
                    serieNF = chave.Substring(22, 3).TrimStart('0');
                    numeroNF = chave.Substring(25, 9);
                    if (serieNF.Length == 0)
                        serieNF = "0";
                }
            }
            GravarLog(empresa, revenda, numeroNF, serieNF, contador, tipoTransacao, cgcCpf, descricao, situacao, tipoIntegracao, transaction);
        }

        private void GravarLog(int empresa, int revenda, string numeroNF, string serieNF, int? contador, string tipoTransacao, string cgcCpf, string descricao, string situacao, string tipoIntegracao, IDbTransaction transaction = null)
        {
            long? numero = long.TryParse(numeroNF, out long numeroValido) ? numeroValido : (long?)null;

            var query = @"INSERT INTO ING_LOG_IMPORTACAO_XML
                                 (EMPRESA,
                                  REVENDA,
                                  NUMERO_NF,
                                  SERIE_NF,
                                  CGCCPF,
                                  DATA_HORA_EVENTO,
                                  DESCRICAO_ERRO,
                                  SITUACAO,
                                  CONTADOR,
                                  TIPO_TRANSACAO,
                                  TIPO_INTEGRACAO)
                          VALUES (:Empresa,
                                  :Revenda,
                                  :NumeroNF,
                                  :SerieNF,
                                  :CgcCpf,
                                  :DataHoraEvento,
                                  :DescricaoErro,
                                  :Situacao,
                                  :Contador,
                                  :Transacao,
                                  :TipoIntegracao)";

            DbContext.Execute(query, new
            {
                Empresa = empresa,
                Revenda = revenda,
                NumeroNF = numero,
                SerieNF = serieNF?.Trim().Truncate(5),
                CgcCpf = cgcCpf?.Trim().Truncate(14),
                DataHoraEvento = DateTime.Now,
                DescricaoErro = descricao?.Truncate(1000),
                Situacao = situacao,
                Contador = contador,
                Transacao = tipoTransacao,
                TipoIntegracao = tipoIntegracao
            }, transaction);
        }
    }
}
