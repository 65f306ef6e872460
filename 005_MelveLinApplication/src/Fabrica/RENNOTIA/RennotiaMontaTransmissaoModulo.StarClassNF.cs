/*
 * Builds the StarClass parts-sale lines for one invoice. It loads the invoice's items, fills the
 * STARCLASS_PECAS record of the shared layout once per item and appends each finished line to
 * rows. Items whose part code resolves to MOO are not written one by one; their quantities and net
 * values are summed and written as a single closing line. Local helpers derive the part code, the
 * CODCIT and sales-channel fields, the phone and the signed net value, and a static helper pads a
 * person's CPF. The method returns false and writes nothing when the invoice has no items.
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
    public partial class RennotiaMontaTransmissaoModulo : BaseModulo
    {
        /// <summary>
        /// Setting bPfNfCancelada to true writes every line with a net value of zero; parametros
        /// and itemStarClass select the items and supply the header fields repeated on each line.
        /// </summary>
        public bool ExportaNFStarClassVendaPecas(StarClassGeracaoModel parametros, FatMovimentoCapaStarClassVendaPecas itemStarClass,bool bPfNfCancelada=false)
        {
            string registro = "STARCLASS_PECAS";
            var itensNota = new FatMovimentoItemModulo().ObterListaNfStarClassVendaPecas(parametros, itemStarClass);
            if (!itensNota.Any()) return false;

            bool existeOpComCodigoDeItem = false;
            Double qtdItem = 0;
            Double vlrItem = 0;
            // MOO items are taken last (OrderBy keeps the order of the others), so the closing MOO
            // line carries the fields of the last MOO item and not those of a part.
            foreach (var item in itensNota.OrderBy(x => ObterCodigoPeca(rennotiaParametro.ConsiderarPrefixoItem, x) == "MOO"))
            {
                // Tracks whether the current item is a MOO item; the invoice-wide flag stays set
                // once any MOO item has been seen, so the closing MOO line is always written.
                bool itemComCodigoMoo = false;
                // The service type is looked up per item from its code and the original operation,
                // and it feeds both CODCIT and CANAL_VENDA.
                var tipoServico = new OfiPecaOSModulo().ObterTipoServicoFatMovimentoCapaOperacao(itemStarClass.Empresa, itemStarClass.Revenda, item.Codigo, itemStarClass.FatoperacaoOriginal);
                // The same record object is filled for every item; every field below is set on
                // each pass, so no value from the previous item reaches a written line.
                layout.RegistroByName(registro).FieldByName("CONTA_CONCESSAO").Value = rennotiaParametro.ContaConcessao.Replace(",", "");
                layout.RegistroByName(registro).FieldByName("NRO_NOTA_FISCAL").Value = itemStarClass.NumeroNotaFiscal.ToString("00000000");
                layout.RegistroByName(registro).FieldByName("CODCIT").Value = ObterCodcit(itemStarClass, item, tipoServico);
                layout.RegistroByName(registro).FieldByName("DTA_EMISSAO").Value = itemStarClass.DtaEntradaSaida;
                // Commas are stripped and the name is cut to at most 50 characters, with the
                // length taken after stripping.
                layout.RegistroByName(registro).FieldByName("NOME").Value = itemStarClass.Nome.Replace(",", "").Substring(0, Math.Min(itemStarClass.Nome.Replace(",", "").Length, 50));
                layout.RegistroByName(registro).FieldByName("FISJUR").Value = itemStarClass.Fisjur.ToString().Replace(",", "");
                layout.RegistroByName(registro).FieldByName("CPF_CGC").Value = ObterCpfCgc(itemStarClass.Fisjur, itemStarClass.CpfCgc).Replace(",", "");
                layout.RegistroByName(registro).FieldByName("CEP").Value = itemStarClass.Cep.GetValueOrDefault().ToString("00000000");
                layout.RegistroByName(registro).FieldByName("CIDADE").Value = itemStarClass.Municipio.Replace(",", "");
                layout.RegistroByName(registro).FieldByName("ESTADO").Value = itemStarClass.Uf.Replace(",", "");
                layout.RegistroByName(registro).FieldByName("DDD").Value = itemStarClass.DddTelefone.GetValueOrDefault().ToString("000");
                layout.RegistroByName(registro).FieldByName("TELEFONE").Value = ObterTelefone(itemStarClass.Telefone);
                // When TipoOs is "0", the four vehicle fields are left empty.
                layout.RegistroByName(registro).FieldByName("CHASSI").Value = itemStarClass.TipoOs == "0" ? "" : item.Chassi;
                layout.RegistroByName(registro).FieldByName("MODELO").Value = itemStarClass.TipoOs == "0" ? "" : item.Modelo;
                layout.RegistroByName(registro).FieldByName("ANO_MODELO").Value = itemStarClass.TipoOs == "0" ? "" : item.AnoModelo.ToString("0000");
                // Drops the character at index 3 and keeps seven characters, so "ABC-1234" becomes
                // "ABC1234"; the plate needs at least eight characters here.
                layout.RegistroByName(registro).FieldByName("PLACA").Value = itemStarClass.TipoOs == "0" ? "" : item.Placa[..3] + item.Placa[4..8];
                layout.RegistroByName(registro).FieldByName("CODIGO_PECA").Value = ObterCodigoPeca(rennotiaParametro.ConsiderarPrefixoItem, item);
                layout.RegistroByName(registro).FieldByName("QUANTIDADE").Value = item.Quantidade;
                layout.RegistroByName(registro).FieldByName("VAL_LIQUIDO").Value = ObterValLiquido(bPfNfCancelada, item);
                layout.RegistroByName(registro).FieldByName("CODIGO_VENDEDOR").Value = item.Vendedor;
                layout.RegistroByName(registro).FieldByName("CLASSIFICACAO_PECA").Value = item.ClassificacaoPeca;
                layout.RegistroByName(registro).FieldByName("DESCRICAO_PECA").Value = item.DescricaoPeca;
                layout.RegistroByName(registro).FieldByName("CANAL_VENDA").Value = ObterCanalVenda(itemStarClass, item, tipoServico);
                layout.RegistroByName(registro).FieldByName("CIDADE_IBGE").Value = itemStarClass.CodigoIbge;

                // The test reads back the code derived by ObterCodigoPeca, so prefix and MB
                // handling decide whether an item counts as MOO.
                if (layout.RegistroByName(registro).FieldByName("CODIGO_PECA").Value == "MOO")
                {
                    existeOpComCodigoDeItem = true;
                    itemComCodigoMoo = true;
                    qtdItem                 += layout.RegistroByName(registro).FieldByName("QUANTIDADE").Value;
                    vlrItem                 += layout.RegistroByName(registro).FieldByName("VAL_LIQUIDO").Value;
                }

                // Adicionar as linhas escrita no cabeçalho (Rows), exceto os registro que contém código MOO
                if (!itemComCodigoMoo)
                {
                    string linha = layout.RegistroByName(registro).Linha;
                    // The last character of the generated line is cut off before it is appended.
                    rows.AppendLine(linha[..^1]);
                }
            }

            // Caso exista código = MOO, montar o registro código MOO como último do grupo.
            if (existeOpComCodigoDeItem)
            {
                // The closing MOO line reuses whatever the fields hold from the last MOO item
                // processed (its part code is MOO, as MOO items come last) and overrides quantity
                // and net value with the totals; for example, MOO items of 1.5 and 2 hours worth
                // 100 and 80 give one line with quantity 3.5 and value 180.
                layout.RegistroByName(registro).FieldByName("QUANTIDADE").Value   = qtdItem;
                layout.RegistroByName(registro).FieldByName("VAL_LIQUIDO").Value  = vlrItem;
                string linha = layout.RegistroByName(registro).Linha;
                rows.AppendLine(linha[..^1]);
            }

            return true;

            // A ConsiderarPrefixoItem of 'S' only strips an MB prefix; any other value applies the
            // CodificacaoMb rules.
            string ObterCodigoPeca(char considerarPrefixoItem, NfStarClassVendaPecasModel item)
            {
                if (considerarPrefixoItem == 'S')
                    return ObterConsiderandoPrefixoItem(item);

                return ObterPadrao(item);
            }

            string ObterCodcit(FatMovimentoCapaStarClassVendaPecas q, NfStarClassVendaPecasModel item, string tipoServico)
            {
                // The item's own identification, without commas, is used unless the invoice
                // identification is 79 or its subtype is 'D'; in those cases the service type is
                // used, falling back to "BALCAO" when it is empty.
                if ((int?)q.Identificacao != 79 && q.SubtipoTransacao != 'D')
                    return item.Identificacao.Replace(",", "");

                return string.IsNullOrEmpty(tipoServico) ? "BALCAO" : tipoServico;
            }

            string ObterTelefone(long? telefone)
            {
                // Zero-pads to eight digits and keeps the first eight, so 1234567 gives "01234567"
                // and a nine-digit 912345678 gives "91234567".
                string numero = telefone.GetValueOrDefault().ToString("00000000");
                return numero[..4] + numero[4..8];
            }

            decimal ObterValLiquido(bool z, NfStarClassVendaPecasModel item)
            {
                // A cancelled invoice reports zero; an entry ('E') with subtype 'D' reports the
                // value negated, so 50 becomes -50.
                if (z) return decimal.Zero;

                if (item.Tipo == 'E' && item.SubtipoTransacao == 'D')
                    return item.ValLiquido.Value * -1;

                return item.ValLiquido.Value;
            }

            string ObterCanalVenda(FatMovimentoCapaStarClassVendaPecas bf, NfStarClassVendaPecasModel item, string tipoServico)
            {
                // Classification '7' is always PNEUS. Otherwise a TipoOs of "0" reports the item
                // identification, and any other TipoOs reports BALCAO only when both the service
                // type and the identification are empty, else OFICIN.
                if (item.ClassificacaoPeca == '7')
                    return "PNEUS";

                if (bf.TipoOs == "0")
                    return item.Identificacao;

                return string.IsNullOrEmpty(tipoServico) && string.IsNullOrEmpty(item.Identificacao) ? "BALCAO" : "OFICIN";
            }

            string ObterConsiderandoPrefixoItem(NfStarClassVendaPecasModel item)
            {
                // An MB-prefixed code keeps characters 2 to 19, trimmed, so such a code must be at
                // least 20 characters long.
                if (item.CodigoPeca[..2] == "MB")
                    return item.CodigoPeca[2..20].Trim();
                return item.CodigoPeca.Trim();
            }

            string ObterPadrao(NfStarClassVendaPecasModel item)
            {
                // The MB prefix is removed only when CodificacaoMb is null; with a CodificacaoMb
                // set, the code keeps MB and falls through to the checks below.
                if (item.CodigoPeca[..2] == "MB")
                    if (item.CodificacaoMb is null)
                        return item.CodigoPeca[2..20].Trim();
                if (item.CodificacaoMb is null)
                    return item.CodigoPeca.Trim();
                if (item.CodificacaoMb == 'A')
                    return ObterCodificacaoMbAlternado(item);
                // Any other CodificacaoMb is prefixed to the trimmed code, so 'B' and "123 " give
                // "B123".
                return item.CodificacaoMb.ToString().Trim()+item.CodigoPeca.Trim();
            }

            string ObterCodificacaoMbAlternado(NfStarClassVendaPecasModel item)
            {
                // Codes longer than ten characters after trimming are appended untrimmed; shorter
                // ones are trimmed and passed to FormataCampo with width 10, right alignment and
                // "0" as fill. Both forms follow "A" and two spaces.
                if (item.CodigoPeca.Trim().Length > 10)
                    return $"A  {item.CodigoPeca}";

                return $"A  {Utils.CNPComponentes.CNPUtils.FormataCampo(item.CodigoPeca.Trim(), 10, AlinhamentoEnum.Direita, "0")}";
            }
        }

        /// <summary>
        /// Only a person ('F') is changed: the CPF is left-padded with zeros to eleven characters,
        /// so "1234567890" becomes "01234567890". A value longer than eleven makes the pad count
        /// negative, and new string then throws. Any other fisjur returns cpfCgc unchanged.
        /// </summary>
        private static string ObterCpfCgc(char fisjur, string cpfCgc)
        {
            if (fisjur != 'F') return cpfCgc;
            var cpfLength = cpfCgc.Length;
            var lengthTotal = 11 - cpfLength;
            var preenchimento = new string('0', lengthTotal);
            return preenchimento + cpfCgc;
        }
    }
}
