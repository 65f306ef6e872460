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
    public partial class RennotiaMontaTransmissaoModulo : BaseModulo
    {
        public bool ExportaNFStarClassVendaPecas(StarClassGeracaoModel parametros, FatMovimentoCapaStarClassVendaPecas itemStarClass,bool bPfNfCancelada=false)
        {
            string registro = "STARCLASS_PECAS";
            var itensNota = new FatMovimentoItemModulo().ObterListaNfStarClassVendaPecas(parametros, itemStarClass);
            // With no items nothing is appended, and the false return tells the caller this
            // invoice produced no lines.
            if (!itensNota.Any()) return false;

            bool existeOpComCodigoDeItem = false;
            Double qtdItem = 0;
            Double vlrItem = 0;
            foreach (var item in itensNota)
            {
                // Reset on every item, so after the loop this flag reflects only the last item:
                // MOO items that come before a non-MOO item are summed but the closing MOO line is
                // not written.
                existeOpComCodigoDeItem = false;
                var tipoServico = new OfiPecaOSModulo().ObterTipoServicoFatMovimentoCapaOperacao(itemStarClass.Empresa, itemStarClass.Revenda, item.Codigo, itemStarClass.FatoperacaoOriginal);
                // Commas are stripped from text fields throughout the record.
                layout.RegistroByName(registro).FieldByName("CONTA_CONCESSAO").Value = rennotiaParametro.ContaConcessao.Replace(",", "");
                layout.RegistroByName(registro).FieldByName("NRO_NOTA_FISCAL").Value = itemStarClass.NumeroNotaFiscal.ToString("00000000");
                layout.RegistroByName(registro).FieldByName("CODCIT").Value = ObterCodcit(itemStarClass, item, tipoServico);
                layout.RegistroByName(registro).FieldByName("DTA_EMISSAO").Value = itemStarClass.DtaEntradaSaida;
                // The name is cut to at most 50 characters after commas are removed, so a shorter
                // name is kept whole.
                layout.RegistroByName(registro).FieldByName("NOME").Value = itemStarClass.Nome.Replace(",", "").Substring(0, Math.Min(itemStarClass.Nome.Replace(",", "").Length, 50));
                layout.RegistroByName(registro).FieldByName("FISJUR").Value = itemStarClass.Fisjur.ToString().Replace(",", "");
                layout.RegistroByName(registro).FieldByName("CPF_CGC").Value = ObterCpfCgc(itemStarClass.Fisjur, itemStarClass.CpfCgc).Replace(",", "");
                layout.RegistroByName(registro).FieldByName("CEP").Value = itemStarClass.Cep.GetValueOrDefault().ToString("00000000");
                layout.RegistroByName(registro).FieldByName("CIDADE").Value = itemStarClass.Municipio.Replace(",", "");
                layout.RegistroByName(registro).FieldByName("ESTADO").Value = itemStarClass.Uf.Replace(",", "");
                layout.RegistroByName(registro).FieldByName("DDD").Value = itemStarClass.DddTelefone.GetValueOrDefault().ToString("000");
                layout.RegistroByName(registro).FieldByName("TELEFONE").Value = ObterTelefone(itemStarClass.Telefone);
                // When TipoOs is "0" the vehicle fields are left blank; otherwise the item's own
                // vehicle data is written.
                layout.RegistroByName(registro).FieldByName("CHASSI").Value = itemStarClass.TipoOs == "0" ? "" : item.Chassi;
                layout.RegistroByName(registro).FieldByName("MODELO").Value = itemStarClass.TipoOs == "0" ? "" : item.Modelo;
                layout.RegistroByName(registro).FieldByName("ANO_MODELO").Value = itemStarClass.TipoOs == "0" ? "" : item.AnoModelo.ToString("0000");
                // The plate keeps its first three characters and characters 5 to 8, dropping the
                // character at index 4; this needs a plate of at least 8 characters.
                layout.RegistroByName(registro).FieldByName("PLACA").Value = itemStarClass.TipoOs == "0" ? "" : item.Placa[..3] + item.Placa[4..8];
                layout.RegistroByName(registro).FieldByName("CODIGO_PECA").Value = ObterCodigoPeca(rennotiaParametro.ConsiderarPrefixoItem, item);
                layout.RegistroByName(registro).FieldByName("QUANTIDADE").Value = item.Quantidade;
                layout.RegistroByName(registro).FieldByName("VAL_LIQUIDO").Value = ObterValLiquido(bPfNfCancelada, item);
                layout.RegistroByName(registro).FieldByName("CODIGO_VENDEDOR").Value = item.Vendedor;
                layout.RegistroByName(registro).FieldByName("CLASSIFICACAO_PECA").Value = item.ClassificacaoPeca;
                layout.RegistroByName(registro).FieldByName("DESCRICAO_PECA").Value = item.DescricaoPeca;
                layout.RegistroByName(registro).FieldByName("CANAL_VENDA").Value = ObterCanalVenda(itemStarClass, item, tipoServico);
                layout.RegistroByName(registro).FieldByName("CIDADE_IBGE").Value = itemStarClass.CodigoIbge;

                // Items whose part code comes out as "MOO" are not written one per line; their
                // quantity and net value are summed and emitted once, after the loop, as the last
                // line for this invoice.
                if (layout.RegistroByName(registro).FieldByName("CODIGO_PECA").Value == "MOO")
                {
                    existeOpComCodigoDeItem = true;
                    qtdItem                 += layout.RegistroByName(registro).FieldByName("QUANTIDADE").Value;
                    vlrItem                 += layout.RegistroByName(registro).FieldByName("VAL_LIQUIDO").Value;
                }

                // Adicionar as linhas escrita no cabeçalho (Rows), exceto os registro que contém código MOO
                if (!existeOpComCodigoDeItem)
                {
                    string linha = layout.RegistroByName(registro).Linha;
                    // The last character of the assembled record is dropped before the line is
                    // appended.
                    rows.AppendLine(linha[..^1]);
                }
            }

            // Caso exista código = MOO, montar o registro código MOO como último do grupo.
            if (existeOpComCodigoDeItem)
            {
                // The closing MOO line reuses whatever the other fields hold from the last item
                // processed and overrides only quantity and net value with the totals; for
                // example, MOO items of 1.5 and 2 hours worth 100 and 80 give one line with
                // quantity 3.5 and value 180.
                layout.RegistroByName(registro).FieldByName("QUANTIDADE").Value   = qtdItem;
                layout.RegistroByName(registro).FieldByName("VAL_LIQUIDO").Value  = vlrItem;
                string linha = layout.RegistroByName(registro).Linha;
                rows.AppendLine(linha[..^1]);
            }

            return true;

            string ObterCodigoPeca(char considerarPrefixoItem, NfStarClassVendaPecasModel item)
            {
                if (considerarPrefixoItem == 'S')
                    return ObterConsiderandoPrefixoItem(item);

                return ObterPadrao(item);
            }

            // When Identificacao is not 79 and the subtype is not 'D', the item's identification
            // is used; otherwise the service type is used, and "BALCAO" when there is none.
            string ObterCodcit(FatMovimentoCapaStarClassVendaPecas q, NfStarClassVendaPecasModel item, string tipoServico)
            {
                if ((int?)q.Identificacao != 79 && q.SubtipoTransacao != 'D')
                    return item.Identificacao.Replace(",", "");

                return string.IsNullOrEmpty(tipoServico) ? "BALCAO" : tipoServico;
            }

            string ObterTelefone(long? telefone)
            {
                // Missing phone numbers become zero; the value is padded to at least 8 digits, and
                // only the first 8 characters are kept, so 12345 becomes "00012345".
                string numero = telefone.GetValueOrDefault().ToString("00000000");
                return numero[..4] + numero[4..8];
            }

            // A cancelled invoice always reports zero; an 'E' item with subtype 'D' reports its
            // value negated. ValLiquido must have a value otherwise.
            decimal ObterValLiquido(bool z, NfStarClassVendaPecasModel item)
            {
                if (z) return decimal.Zero;

                if (item.Tipo == 'E' && item.SubtipoTransacao == 'D')
                    return item.ValLiquido.Value * -1;

                return item.ValLiquido.Value;
            }

            string ObterCanalVenda(FatMovimentoCapaStarClassVendaPecas bf, NfStarClassVendaPecasModel item, string tipoServico)
            {
                // Classification '7' always maps to "PNEUS", before any other rule is checked.
                if (item.ClassificacaoPeca == '7')
                    return "PNEUS";

                if (bf.TipoOs == "0")
                    return item.Identificacao;

                // "BALCAO" only when both the service type and the identification are empty;
                // otherwise "OFICIN".
                return string.IsNullOrEmpty(tipoServico) && string.IsNullOrEmpty(item.Identificacao) ? "BALCAO" : "OFICIN";
            }

            string ObterConsiderandoPrefixoItem(NfStarClassVendaPecasModel item)
            {
                // An "MB" prefix is removed by keeping characters 2 to 19, so the part code must
                // be at least 20 characters long for that slice.
                if (item.CodigoPeca[..2] == "MB")
                    return item.CodigoPeca[2..20].Trim();
                return item.CodigoPeca.Trim();
            }

            string ObterPadrao(NfStarClassVendaPecasModel item)
            {
                // With an "MB" prefix but no MB coding the prefix is dropped; with a coding
                // present the full code is kept and the coding rules below apply.
                if (item.CodigoPeca[..2] == "MB")
                    if (item.CodificacaoMb is null)
                        return item.CodigoPeca[2..20].Trim();
                if (item.CodificacaoMb is null)
                    return item.CodigoPeca.Trim();
                if (item.CodificacaoMb == 'A')
                    return ObterCodificacaoMbAlternado(item);
                // Any coding other than 'A' is written directly in front of the trimmed part code.
                return item.CodificacaoMb.ToString().Trim()+item.CodigoPeca.Trim();
            }

            string ObterCodificacaoMbAlternado(NfStarClassVendaPecasModel item)
            {
                // Codes longer than 10 characters keep their untrimmed text; shorter ones are
                // right-aligned and zero-padded to 10 characters, so "1234" becomes "A
                // 0000001234".
                if (item.CodigoPeca.Trim().Length > 10)
                    return $"A  {item.CodigoPeca}";

                return $"A  {Utils.CNPComponentes.CNPUtils.FormataCampo(item.CodigoPeca.Trim(), 10, AlinhamentoEnum.Direita, "0")}";
            }
        }

        private static string ObterCpfCgc(char fisjur, string cpfCgc)
        {
            // Only individuals ('F') are left-padded with zeros to 11 digits, so "1234567890"
            // becomes "01234567890"; any other value passes through unchanged.
            if (fisjur != 'F') return cpfCgc;
            var cpfLength = cpfCgc.Length;
            var lengthTotal = 11 - cpfLength;
            var preenchimento = new string('0', lengthTotal);
            return preenchimento + cpfCgc;
        }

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

            // If the B2B XML step fails, no file is built and the log filled so far is returned.
            if (!GerarXmlB2B(empresa, revenda, listaRecompra))
            {
                return logExecucao;
            }


            SetRennotiaParametro(empresa, revenda);
            // The first call only reads the next file name; the name counter is advanced near the
            // end of the transaction, after the file has been built.
            string nomeArquivo = rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, false, false);

            layout.FromDb("RENNOTIA", new[] { registro, registroFinal });

            layout.RegistroByName(registro).FieldByName("CGC_REVENDA").Value = gerRevendaModulo.ObterCampo<string>(empresa, revenda, "CNPJ");
            layout.RegistroByName(registro).FieldByName("DTA_MOVIMENTO").Value = DateTime.Now;
            layout.RegistroByName(registro).FieldByName("HORA_MOVIMENTO").Value = DateTime.Now;
            // The header line is appended before the transaction begins and is not counted in
            // contador.
            rows.AppendLine(layout.RegistroByName(registro).Linha);

            var transaction = DbContext.IniciaTransacao();
            try
            {
                var contador = 0;
                foreach (RennotiaRecompraTransmissaoModel row in listaRecompra)
                {
                    GerarExportacaoNfRecompra(row, transaction, ref contador);
                }


                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel
                {
                    Registro = "RECPEC",
                    Descricao = "Recompra de Peças",
                    Data = DateTime.Now,
                    Transmitidos = listaRecompra.Count.ToString()
                });

                // The total adds 2 for the header and trailer lines to the invoice and item lines
                // counted in contador.
                layout.RegistroByName(registroFinal).FieldByName("TOTALREGISTROS").Value = contador + 2;
                rows.AppendLine(layout.RegistroByName(registroFinal).Linha);

                AdicionaArquivoControle(empresa, revenda, "RECOMPRA", nomeArquivo);

                logExecucao.Arquivo = ObterArquivoBase64();
                logExecucao.NomeArquivo = nomeArquivo;

                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel
                {
                    Registro = "RECPEC",
                    Descricao = $"Arquivo: {nomeArquivo}",
                });

                rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, true, false);

                // Marking the invoices as transmitted, the control-file entry and the file-name
                // advance all commit together; any exception rolls them all back and is rethrown.
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            return logExecucao;
        }
        /// <summary>
        /// For each invoice this writes one AE1 line, then an AE2 and an AE4 line per item, adding
        /// one to contador for every line written, and marks the invoice 'T' inside the caller's
        /// transaction.
        /// </summary>
        private void GerarExportacaoNfRecompra(RennotiaRecompraTransmissaoModel itemRecompra, IDbTransaction transaction, ref int contador)
        {
            const string layoutRegistroALinha1 = "RECPEC_LINHA_AE1";
            const string layoutRegistroALinha2 = "RECPEC_LINHA_AE2";
            const string layoutRegistroALinha4 = "RECPEC_LINHA_AE4";
            bool primeiraAe1 = true;

            // The item count in AE1 comes from a separate query, so it can differ from the number
            // of buyback items that get written.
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
                    // Only the first three characters of the first item's CFOP are written.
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
                // Quantities below 100 give "01", 100 to 999 give "02", and 1000 and above give
                // "03"; for example, 250 gives "02".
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

                // When the code starts with "MB" in either case, the prefix is replaced by Sistema
                // and 18 characters are kept, so the code must be at least 20 characters long.
                if (itemRecompraRennotia.CodItem.Substring(0, 2) == ("MB") || itemRecompraRennotia.CodItem.Substring(0, 2) == ("mb"))
                {
                    layout.RegistroByName(layoutRegistroALinha2).FieldByName("COD_ITEM").Value = itemRecompraRennotia.Sistema.ToString() + itemRecompraRennotia.CodItem.Substring(2, 18);
                }
                else
                {
                    layout.RegistroByName(layoutRegistroALinha2).FieldByName("COD_ITEM").Value = itemRecompraRennotia.Sistema.ToString() + itemRecompraRennotia.CodItem;
                    
                    // With CONSIDERAR_PREFIXO_ITEM set to "S", the code is written without the
                    // Sistema prefix; this setting is read from the parameters again for every
                    // item.
                    if (new RENNOTIAParametroModulo().BuscaAtributoParametroRENNOTIA<string>(itemRecompra.Empresa, itemRecompra.Revenda, "CONSIDERAR_PREFIXO_ITEM") == "S")
                    {
                        layout.RegistroByName(layoutRegistroALinha2).FieldByName("COD_ITEM").Value = itemRecompraRennotia.CodItem;
                    }
                }

                Sequenciaitem++;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("SEQUENCIA_ITEM").Value = Sequenciaitem;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("QTD_ITENS").Value = itemRecompraRennotia.Quantidade;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("UNIDADE_MEDIDA").Value = unidadeMedida;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("POSICAO_FISCAL").Value = itemRecompraRennotia.Posicao;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("ALIQUOTA_IPI").Value = itemRecompraRennotia.Ipi;
                layout.RegistroByName(layoutRegistroALinha2).FieldByName("VLR_ITEM").Value = itemRecompraRennotia.VlrItem;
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

            // The invoice is marked 'T' even when it has no buyback items and no lines were
            // written for it.
            new RennotiaRecompraModulo(DbContext).AtualizarSituacaodoItem(retornoRequestModel, 'T', transaction);
        }
    }
}
