using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Extensions;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The plain-text romaneio (pick-up or return slip) for an ordinary printer: pages of monospaced text, each given
    /// as Base64 of its UTF-8 bytes, as PecRomaneioModulo writes them to the print file and GerarPDF reads them back.
    /// </summary>
    public class RelatorioRomaneioModulo
    {
        /// <summary>
        /// Item lines per page; the header and footer take the rest of an A4 page in Courier 10.
        /// </summary>
        private const int ItensPorPagina = 40;

        private const string Separador = "--------------------------------------------------------------------------------";

        /// <summary>
        /// One page per ItensPorPagina items (at least one page), each with the romaneio header, the page number and
        /// its item lines (location, quantity, item code, description, unit); the last page ends with the
        /// observation, the barcode text (contact and romaneio, nine digits each) and the signature lines.
        /// </summary>
        public List<string> GeraRomaneio(PecIdentificadorRomaneioModel identificador, PecDadosRomaneioModel dadosRomaneio, List<PecItensRomaneioModel> itensRomaneio, bool reimpressao)
        {
            const string A = "\r\n";
            itensRomaneio ??= new List<PecItensRomaneioModel>();

            string tipo = dadosRomaneio.TipoTransacaoRomaneio == 'R'
                ? (reimpressao ? "REEMISSÃO RETIRADA" : "EMISSÃO RETIRADA")
                : (reimpressao ? "REEMISSÃO DEVOLUÇÃO" : "EMISSÃO DEVOLUÇÃO");

            int totalPaginas = Math.Max(1, (itensRomaneio.Count + ItensPorPagina - 1) / ItensPorPagina);
            var paginas = new List<string>();

            for (int pagina = 1; pagina <= totalPaginas; pagina++)
            {
                var texto = new StringBuilder();

                texto.Append($"ROMANEIO {dadosRomaneio.Romaneio}".AjustaTamanho(40) + $"{tipo}".AjustaTamanho(28) + $"Pág. {pagina}/{totalPaginas}" + A);
                texto.Append(Separador + A);
                texto.Append($"Empresa/Revenda: {identificador.Empresa}/{identificador.Revenda}".AjustaTamanho(40) + $"Contato: {dadosRomaneio.Contato}" + A);
                texto.Append("Cliente........: " + $"{dadosRomaneio.Cliente} - {dadosRomaneio.Nome}".AjustaTamanho(63) + A);
                texto.Append("Requisitante...: " + (dadosRomaneio.Requisitante ?? "").AjustaTamanho(23) + "Data/Hora: " + (dadosRomaneio.DtaRequisicao ?? identificador.DtaRequisicao ?? DateTime.Now).ToString("dd/MM/yyyy HH:mm") + A);
                texto.Append("Departamento...: " + (dadosRomaneio.NomeAbreviadoDepartamento ?? "").AjustaTamanho(23) + "Transp...: " + (dadosRomaneio.NomeTransportadora ?? "").AjustaTamanho(29) + A);

                if (dadosRomaneio.NumeroOS > 0)
                {
                    texto.Append("O.S...........: " + dadosRomaneio.NumeroOS.ToString().AjustaTamanho(24) + "Mecânico.: " + (dadosRomaneio.Mecanico ?? "").AjustaTamanho(29) + A);
                    texto.Append("Veículo........: " + $"{dadosRomaneio.ModeloVeiculo} {dadosRomaneio.AnoFabricacao}/{dadosRomaneio.AnoModelo}".AjustaTamanho(63) + A);
                }

                texto.Append("Qt Itens.......: " + itensRomaneio.Count.ToString("0000").AjustaTamanho(23) + "Sequência: " + (dadosRomaneio.OrdemImpressao ?? 1) + A);
                texto.Append(Separador + A);
                texto.Append("Locação".AjustaTamanho(16) + "Qtde".AjustaTamanho(10) + "Item".AjustaTamanho(22) + "Descrição".AjustaTamanho(28) + "Un" + A);
                texto.Append(Separador + A);

                foreach (PecItensRomaneioModel item in itensRomaneio.Skip((pagina - 1) * ItensPorPagina).Take(ItensPorPagina))
                {
                    texto.Append((item.Locacao ?? "").AjustaTamanho(16) +
                                 item.Quantidade.ToString("0.###").AjustaTamanho(10) +
                                 (item.ItemEdicao ?? item.ItemEstoquePub ?? "").AjustaTamanho(22) +
                                 (item.DescricaoItemEstoque ?? "").AjustaTamanho(28) +
                                 (item.UnidadeMedida ?? "") + A);
                }

                if (pagina == totalPaginas)
                {
                    texto.Append(Separador + A);
                    texto.Append("Observações: " + (dadosRomaneio.Observacao ?? "") + A + A);
                    texto.Append($"***{dadosRomaneio.Contato:000000000}{dadosRomaneio.Romaneio:000000000}***" + A + A);
                    texto.Append("Separador: ____________________          Recebido: ____________________" + A);
                }

                paginas.Add(Convert.ToBase64String(Encoding.UTF8.GetBytes(texto.ToString())));
            }

            return paginas;
        }
    }
}
