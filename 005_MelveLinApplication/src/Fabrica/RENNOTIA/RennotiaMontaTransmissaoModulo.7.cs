/*
 * Builds the parts buyback (recompra) transmission file. It writes a start line with the revenda's
 * CNPJ and the current date and time, then for each selected invoice an AE1 line followed by an
 * AE2/AE4 pair per item, then a final line with the total line count. Lines go into the class's
 * shared rows builder and messages into its shared log, and the finished text is returned as
 * base64 together with the file name. Marking the invoices 'T', adding the control record and
 * advancing the file name all happen between opening a database transaction and committing it; on
 * any failure the transaction is rolled back and the error rethrown.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Memory;
using System.Text.Json;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public partial class RennotiaMontaTransmissaoModulo
    {
        /// <summary>
        /// An empty list returns only a log message, and when GerarXmlB2B returns false the log is
        /// returned as it stands, with no line built. listaRecompra must not be null, because Any
        /// throws on null.
        /// </summary>
        public LogExecucaoMontagemArquivoTransmissaoResult ObterExecucaoRecompra(int empresa, int revenda, List<RennotiaRecompraTransmissaoModel> listaRecompra)
        {
            const string registro = "RECPEC_LINHA_INICIO";
            const string registroFinal = "RECPEC_LINHA_FINAL";

            if (!listaRecompra.Any())
            {
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel
                {
                    Descricao = "Nenhum Registro Selecionado para Geração do Arquivo."
                });

                return logExecucao;
            }

            if (!GerarXmlB2B(empresa, revenda, listaRecompra))
            {
                return logExecucao;
            }


            SetRennotiaParametro(empresa, revenda);
            // The name obtained here with false is the one written to the log and to the control
            // record; the call after the file is built passes true.
            string nomeArquivo = rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, false, false);

            // Only the start and final record layouts are loaded here; the AE1, AE2 and AE4
            // layouts are added line by line in GerarExportacaoNfRecompra.
            layout.FromDb("RENNOTIA", new[] { registro, registroFinal });

            layout.RegistroByName(registro).FieldByName("CGC_REVENDA").Value = gerRevendaModulo.ObterCampo<string>(empresa, revenda, "CNPJ");
            layout.RegistroByName(registro).FieldByName("DTA_MOVIMENTO").Value = DateTime.Now;
            layout.RegistroByName(registro).FieldByName("HORA_MOVIMENTO").Value = DateTime.Now;
            rows.AppendLine(layout.RegistroByName(registro).Linha);

            // The start line is already in rows before this transaction opens.
            var transaction = DbContext.IniciaTransacao();
            try
            {
                // contador counts the invoice lines and is passed by ref, so each call adds to the
                // same total.
                var contador = 0;
                foreach (RennotiaRecompraTransmissaoModel row in listaRecompra)
                {
                    GerarExportacaoNfRecompra(row, transaction, ref contador);
                }


                // Transmitidos counts the invoices selected, not the lines written.
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel
                {
                    Registro = "RECPEC",
                    Descricao = "Recompra de Peças",
                    Data = DateTime.Now,
                    Transmitidos = listaRecompra.Count.ToString()
                });

                // The start and final lines are added to the invoice lines. Example: one invoice
                // with two items writes AE1 + 2 × (AE2 + AE4) = 5 lines, so TOTALREGISTROS is 7.
                layout.RegistroByName(registroFinal).FieldByName("TOTALREGISTROS").Value = contador + 2;
                rows.AppendLine(layout.RegistroByName(registroFinal).Linha);

                AdicionaArquivoControle(empresa, revenda, "RECOMPRA", nomeArquivo);

                // This is the base64 of everything in rows so far, including the start and final
                // lines.
                logExecucao.Arquivo = ObterArquivoBase64();
                logExecucao.NomeArquivo = nomeArquivo;

                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel
                {
                    Registro = "RECPEC",
                    Descricao = $"Arquivo: {nomeArquivo}",
                });

                rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, true, false);

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                // Lines already appended to rows and entries already added to the log stay in
                // those fields after the rollback.
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            return logExecucao;
        }
        /// <summary>
        /// Writes the lines of one invoice and adds each one to contador. AE1 is written once,
        /// before the first item, then AE2 and AE4 for every item; an invoice with no items writes
        /// nothing but is still marked 'T'.
        /// </summary>
        private void GerarExportacaoNfRecompra(RennotiaRecompraTransmissaoModel itemRecompra, IDbTransaction transaction, ref int contador)
        {
            const string layoutRegistroALinha1 = "RECPEC_LINHA_AE1";
            const string layoutRegistroALinha2 = "RECPEC_LINHA_AE2";
            const string layoutRegistroALinha4 = "RECPEC_LINHA_AE4";
            bool primeiraAe1 = true;

            // qtdItensNf comes from its own query and goes into AE1; it is not checked against the
            // items returned by the next line.
            int qtdItensNf = new FatMovimentoItemModulo().ObterQtdeItens(itemRecompra.Empresa, itemRecompra.Revenda, itemRecompra.NumeroNotaFiscal, itemRecompra.SerieNotaFiscal, itemRecompra.TipoTransacao, itemRecompra.Contador);
            var itensRecompraRennotia = new FatMovimentoItemModulo().ObterItensRecompraRENNOTIA(itemRecompra.Empresa, itemRecompra.Revenda, itemRecompra.NumeroNotaFiscal, itemRecompra.SerieNotaFiscal, itemRecompra.TipoTransacao, itemRecompra.Contador);
            int Sequenciaitem = 0;

            foreach (ItemRecompraRennotia itemRecompraRennotia in itensRecompraRennotia)
            {
                if (primeiraAe1)
                {
                    layout.AddNomeRegistro("RENNOTIA", layoutRegistroALinha1);

                    layout.RegistroByName(layoutRegistroALinha1).FieldByName("NUMERO_NOTA_FISCAL").Value = itemRecompra.NumeroNotaFiscal;
                    layout.RegistroByName(layoutRegistroALinha1).FieldByName("SERIE_NOTA_FISCAL").Value = itemRecompra.SerieNotaFiscal;
                    layout.RegistroByName(layoutRegistroALinha1).FieldByName("DTA_NOTA_FISCAL").Value = itemRecompra.DtaDocumento;
                    layout.RegistroByName(layoutRegistroALinha1).FieldByName("QTD_ITENS_NF").Value = qtdItensNf;
                    layout.RegistroByName(layoutRegistroALinha1).FieldByName("TOT_NOTA_FISCAL").Value = itemRecompra.TotNotaFiscal;
                    // AE1 takes only the first item's Cfop, cut to its first three characters, so
                    // that Cfop needs at least three characters.
                    layout.RegistroByName(layoutRegistroALinha1).FieldByName("CFO").Value = itemRecompraRennotia.Cfop.Substring(0, 3);
                    layout.RegistroByName(layoutRegistroALinha1).FieldByName("VLR_ICMS").Value = itemRecompra.ValIcms;
                    layout.RegistroByName(layoutRegistroALinha1).FieldByName("VLR_IPI").Value = itemRecompra.TotIpi;

                    rows.AppendLine(layout.RegistroByName(layoutRegistroALinha1).Linha);
                    contador++;
                    primeiraAe1 = false;
                }

                layout.AddNomeRegistro("RENNOTIA", layoutRegistroALinha2);

                // Para o Registro AE2 a Unidade de Medida do Item tem que (CAmpo de 2 chars, Default 01)
                //    - Caso menor que 100 deve ser 01
                //    - Caso Maior que 99 e menor que 1000 deve ser 02
                //    - Caos Maior que 999 deve ser 03
                string unidadeMedida = String.Empty;
                // Example: Quantidade 250 gives "02".
                if (itemRecompraRennotia.Quantidade < 100)
                {
                    unidadeMedida = "01";
                }
                else if (itemRecompraRennotia.Quantidade > 99 && itemRecompraRennotia.Quantidade < 1000)
                {
                    unidadeMedida = "02";
                }
                else if (itemRecompraRennotia.Quantidade > 999)
                {
                    unidadeMedida = "03";
                }

                // Only the "MB" and "mb" prefixes are removed, not mixed case; the next 18
                // characters follow Sistema, so such a CodItem needs at least 20 characters. Any
                // other code follows Sistema in full, unless CONSIDERAR_PREFIXO_ITEM is "S", in
                // which case the bare CodItem is used; that parameter is read again for each such
                // item.
                if (itemRecompraRennotia.CodItem.Substring(0, 2) == ("MB") || itemRecompraRennotia.CodItem.Substring(0, 2) == ("mb"))
                {
                    layout.RegistroByName(layoutRegistroALinha2).FieldByName("COD_ITEM").Value = itemRecompraRennotia.Sistema.ToString() + itemRecompraRennotia.CodItem.Substring(2, 18);
                }
                else
                {
                    layout.RegistroByName(layoutRegistroALinha2).FieldByName("COD_ITEM").Value = itemRecompraRennotia.Sistema.ToString() + itemRecompraRennotia.CodItem;
                    
                    if (new RENNOTIAParametroModulo().BuscaAtributoParametroRENNOTIA<string>(itemRecompra.Empresa, itemRecompra.Revenda, "CONSIDERAR_PREFIXO_ITEM") == "S")
                    {
                        layout.RegistroByName(layoutRegistroALinha2).FieldByName("COD_ITEM").Value = itemRecompraRennotia.CodItem;
                    }
                }

                // The item sequence restarts at 1 for every invoice.
                Sequenciaitem++;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("SEQUENCIA_ITEM").Value = Sequenciaitem;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("QTD_ITENS").Value = itemRecompraRennotia.Quantidade;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("UNIDADE_MEDIDA").Value = unidadeMedida;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("POSICAO_FISCAL").Value = itemRecompraRennotia.Posicao;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("ALIQUOTA_IPI").Value = itemRecompraRennotia.Ipi;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("VLR_ITEM").Value = itemRecompraRennotia.VlrItem;
                // The stock and purchase-unit quantities also take the item's Quantidade.
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("QTD_ESTOQUE").Value = itemRecompraRennotia.Quantidade;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("QTD_UNI_COMPRA").Value = itemRecompraRennotia.Quantidade;
                rows.AppendLine(layout.RegistroByName(layoutRegistroALinha2).Linha);
                contador++;

                layout.AddNomeRegistro("RENNOTIA", layoutRegistroALinha4);
                layout.RegistroByName(layoutRegistroALinha4).FieldByName("PERCENTUAL_ICMS").Value = itemRecompraRennotia.AliquotaIcms;
                layout.RegistroByName(layoutRegistroALinha4).FieldByName("BASE_ICMS").Value = itemRecompraRennotia.BaseIcms;
                layout.RegistroByName(layoutRegistroALinha4).FieldByName("VLR_ICMS").Value = itemRecompraRennotia.ValIcms;
                layout.RegistroByName(layoutRegistroALinha4).FieldByName("VLR_IPI").Value = itemRecompraRennotia.ValIpi;
                rows.AppendLine(layout.RegistroByName(layoutRegistroALinha4).Linha);
                contador++;
            }

            var retornoRequestModel = new RequestNotaFiscalRecompraModel()
            {
                Empresa = itemRecompra.Empresa,
                Revenda = itemRecompra.Revenda,
                NumeroNotaFiscal = itemRecompra.NumeroNotaFiscal,
                SerieNotaFiscal = itemRecompra.SerieNotaFiscal,
                TipoTransacao = itemRecompra.TipoTransacao,
                Contador = itemRecompra.Contador
            };

            // Marking the invoice 'T' uses the caller's transaction, so a later failure rolls it
            // back together with the rest of the file's work.
            new RennotiaRecompraModulo(DbContext).AtualizarSituacaodoItem(retornoRequestModel, 'T', transaction);
        }
    }
}
