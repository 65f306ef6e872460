/*
 * Imports an NF-e number-range invalidation. ImportarNota deserializes the document into
 * ProcessoInutilizacaoNotaFiscal and loads the parameters by CNPJ. It validates year, series,
 * start number and model, and rejects a range already recorded as invalidated. It then lets the
 * import module store the invalidation inside a transaction that it commits or rolls back. Any
 * failure inside the try is logged and rethrown with status 500.
 */
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using System;
using System.Diagnostics;

namespace MelveLin.Application.Fulfillment
{
    public class NotaFulfillmentInutilizadaService : NotaFiscalFulfillmentServiceBase
    {
        public NotaFulfillmentInutilizadaService() : this(null) { }
        public NotaFulfillmentInutilizadaService(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            DescricaoContato = EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_INUTILIZADA.ObterDescricao();
        }

        public override FulfillmentRespostaApi ImportarNota(string xmlContent, string TipoNota)
        {
            // This calls the local CarregarNotaFiscal, which hides the base version and yields the
            // invalidation document type.
            ProcessoInutilizacaoNotaFiscal? notaFiscal = CarregarNotaFiscal(xmlContent);
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // NNFIni and NNFFin bound the invalidated range; the start number is also used for
                // logging and for the number check.
                var nNovoFod = notaFiscal.InutNFe.InfInut.NNFIni;
                var nNFFin = notaFiscal.InutNFe.InfInut.NNFFin;
                var serie = notaFiscal.InutNFe.InfInut.Serie.ToString();
                var cnpj = notaFiscal.InutNFe.InfInut.CNPJ;
                PecParametroModel? parametrosNotaFiscal = CarregarParametrosInutilizada(notaFiscal);

                logFulfillmentModulo.CarregaModuloLog(xmlContent, nNovoFod, serie, cnpj, EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_INUTILIZADA, parametrosNotaFiscal);
                string xml = ManipularXml.DecodificarBase64ParaString(xmlContent);

                // The two-digit year is prefixed with "20", so Ano 24 becomes 2024. A value that
                // does not parse becomes 0 and fails validation below.
                int ano = int.TryParse(string.Format($"20{notaFiscal.InutNFe.InfInut.Ano}").Trim(), out int result) ? result : 0;
                // Mod is mapped as text: Item55 gives 55, and any other value is taken as 65.
                int modelo = int.TryParse(notaFiscal.InutNFe.InfInut.Mod.ToString().Equals("Item55") ? "55" : "65", out int result1) ? result1 : 0;

                #region Valida
                if (ano <= 0)
                    throw new BeltaroException("[Erro FULFIL0002] Ocorreu um erro na importação {0} XML sem o Ano." + DescricaoContato);

                if (string.IsNullOrWhiteSpace(serie))
                    throw new BeltaroException("[Erro FULFIL0002] Ocorreu um erro na importação {0} XML sem a Serie." + DescricaoContato);

                if (nNovoFod <= 0)
                    throw new BeltaroException("[Erro FULFIL0002] Ocorreu um erro na importação {0} XML sem o Nro da Nota Fiscal." + DescricaoContato);

                if (modelo <= 0)
                    throw new BeltaroException("[Erro FULFIL0002] Ocorreu um erro na importação {0} XML sem o Modelo." + DescricaoContato);


                #endregion

                // The whole range is checked with series, model and year, so a repeated import is
                // rejected before anything is written.
                if (moduloImportaNotaFiscal.VerificarSeNFeFoiInutilizada(nNovoFod, nNFFin, serie, 
                    modelo, ano))
                {
                    throw new BeltaroException("Atenção! Esta numeração já foi inutilizada!");
                }

                // A false return is turned into an exception so that the catch rolls back whatever
                // was written.
                if (!moduloImportaNotaFiscal.InutilizaNotaFiscal(notaFiscal, xml, transaction))
                {
                    throw new BeltaroException("[Erro FULFIL0002] Ocorreu um erro na importação {0}" + DescricaoContato);
                }

                DbContext.CommitTransaction(transaction);
                logFulfillmentModulo.GravarLogSucesso($"[Info FULFIL0001] Importação Realizada com Sucesso!");

                return FulfillmentRespostaApi.Ok("Operação realizada com sucesso.");

            }
            catch (Exception ex)
            {
                // The rollback and error log use the range start number, and the exception is
                // rethrown with status 500.
                DbContext.RollbackTransaction(transaction);
                logFulfillmentModulo.GravarLogErro($"[Erro FULFIL0002] Ocorreu um erro na importação {DescricaoContato}", ex.Message, EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_INUTILIZADA, notaFiscal.InutNFe.InfInut.NNFIni.ToString());
                throw new BeltaroException(ex.Message, "", null, 500);
            }
        }

        /// <summary>
        /// Converte o string do arquivo XML para uma classe especifa para manipulação dos membros da mesma
        /// </summary>
        protected new ProcessoInutilizacaoNotaFiscal CarregarNotaFiscal(string xmlContent)
        {
            try
            {
                return ManipularXml.DeserializarXml<ProcessoInutilizacaoNotaFiscal>(ManipularXml.DecodificarBase64ParaString(xmlContent)); 
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message, (StackTrace)null, 500);
            }
        }

        #region Módulo de Importação Fulfillment de Nota Fiscal Inutilizada
        /// <summary>
        /// Carrega os parâmetros da nota fiscal de inutilização.
        /// </summary>
        /// <param name="notaFiscal"></param>
        /// <returns>PecParametroModel</returns>
        /// <exception cref="BeltaroException"></exception>
        public PecParametroModel CarregarParametrosInutilizada(ProcessoInutilizacaoNotaFiscal notaFiscal)
        {
            var cnpj = notaFiscal.InutNFe.InfInut.CNPJ;
            if (!this.moduloImportaNotaFiscal.CarregarParametrosRevenda(cnpj))
                throw new BeltaroException("[Erro FULFIL0016] Parâmetros Fulfillment não cadastrados para o CNPJ: " + cnpj);

            // This is reached only after CarregarParametrosRevenda succeeded for this CNPJ, and
            // the call itself takes no CNPJ.
            var parametrosPecasRevenda = this.moduloImportaNotaFiscal.CarregarParametrosPecasRevenda();
            if (parametrosPecasRevenda == null)
                throw new BeltaroException("[Erro FULFIL0015] Não foi possível encontrar Empresa e Revenda cadastrada para o CNPJ: " + cnpj);

            return parametrosPecasRevenda;
        }
        #endregion
    }
}
