/*
 * Builds a Vega warranty-claim transmission file from a list of claim headers and returns a log
 * with the file encoded and its name. A type 01 header carrying totals over all claims comes
 * first, followed by each claim's records: type 10 and 15 for the claim, then types 20, 22, 28,
 * 50, 60 and 70 for each defect. Every builder fills a named record in the shared `layout` and
 * appends its line to the shared `rows` buffer, so the call order is the line order of the file.
 * `gerarSgPorDefeito` chooses between one claim number for all of a claim's defects and a separate
 * derived claim number for each defect. Marking each claim as transmitted and advancing the
 * file-name sequence happen inside one database transaction. Any exception rolls that transaction
 * back and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public partial class RennotiaMontaTransmissaoModulo : BaseModulo
    {
        /// <summary>
        /// Returns the shared `logExecucao` filled with a summary entry, the Base64 file and its
        /// name. On an empty list it adds one message and returns before parameters are loaded or a
        /// transaction is opened, so no file or name is set. The list itself must not be null,
        /// because `Any` is called on it.
        /// </summary>
        public LogExecucaoMontagemArquivoTransmissaoResult ObterExecucaoSolicitacaoGarantiaVega(
            int empresa, int revenda, bool gerarSgPorDefeito, List<RennotiaSgCapaModel> listaSolicitacao)
        {
            var nomeRegistro = "RECORD_TYPE_01";

            if (!listaSolicitacao.Any())
            {
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Descricao = "Nenhum Registro Selecionado para Geração do Arquivo."
                });
                return logExecucao;
            }

            // Loads `rennotiaParametro`, whose Vega concession code fills COD_CONCESS in every
            // record, so this call must come before any record is built.
            SetRennotiaParametro(empresa, revenda);

            // Called with false here to get the name for this file. The same call with true runs
            // only after every record was built without error.
            var nomeArquivo = rennotiaParametroModulo.ProximoNomeArquivoVega(empresa, revenda, false);

            // NUM_ARQUIVO takes the 8 characters starting at index 10 of the file name, so the
            // name must be at least 18 characters long or `Substring` throws. QTD_SG is the full
            // list count, set before any totals are read.
            layout.FromDb("RENNOTIA", nomeRegistro);
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("COD_CONCESS")).Value = rennotiaParametro.CodigoConcessaoVega;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("VERSAO_DMS")).Value =
                new FuncoesGerais().BuscaParametros(new[] { "VERSAO" }, "GER_DBVERSAO", new[] { "VERSAO IS NOT NULL" });
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NUM_ARQUIVO")).Value = nomeArquivo.Substring(10, 8);
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("QTD_SG")).Value = listaSolicitacao.Count;

            // Everything from here on, including marking claims as transmitted, is committed or
            // rolled back as one unit.
            var transaction = DbContext.IniciaTransacao();

            try
            {
                var qtdDefeitos = 0;
                decimal totalSg = 0;
                decimal totalServicos = 0;
                decimal totalPecas = 0;
                decimal totCustosAdicionais = 0;
                // A claim whose totals come back null is left out of the sums but still counts in
                // QTD_SG and still gets its records written below. For example, with 3 claims
                // where one has no totals, QTD_SG is 3 and the values come from two claims.
                foreach (var item in listaSolicitacao)
                {
                    // Totals are looked up with the company, dealer and OS number stored on each
                    // item, not with the method's own `empresa` and `revenda`.
                    var totaisSg = new RennotiaSgCapaModulo().ObterTotaisSg(item.Empresa, item.Revenda, item.NroOs);

                    if (totaisSg == null)
                        continue;

                    qtdDefeitos += totaisSg.QtdDefeitos;
                    totalSg += totaisSg.ValTotReclamadoSg;
                    totalServicos += totaisSg.ValTotServicos;
                    totalPecas += totaisSg.ValTotPecas;
                    totCustosAdicionais += totaisSg.ValTotAdicional;
                }

                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("QTD_DEFEITOS")).Value = qtdDefeitos;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("VAL_TOTAL")).Value = totalSg;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("VAL_TOT_HORAS_TRAB")).Value = totalServicos;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("VAL_TOT_PECAS")).Value = totalPecas;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("VAL_TOT_CUSTOS_ADIC")).Value = totCustosAdicionais;

                // Appended only now, once the totals are known, and before any claim record, so
                // the header is the first line of the file.
                rows.AppendLine(layout.RegistroByName(nomeRegistro).Linha);

                // Second pass over the same list, in the same order, writing the detail records
                // for each claim.
                foreach (var item in listaSolicitacao)
                {
                    GeraRegistroSolicitacaoGarantiaVega(empresa, revenda, gerarSgPorDefeito, item, transaction);
                }

                // Transmitidos reports the list count, which includes claims that were skipped in
                // the totals.
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Registro = "SOL_VEGA",
                    Descricao = "Solicitação de Garantia - Vega",
                    Data = DateTime.Now,
                    Transmitidos = listaSolicitacao.Count.ToString()
                });

                // Encodes whatever `rows` holds at this point, so it must run after every record
                // has been appended.
                logExecucao.Arquivo = ObterArquivoBase64();
                logExecucao.NomeArquivo = nomeArquivo;

                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Registro = "SOL_VEGA",
                    Descricao = "Arquivo: " + nomeArquivo,
                });

                // Advances the file-name sequence only after the file content was built without an
                // exception.
                rennotiaParametroModulo.ProximoNomeArquivoVega(empresa, revenda, true);

                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                // The rollback comes first, then `throw;` rethrows the original exception with its
                // stack trace.
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            return logExecucao;
        }

        /// <summary>
        /// Per-claim mode writes one record 10 and its 15 texts under the stored claim number, and
        /// SEQ_DEFEITO carries the defect line. Per-defect mode writes a record 10 and its 15 texts
        /// for every defect under a derived number, and SEQ_DEFEITO is always 1. In both modes the
        /// claim is marked as transmitted at the end, even when it has no defects.
        /// </summary>
        private void GeraRegistroSolicitacaoGarantiaVega(int empresa, int revenda, bool gerarSgPorDefeito, RennotiaSgCapaModel itemSg, IDbTransaction transaction)
        {
            // In per-claim mode record 10 is written before the defects are read, so it appears
            // even when the defect list comes back null.
            if (!gerarSgPorDefeito)
            {
                MontarRecordType10(itemSg);
            }

            var listaDefeitos = new RennotiaSgDefeitoModulo().ObterListaRennotiaSgDefeito(empresa, revenda, itemSg.NroOs);

            // A null defect list skips the 15 texts and all defect records, but the claim is still
            // marked as transmitted below.
            if (listaDefeitos != null)
            {
                if (!gerarSgPorDefeito)
                {
                    MontarRecordType15(empresa, revenda, itemSg);
                }

                // Starts as the claim's own number, which per-claim mode keeps for every defect
                // record. Per-defect mode replaces it for each defect below.
                var nroSg = itemSg.NroSg.ToString();
                foreach (var defeito in listaDefeitos)
                {
                    if (gerarSgPorDefeito)
                    {
                        // Built each time from the original claim number rather than from the
                        // previous `nroSg`, so the suffixes never pile up.
                        nroSg = ObterNroSg(itemSg.NroSg.ToString(), defeito.Linha);
                        MontarRecordType10(itemSg, nroSg);
                        MontarRecordType15(empresa, revenda, itemSg, nroSg);
                    }
                    MontarRecordType20(defeito, nroSg, gerarSgPorDefeito);

                    // Record 22 applies only to repair type '1'. It is written only when a
                    // replacement-part row exists for the defect line.
                    if (defeito.TipoReparo == '1')
                    {
                        MontarRecordType22(empresa, revenda, defeito, nroSg, gerarSgPorDefeito);
                    }

                    // Within one defect the records always follow the order 20, 22, 28, 50, 60,
                    // 70.
                    MontarRecordType28(defeito, nroSg, gerarSgPorDefeito);

                    MontarRecordType50(empresa, revenda, defeito, nroSg, gerarSgPorDefeito);

                    MontarRecordType60(empresa, revenda, defeito, nroSg, gerarSgPorDefeito);

                    MontarRecordType70(empresa, revenda, defeito, nroSg, gerarSgPorDefeito);
                }
            }

            // Uses the module built with `DbContext` and the open transaction, so the transmitted
            // mark is undone if any later claim throws.
            new RennotiaSgCapaModulo(DbContext)
                .AtualizarRegistroTransmitido(empresa, revenda, itemSg.NroOs, transaction);
        }

        private string ObterNroSg(string nroSg, int linha)
        {
            // Appends the defect line to the claim number so each defect gets its own claim
            // number. Lines below 10 are padded to two digits: claim 123 gives "12301" for line 1,
            // "12302" for line 2 and "12310" for line 10.
            return nroSg + linha.ToString("00");
        }

        /// <summary>
        /// An empty `nroSg` means the claim's own numeric NroSg goes into NRO_SG. Otherwise the
        /// derived string is used.
        /// </summary>
        private void MontarRecordType10(RennotiaSgCapaModel itemSg, string nroSg = "")
        {
            var nomeRegistro = "RECORD_TYPE_10";

            layout.AddNomeRegistro("RENNOTIA", nomeRegistro);
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("COD_CONCESS")).Value = rennotiaParametro.CodigoConcessaoVega;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NRO_SG")).Value = nroSg.Length > 0 ? nroSg : (object)itemSg.NroSg;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("WHC_FIN")).Value = itemSg.Chassi;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("DTA_REGISTRO")).Value = itemSg.DtaVenda;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("KM")).Value = itemSg.Quilometragem;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("INDICADOR")).Value = itemSg.Indicador;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("DTA_REPARO")).Value = itemSg.DtaReparo;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("VIN")).Value = itemSg.Chassi;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("IND_REP_REGULAR")).Value = itemSg.IndReparoRegular;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NOME_CLIENTE")).Value = new FatClienteModulo().ObterClienteNome(itemSg.Cliente);

            // The client's name is looked up once for each record 10 written, which in per-defect
            // mode means once for each defect.
            rows.AppendLine(layout.RegistroByName(nomeRegistro).Linha);
        }

        /// <summary>
        /// Writes one record 15 for each stored text line of the OS, each with its own sequence. No
        /// line is written when the OS has no texts.
        /// </summary>
        private void MontarRecordType15(int empresa, int revenda, RennotiaSgCapaModel itemSg, string nroSg = "")
        {
            var nomeRegistro = "RECORD_TYPE_15";
            var listaTextoAdicional = new RennotiaSgTextoModulo().ObterListaRennotiaSgTexto(empresa, revenda, itemSg.NroOs);

            foreach (var itemTexto in listaTextoAdicional)
            {
                layout.AddNomeRegistro("RENNOTIA", nomeRegistro);
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("COD_CONCESS")).Value =
                    rennotiaParametro.CodigoConcessaoVega;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NRO_SG")).Value =
                    nroSg.Length > 0 ? nroSg : (object)itemSg.NroSg;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_ADICIONAL")).Value =
                    itemTexto.Sequencia;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("DESC_SG")).Value =
                    itemTexto.Texto;

                rows.AppendLine(layout.RegistroByName(nomeRegistro).Linha);
            }
        }

        /// <summary>
        /// In per-defect mode SEQ_DEFEITO is 1 because each defect stands as its own claim.
        /// IGUAL_SEQ_DEFEITO always keeps the real defect line in both modes.
        /// </summary>
        private void MontarRecordType20(RennotiaSgDefeitoModel defeito, string nroSg, bool gerarSgPorDefeito)
        {
            var nomeRegistro = "RECORD_TYPE_20";

            layout.AddNomeRegistro("RENNOTIA", nomeRegistro);
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("COD_CONCESS")).Value = rennotiaParametro.CodigoConcessaoVega;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NRO_SG")).Value = nroSg;
            if (gerarSgPorDefeito)
            {
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = 1;
            }
            else
            {
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = defeito.Linha;
            }
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("IGUAL_SEQ_DEFEITO")).Value = defeito.Linha;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("TIPO_REPARO")).Value = defeito.TipoReparo;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NUM_DEFEITO")).Value = defeito.Defeito;
            ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("MSG_PRE_DEF")).Value = defeito.MsgPreDef;

            rows.AppendLine(layout.RegistroByName(nomeRegistro).Linha);
        }

        /// <summary>
        /// Looks up the replaced part by OS number and defect line. When none is found, no record
        /// 22 is written for the defect.
        /// </summary>
        private void MontarRecordType22(int empresa, int revenda, RennotiaSgDefeitoModel defeito, string nroSg, bool gerarSgPorDefeito)
        {
            var nomeRegistro = "RECORD_TYPE_22";

            var itemTrocaPeca = new RennotiaSgPecaReposicaoModulo().ObterRegistroRennotiaSgPecaReposicao(
                new RennotiaSgPecaReposicaoBaseModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOs = defeito.NroOs,
                    Linha = defeito.Linha
                });

            if (itemTrocaPeca != null)
            {
                layout.AddNomeRegistro("RENNOTIA", nomeRegistro);
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("COD_CONCESS")).Value = rennotiaParametro.CodigoConcessaoVega;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NRO_SG")).Value = nroSg;
                if (gerarSgPorDefeito)
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = 1;
                }
                else
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = itemTrocaPeca.Linha;
                }
                // For a dealer brand that passes the check against "MB|RENNOTIA", the part
                // description is turned into its coded form through the stock-item lookup.
                // Otherwise the stored description is sent as it is.
                var marcaRevenda = new GerRevendaModulo(empresa, revenda).Marca;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("DESC_PECA")).Value =
                    CNPMarcas.VerificaMarca(marcaRevenda, "MB|RENNOTIA") ?
                    new PecItemEstoqueModulo().ObterSistCodificaoRennotia(empresa, itemTrocaPeca.DescricaoPeca) :
                    itemTrocaPeca.DescricaoPeca;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NOME_CONCESS")).Value = itemTrocaPeca.ConcessTrocou;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("DTA_INSTALACAO")).Value = itemTrocaPeca.DtaInstalacao;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("KM")).Value = itemTrocaPeca.Quilometragem;

                rows.AppendLine(layout.RegistroByName(nomeRegistro).Linha);
            }
        }

        /// <summary>
        /// Splits the defect description into chunks of at most 131 characters and writes one
        /// record 28 per chunk, with SEQ_ADICIONAL counting 1, 2, 3 and so on.
        /// </summary>
        private void MontarRecordType28(RennotiaSgDefeitoModel defeito, string nroSg, bool gerarSgPorDefeito)
        {
            var nomeRegistro = "RECORD_TYPE_28";
            var parcelaDefeito = 1;

            // A description of 131 characters or fewer, an empty one included, gives exactly one
            // record. For 300 characters: truncate(300/131) = 2, and 2*131 = 262 < 300, so there
            // are 3 chunks. For exactly 262 characters there are 2.
            if (defeito.DescricaoDefeito.Length > 131)
            {
                parcelaDefeito = Convert.ToInt32(Math.Truncate(defeito.DescricaoDefeito.Length / 131.0d));

                if (parcelaDefeito * 131 < defeito.DescricaoDefeito.Length)
                {
                    parcelaDefeito++;
                }
            }

            var quantidadeCaracteres = 0;

            for (var i = 1; i <= parcelaDefeito; i++)
            {
                layout.AddNomeRegistro("RENNOTIA", nomeRegistro);
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("COD_CONCESS")).Value =
                    rennotiaParametro.CodigoConcessaoVega;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NRO_SG")).Value = nroSg;
                if (gerarSgPorDefeito)
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = 1;
                }
                else
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = defeito.Linha;
                }
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_ADICIONAL")).Value =
                    i;

                // For a long description this is the part not yet written: with 300 characters it
                // is 300, then 169, then 38, giving chunks of 131, 131 and 38. For a short one it
                // is the whole length, because the single pass starts at offset 0.
                var tamanho = defeito.DescricaoDefeito.Length > 131 ? defeito.DescricaoDefeito.Length - quantidadeCaracteres : defeito.DescricaoDefeito.Length;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("DESC_DEFEITO")).Value =
                    defeito.DescricaoDefeito.Substring(quantidadeCaracteres, tamanho > 131 ? 131 : tamanho);
                quantidadeCaracteres += 131;

                rows.AppendLine(layout.RegistroByName(nomeRegistro).Linha);
            }
        }

        /// <summary>
        /// Writes one record 50 for each service on the defect line. VAL_TOTAL is time times unit
        /// value, passed to `RoundToCNP` with -2; for example 1.5 hours at 80 gives 120 before
        /// rounding. `Servico`, `Tempo` and `Valor` must have values, or `.Value` throws.
        /// </summary>
        private void MontarRecordType50(
            int empresa,
            int revenda,
            RennotiaSgDefeitoModel defeito,
            string nroSg,
            bool gerarSgPorDefeito)
        {
            var nomeRegistro = "RECORD_TYPE_50";

            var listaServicos = new RennotiaSgServicoModulo().ObterRennotiaSgServico(empresa, revenda, defeito.NroOs, defeito.Linha);

            foreach (var item in listaServicos)
            {
                layout.AddNomeRegistro("RENNOTIA", nomeRegistro);
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("COD_CONCESS")).Value = rennotiaParametro.CodigoConcessaoVega;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NRO_SG")).Value = nroSg;
                if (gerarSgPorDefeito)
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = 1;
                }
                else
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = defeito.Linha;
                }
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_ADICIONAL")).Value = item.Sequencia;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NUM_OPERACAO")).Value = new OfiServicoModulo().ObterMaoDeObra(empresa, item.Servico.Value);
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("TEMPO")).Value = item.Tempo;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("VAL_TOTAL")).Value = CNPUtils.RoundToCNP(item.Tempo.Value * (double)item.Valor.Value, -2);

                rows.AppendLine(layout.RegistroByName(nomeRegistro).Linha);
            }
        }

        private void MontarRecordType60(
            int empresa,
            int revenda,
            RennotiaSgDefeitoModel defeito,
            string nroSg,
            bool gerarSgPorDefeito)
        {
            var nomeRegistro = "RECORD_TYPE_60";
            // The brand and the prefix flag are read once per defect, before the loop. The flag is
            // true only when the parameter equals "S".
            var marcaRevenda = new GerRevendaModulo(empresa, revenda).Marca;
            var considerarPrefixoItem = new RENNOTIAParametroModulo().BuscaAtributoParametroRENNOTIA<string>(empresa, revenda, "CONSIDERAR_PREFIXO_ITEM") == "S";

            // Writes one record 60 for each part item on the defect line. NUM_PECA comes from the
            // stock item through the coding lookup, using the brand and the prefix flag.
            // `ItemEstoque` must have a value.
            var listaItens = new RennotiaSgItemModulo().ObterRennotiaSgItem(empresa, revenda, defeito.NroOs, defeito.Linha);

            foreach (var itemTrocaPeca in listaItens)
            {
                layout.AddNomeRegistro("RENNOTIA", nomeRegistro);
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("COD_CONCESS")).Value = rennotiaParametro.CodigoConcessaoVega;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NRO_SG")).Value = nroSg;
                if (gerarSgPorDefeito)
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = 1;
                }
                else
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = defeito.Linha;
                }
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_ADICIONAL")).Value =
                    itemTrocaPeca.Sequencia;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("QUANTIDADE")).Value =
                    itemTrocaPeca.QtdSg;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NUM_PECA")).Value =
                    new PecItemEstoqueModulo().ObterSistCodificaoRennotia(
                        empresa, itemTrocaPeca.ItemEstoque.Value, marcaRevenda,
                        considerarPrefixoItem);
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("PECA_CAUSADORA")).Value =
                    itemTrocaPeca.PecaCausadora;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("VALOR")).Value =
                    itemTrocaPeca.ValUnitario;

                rows.AppendLine(layout.RegistroByName(nomeRegistro).Linha);
            }
        }

        /// <summary>
        /// Writes one record 70 for each additional-cost line of the defect, carrying its sequence
        /// and value. No line is written when there are none.
        /// </summary>
        private void MontarRecordType70(
            int empresa,
            int revenda,
            RennotiaSgDefeitoModel defeito,
            string nroSg,
            bool gerarSgPorDefeito)
        {
            var nomeRegistro = "RECORD_TYPE_70";
            var listaAdicional = new RennotiaSgAdicionalModulo()
                .ObterRennotiaSgAdicional(empresa, revenda, defeito.NroOs, defeito.Linha);

            foreach (var itemAdicional in listaAdicional)
            {
                layout.AddNomeRegistro("RENNOTIA", nomeRegistro);
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("COD_CONCESS")).Value = rennotiaParametro.CodigoConcessaoVega;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("NRO_SG")).Value = nroSg;
                if (gerarSgPorDefeito)
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = 1;
                }
                else
                {
                    ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_DEFEITO")).Value = defeito.Linha;
                }
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("SEQ_ADICIONAL")).Value =
                    itemAdicional.Sequencia;
                ((IFieldRegistro<object>)layout.RegistroByName(nomeRegistro).FieldByName("VALOR")).Value =
                    itemAdicional.Valor;

                rows.AppendLine(layout.RegistroByName(nomeRegistro).Linha);
            }
        }
    }
}
