/*
 * Builds the plain-text romaneio slip for a Bematech printer as one string, with CRLF line breaks.
 * A header template and an item-line template hold placeholders, and these are filled for each
 * copy. Every copy repeats the header, all items and a code made of the contact and romaneio
 * numbers, padded and enclosed in asterisks.
 */
using System;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using System.Collections.Generic;
using MelveLin.Utils.Extensions;

namespace MelveLin.Pecas.Modulos
{
    public class PecImprimeBematechModulo
    {
        public static string ImprimeBematech(PecDadosRomaneioModel dadosRomaneio,
            List<PecItensRomaneioModel> itensRomaneio, GerImpressoraModel configuracaoImpressora, bool reimpressao)
        {
            string A = "\r\n";
            string impressao = "";
            var cabecalho = "";

            // 'R' gives a pickup heading. Any other transaction type gets the return heading, and
            // reimpressao picks the reissue wording.
            if (dadosRomaneio.TipoTransacaoRomaneio == 'R')
                cabecalho = reimpressao
                          ? "Reemissão Retirada"
                          : "Emissão Retirada";
            else
                cabecalho = reimpressao
                          ? "Reemissão Devolução"
                          : "Emissão Devolução";

            // (NRO_VIA) stays in the template and is replaced for each copy. A null request date
            // prints the current time, and a null print order prints 1.
            string DadosImpressaoBematech =
                $"Contato..: {dadosRomaneio.Contato}  Romaneio.: {dadosRomaneio.Romaneio.ToString("0")} " + A +
                "Cliente..: " + dadosRomaneio.Nome.AjustaTamanho(37) + A +
                "Requis...: " + dadosRomaneio.Requisitante.AjustaTamanho(37) + A +
                "Data/Hora: " + (dadosRomaneio.DtaRequisicao ?? DateTime.Now).ToString().AjustaTamanho(19) + A +
                "Depto....: " + dadosRomaneio.NomeAbreviadoDepartamento + "     Transp...: " + dadosRomaneio.NomeTransportadora.AjustaTamanho(15) + "  " + A +
                "Qt Itens.: " + itensRomaneio.Count.ToString("0000") + "     " + A +
                "Tipo Rom.: " + cabecalho + "  " + A +
                "Nro Via..: (NRO_VIA)" + A +
                "Sequência: " + (dadosRomaneio.OrdemImpressao ?? 1).ToString() + " " + A +
                "Observações: " + A +
                dadosRomaneio.Observacao.AjustaTamanho(40) + A +
                "Separador : _______  Recebido: ___________" + A +
                "------------------------------------------" + A +
                "Locação           Qtd Item       Descrição" + A;

            string DadosItensBematech =
                "(LOCACAO_PRI)(QUANTIDADE_ITEM)(CODIGO_ITEM)(DESCRICAO)" + A;

            // Both numbers are padded to nine digits. Contato 123 and romaneio 45 give
            // ***000000123000000045***.
            string strcontato = dadosRomaneio.Contato.ToString("000000000");
            string strRomaneio = dadosRomaneio.Romaneio.ToString("000000000");

            string codigobarras = $"***{strcontato + strRomaneio}***";

            // One copy per configured via. A count of zero or less returns an empty string.
            for (int nroVia = 1; nroVia <= configuracaoImpressora.NroViasRomaneio; nroVia++)
            {
                impressao += A + " " + A;
                impressao += DadosImpressaoBematech.Replace("(NRO_VIA)", nroVia.ToString()) + A;
                foreach (PecItensRomaneioModel dadosIR in itensRomaneio)
                {
                    string linhaItens = DadosItensBematech.Replace("(LOCACAO_PRI)", dadosIR.Locacao.AjustaTamanho(16)); ;
                    linhaItens = linhaItens.Replace("(QUANTIDADE_ITEM)", dadosIR.Quantidade.ToString("0").AjustaTamanho(4));

                    // Codes longer than 14 characters get 20 columns, and the description drops to
                    // 10. Code plus description take 30 columns in either branch. A null
                    // ItemEdicao throws here.
                    if (dadosIR.ItemEdicao.Length > 14)
                    {
                        linhaItens = linhaItens.Replace("(CODIGO_ITEM)", dadosIR.ItemEdicao.AjustaTamanho(20));
                        linhaItens = linhaItens.Replace("(DESCRICAO)", dadosIR.DescricaoItemEstoque.AjustaTamanho(10));
                    }
                    else
                    {
                        linhaItens = linhaItens.Replace("(CODIGO_ITEM)", dadosIR.ItemEdicao.AjustaTamanho(14));
                        linhaItens = linhaItens.Replace("(DESCRICAO)", dadosIR.DescricaoItemEstoque.AjustaTamanho(16));
                    }

                    impressao += linhaItens + A;
                }
                impressao += A + " " + A + codigobarras + A + A + " " + A;
            }


            return impressao;
        }
    }
}
