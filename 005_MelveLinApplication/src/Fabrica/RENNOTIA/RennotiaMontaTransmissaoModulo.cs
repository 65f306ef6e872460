/*
 * Builds RENNOTIA transmission files and checks the filters used to pick their source records. The
 * parts-order path writes one text entry per order into an in-memory zip and returns it as base64.
 * The warranty path writes one flat file and also returns it as base64. The generators share the
 * layout, rows, logExecucao and rennotiaParametro fields: each helper fills a layout record and
 * appends its line to rows, and an opening record and a closing record bracket those lines.
 * Database updates run in one transaction that is committed only after the output is built; on any
 * exception it is rolled back and the exception is rethrown.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DTO = MelveLin.DTO.Models;


namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public partial class RennotiaMontaTransmissaoModulo : BaseModulo
    {
        /// <summary>
        /// Writes each order as an opening line carrying the CNPJ, one item line per stock item, up
        /// to three observation lines, and a closing line with the record count. For example, 3
        /// items and 2 observation lines leave nroContador at 5, so TOTALREGISTROS is 7.
        /// </summary>
        public LogExecucaoMontagemArquivoTransmissaoResult ObterExecucaoPedidoPecas(int empresa, int revenda, ParametrosExecucaoPedidoPecas parametrosExecucaoPedidoPecas)
        {
            string registroInicio = "PED_LINHA_INICIO";
            string registroFinal = "PED_LINHA_FINAL";

            // An empty selection returns a log with a single message and touches neither the
            // layout nor the database.
            if (!parametrosExecucaoPedidoPecas.ListaPecPedidoNaoTransmitidos.Any())
            {
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Descricao = "Nenhum Registro Selecionado para Geração do Arquivo."
                });

                return logExecucao;
            }

            logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
            {
                Registro = "PED",
                Descricao = "Pedido de Peças",
                Data = DateTime.Now,
                Transmitidos = $"{parametrosExecucaoPedidoPecas.ListaPecPedidoNaoTransmitidos.Count}"
            });

            // The RENNOTIA parameters must be loaded before item lines are built, because part-number
            // formatting reads the prefix setting from them.
            SetRennotiaParametro(empresa, revenda);

            // The CNPJ is read once and reused in the opening record of every order.
            var cnpj = gerRevendaModulo.ObterCnpj(empresa, revenda);

            // Only the opening and closing record definitions are loaded here; the item and
            // observation records are registered by their helpers through AddNomeRegistro.
            layout.FromDb("RENNOTIA", new string[] { registroInicio, registroFinal });

            // A single transaction covers every order, so a failure on any order rolls back the
            // transmission-number updates of all the orders already processed.
            var transacao = DbContext.IniciaTransacao();
            try
            {
                PecItemPedidoModulo pecItemPedidoModulo = new PecItemPedidoModulo(DbContext);
                PecPedidoModulo pecPedidoModulo = new PecPedidoModulo(DbContext);

                using (var ms = new System.IO.MemoryStream())
                {
                    // leaveOpen is true so the memory stream survives the archive's disposal. The
                    // archive must be disposed before ms.ToArray is read, because that is when the
                    // zip's closing structures are written.
                    using (ZipArchive archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    {
                        foreach (var pecPedidoNtItem in parametrosExecucaoPedidoPecas.ListaPecPedidoNaoTransmitidos)
                        {
                            // rows is shared across orders, so clearing it keeps each zip entry
                            // limited to its own order's lines.
                            rows.Clear();
                            // The counter numbers item lines from 1 and later also counts the
                            // observation lines, so it ends as the number of lines between the
                            // opening and closing records.
                            var nroContador = 0;
                            var pedido = pecPedidoNtItem.Pedido;

                            layout.RegistroByName(registroInicio).FieldByName("CGC").Value = cnpj;
                            rows.AppendLine(layout.RegistroByName(registroInicio).Linha);

                            foreach (var itemEstoquePedido in pecItemPedidoModulo
                                .ObterListaItemEstoquePedidoRennotiaTransmissao(empresa, revenda, pecPedidoNtItem.Pedido, transacao))
                            {
                                nroContador++;
                                GerarPedLinhaItem(pecPedidoNtItem, itemEstoquePedido, nroContador);
                            }

                            // The counter is passed by ref so that each observation line written
                            // is added to the total used by the closing record.
                            GerarPedLinhaObs(
                                pecPedidoNtItem, parametrosExecucaoPedidoPecas, ref nroContador);

                            // Alterar o número de transmissão para o pedido		
                            pecPedidoModulo
                                .AtualizaNumTransmissao(empresa, revenda, ++pecPedidoNtItem.NumTransmissao, pecPedidoNtItem.Pedido, transacao);

                            // The 2 accounts for the opening and closing records themselves.
                            layout.RegistroByName(registroFinal).FieldByName("TOTALREGISTROS").Value = nroContador + 2;
                            layout.RegistroByName(registroFinal).FieldByName("DTA_TRANSMISSAO").Value = DateTime.Now;
                            layout.RegistroByName(registroFinal).FieldByName("HORA_TRANSMISSAO").Value = DateTime.Now;
                            rows.AppendLine(layout.RegistroByName(registroFinal).Linha);

                            AdicionaArquivoControle(empresa, revenda,
                                "PED",
                                pedido);

                            // The buffered lines are encoded as UTF-8 and written as a zip entry
                            // named after the order number.
                            var byteArray = Encoding.UTF8.GetBytes(rows.ToString());
                            using (Stream fileStream = archive.CreateEntry(pedido).Open())
                            {
                                fileStream.Write(byteArray, 0, byteArray.Length);
                            }

                            logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                            {
                                Registro = "PED",
                                Descricao = $"Pedido: {pecPedidoNtItem.Pedido} - Arquivo: PedidoPecas.zip/{pedido}"
                            });
                        }
                    }

                    logExecucao.NomeArquivo = "PedidoPecas.zip";
                    // This runs after the archive's using block has closed, so the byte array
                    // holds a complete zip.
                    logExecucao.Arquivo = Convert.ToBase64String(ms.ToArray());

                    // The commit comes only after the zip is fully built, so order updates persist
                    // only when the file was produced.
                    DbContext.CommitTransaction(transacao);
                }
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transacao);

                throw;
            }

            return logExecucao;
        }

        #region Gerar Linha PED_LINHA_ITEM

        /// <summary>
        /// Fills one PED_LINHA_ITEM record from the order header and one stock item, then appends
        /// it. contador is the item's 1-based position within the order.
        /// </summary>
        private void GerarPedLinhaItem(DTO.Models.Pecas.PecPedidoNaoTransmitidosModel pecPedidoNtItem, DTO.Models.Pecas.PecItemEstoquePedidoRennotiaTransmissaoModel itemEstoquePedido, int contador)
        {
            string registroNome = "PED_LINHA_ITEM";

            layout.AddNomeRegistro("RENNOTIA", registroNome);

            layout.RegistroByName(registroNome).FieldByName("NUMPEDIDOREV").Value = pecPedidoNtItem.Pedido;
            layout.RegistroByName(registroNome).FieldByName("DTA_PEDIDO").Value = pecPedidoNtItem.DtaEmissao;
            layout.RegistroByName(registroNome).FieldByName("CONTADOR").Value = contador;
            layout.RegistroByName(registroNome).FieldByName("QTDPEDIDA").Value = itemEstoquePedido.QtdePedida;
            // The part number is derived from the item code and its coding-system value by
            // ObterPedLinhaItemNumeropeca.
            layout.RegistroByName(registroNome).FieldByName("NUMEROPECA").Value =
                ObterPedLinhaItemNumeropeca(itemEstoquePedido.ItemEstoquePub, itemEstoquePedido.SistCodificacaoMb.ToString());

            rows.AppendLine(layout.RegistroByName(registroNome).Linha);
        }

        #endregion Gerar Linha PED_LINHA_ITEM

        #region Gerar Linha PED_LINHA_OBS

        /// <summary>
        /// Splits TextoTransmissao into up to three 51-character slices starting at offsets 0, 51
        /// and 102, and writes one observation line per non-empty slice. Text past 153 characters
        /// is dropped. For example, a 120-character text yields slices of 51, 51 and 18 characters
        /// and adds 3 to contador.
        /// </summary>
        private void GerarPedLinhaObs(
            DTO.Models.Pecas.PecPedidoNaoTransmitidosModel pecPedidoNtItem,
            ParametrosExecucaoPedidoPecas parametrosExecucaoPedidoPecas, ref int contador)
        {
            string registroNome = "PED_LINHA_OBS";

            layout.AddNomeRegistro("RENNOTIA", registroNome);

            // Observation lines are written only when the order produced at least one item line
            // and a text was given.
            if (contador > 0 && !string.IsNullOrEmpty(parametrosExecucaoPedidoPecas.TextoTransmissao))
            {
                var texto = parametrosExecucaoPedidoPecas.TextoTransmissao;
                // Math.Min keeps Substring within range when the text is shorter than 51
                // characters.
                texto = texto.Substring(0, Math.Min(texto.Length, 51));

                layout.RegistroByName(registroNome).FieldByName("NUMPEDIDOREV").Value = pecPedidoNtItem.Pedido;

                if (!string.IsNullOrEmpty(texto))
                {
                    // Line breaks are removed after slicing, so they shorten the line instead of
                    // pulling in characters from the next slice.
                    texto = texto.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                    layout.RegistroByName(registroNome).FieldByName("TEXTO").Value = texto;
                    contador++;
                    rows.AppendLine(layout.RegistroByName(registroNome).Linha);
                }
                // The second and third slices are taken from the original text rather than the
                // trimmed first slice, so the offsets stay fixed. An empty slice is skipped and is
                // not counted.
                texto = CNPUtils.Copy(parametrosExecucaoPedidoPecas.TextoTransmissao, 51, 51);
                if (!string.IsNullOrEmpty(texto))
                {
                    texto = texto.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                    layout.RegistroByName(registroNome).FieldByName("TEXTO").Value = texto;
                    contador++;
                    rows.AppendLine(layout.RegistroByName(registroNome).Linha);
                }
                texto = CNPUtils.Copy(parametrosExecucaoPedidoPecas.TextoTransmissao, 102, 51);
                if (!string.IsNullOrEmpty(texto))
                {
                    texto = texto.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                    layout.RegistroByName(registroNome).FieldByName("TEXTO").Value = texto;
                    contador++;
                    rows.AppendLine(layout.RegistroByName(registroNome).Linha);
                }
            }
        }

        #endregion Gerar Linha PED_LINHA_OBS

        /// <summary>
        /// Builds the part number sent in the item line. When the prefix parameter is 'S', only a
        /// leading "MB" is removed. Otherwise the trimmed coding-system value is prepended, after
        /// removing "MB" if present. The result is then reformatted unless it starts with "N" or
        /// has "98" in its second and third characters. The item code must have at least two
        /// characters for Substring(0, 2).
        /// </summary>
        private string ObterPedLinhaItemNumeropeca(string itemEstoquePub, string sistCodificacaoMb)
        {
            string ObterNumeropecaPrefixoItem(string item)
            {
                return (item.Substring(0, 2) == "MB") ? CNPUtils.Copy(item, 2, 18) : item;
            }

            string Numeropeca;

            // The rennotiaParametro value comes from the earlier SetRennotiaParametro call in the
            // caller.
            if (rennotiaParametro.ConsiderarPrefixoItem == 'S')
            {
                Numeropeca = ObterNumeropecaPrefixoItem(itemEstoquePub);
            }
            else
            {
                // Example: coding value "A " and item "MB12345" give "A" + "12345" = "A12345"
                // before reformatting.
                Numeropeca = (itemEstoquePub.Substring(0, 2) == "MB") ? (sistCodificacaoMb.Trim() + CNPUtils.Copy(itemEstoquePub, 2, 18)) : (sistCodificacaoMb.Trim() + itemEstoquePub);
            }

            if (Numeropeca.Substring(0, 1) != "N")
            {
                if (CNPUtils.Copy(Numeropeca, 1, 2) != "98")
                {
                    // A leading B or K is dropped. Any other first letter is kept and followed by
                    // two spaces, so "A12345" becomes "A  12345".
                    if (Numeropeca.Substring(0, 1) == "B" || Numeropeca.Substring(0, 1) == "K")
                    {
                        Numeropeca = CNPUtils.Copy(Numeropeca, 1, 18);
                    }
                    else
                    {
                        Numeropeca = Numeropeca.Substring(0, 1) + "  " + CNPUtils.Copy(Numeropeca, 1, 18);
                    }
                }

                return Numeropeca;
            }
            else
            {
                return Numeropeca;
            }
        }

        /// <summary>
        /// Static export of stock items for the online-parts option. It throws a request-parameters
        /// exception when that option is unchecked or when the query returns no rows, so callers
        /// receive either an error or a non-empty list.
        /// </summary>
        public static List<DTO.Models.Pecas.PecItemEstoqueEstoquePecasModel> ExportaItemEstoqueEstoquePecas(DTO.Models.Fabrica.RENNOTIA.RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            if (!parametros.CkbPecasOnLine)
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");

            var pecItemEstoqueModulo = new PecItemEstoqueModulo();
            var pecItemEstoque = pecItemEstoqueModulo.ObterListaItemEstoqueEstoquePecas(parametros.Empresa, parametros.Revenda);

            if (!pecItemEstoque.Any())
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");

            return pecItemEstoque;
        }

        /// <summary>
        /// Validates the warranty filter for the selected mode and then queries the matching
        /// service orders. Mode 0 filters by order emission period, mode 1 by closing period, and
        /// mode 2 by order number range. An empty result is reported as an error rather than
        /// returned.
        /// </summary>
        public List<OfiOrdemServicoSolicitacaoGarantiaModel> ObterListaSolicitacaoGarantia(DTO.Models.Fabrica.RENNOTIA.RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            // Both bounds are required, and equal dates are accepted because only a start date
            // later than the end date is rejected.
            void ValidarData(DateTime? dtaInicial, DateTime? dtaFim)
            {
                if (!dtaInicial.HasValue || !dtaFim.HasValue)
                    throw new BeltaroParametrosRequestInvalidos("Período não informado para a geração do arquivo de Solicitação de Garantia.");

                if (dtaInicial > dtaFim)
                    throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }

            int selecaoOsPeriodo = 0;
            int selecaoEncerramentoPeriodo = 1;
            int selecaoOsNumero = 2;

            // A missing selection is rejected here only when both warranty flags are set.
            if (parametros.CkbSolGarantia && parametros.CkbSolGarantiaVega)
            {
                if (parametros.GbxSolicitacaoGarantia == null)
                    throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            // GbxSolicitacaoGarantia is nullable, so a null selection matches none of these three
            // checks.
            if (parametros.GbxSolicitacaoGarantia == selecaoOsPeriodo)
            {
                ValidarData(parametros.EdtDtaIniSolGarantia, parametros.EdtDtaFimSolGarantia);
            }

            if (parametros.GbxSolicitacaoGarantia == selecaoEncerramentoPeriodo)
            {
                ValidarData(parametros.EdtDtaIniEncOsSolGarantia, parametros.EdtDtaFimEncOsSolGarantia);
            }

            if (parametros.GbxSolicitacaoGarantia == selecaoOsNumero)
            {
                // The order-number range follows the same rule as the dates: both bounds are
                // required and must be in order, and equal bounds are allowed.
                if (!parametros.EdtOSInicial.HasValue || !parametros.EdtOsFinal.HasValue)
                    throw new BeltaroParametrosRequestInvalidos("Período não informado para a geração do arquivo de Solicitação de Garantia.");

                if (parametros.EdtOSInicial > parametros.EdtOsFinal)
                    throw new BeltaroParametrosRequestInvalidos("Número de O.S. final inferior ao Número de O.S. inicial informado.");
            }

            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            // Every date and number bound is forwarded together with the selected mode, whichever
            // mode was chosen.
            var parametroModel = new OfiOrdemServicoSolicitacaoGarantiaParametrosModel
            {
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                SelecaoPor = parametros.GbxSolicitacaoGarantia.Value,
                DtaEmissaoInicial = parametros.EdtDtaIniSolGarantia,
                DtaEmissaoFinal = parametros.EdtDtaFimSolGarantia,
                DtaEncerramentoInicial = parametros.EdtDtaIniEncOsSolGarantia,
                DtaEncerramentoFinal = parametros.EdtDtaFimEncOsSolGarantia,
                NroOsInicial = parametros.EdtOSInicial,
                NroOsFinal = parametros.EdtOsFinal,
            };

            var ListaSolicitacaoGarantia = ofiOrdemServicoModulo.ObterListaOfiOrdemServidoSolicitacaoGarantia(parametroModel);
            if (!ListaSolicitacaoGarantia.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }
            return ListaSolicitacaoGarantia;

        }

        /// <summary>
        /// Produces one warranty-request file. An opening record holds the company and site codes,
        /// each selected service order is written by three helpers, and a closing record ends the
        /// file. The file name is read before any lines are built, and ProximoNomeArquivo is called
        /// again with its first flag set to true inside the transaction after the file is built.
        /// </summary>
        public LogExecucaoMontagemArquivoTransmissaoResult ObterExecucaoSolGarantia(int empresa, int revenda, ParametrosExecucaoSolicitacaoGarantia parametrosExecucaoSolicitacaoGarantia)
        {

            string registroInicio = "SOL_LINHA_INICIO";
            string registroFinal = "SOL_LINHA_FINAL";

            if (!parametrosExecucaoSolicitacaoGarantia.ListaSolicitacaoGarantia.Any())
            {

                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel
                {

                    Descricao = "Nenhum Registro Selecionado para Geração do Arquivo."

                });

                return logExecucao;

            }

            // The module is created on the current DbContext before the line helpers run.
            rennotiaSgV2500Modulo = new RennotiaSgV2500Modulo(DbContext);

            SetRennotiaParametro(empresa, revenda);

            var qtdeDmes = 0;
            var qtdeOs = 0;
            // The first call, with both flags false, supplies the name placed on the returned
            // file.
            var nomeArquivo = rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, false, false);

            layout.FromDb("RENNOTIA", new string[] { registroInicio, registroFinal });

            // SOL_LINHA_INICIO		
            layout.RegistroByName(registroInicio).FieldByName("CODIGO_EMPRESA").Value = rennotiaParametro.CodigoEmpresa;
            layout.RegistroByName(registroInicio).FieldByName("CODIGO_LOCAL").Value = rennotiaParametro.CodigoLocal;

            // The opening line is appended before the transaction starts, because it depends only
            // on the RENNOTIA parameters.
            rows.AppendLine(layout.RegistroByName(registroInicio).Linha);

            var transacao = DbContext.IniciaTransacao();
            try
            {
                foreach (var item in parametrosExecucaoSolicitacaoGarantia.ListaSolicitacaoGarantia)
                {
                    GerarSolLinhaGeral(item, parametrosExecucaoSolicitacaoGarantia.CentroCusto);
                    // qtdeOs and qtdeDmes are passed by ref, so the helpers accumulate them across
                    // all service orders.
                    GerarSolLinhaTtr(item, parametrosExecucaoSolicitacaoGarantia.CentroCusto, ref qtdeOs, ref qtdeDmes, transacao);
                    GerarSolLinhaItens(item, ref qtdeOs, ref qtdeDmes, transacao);
                }

                // The transmitted count adds 2 to qtdeOs for the opening and closing records.
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Registro = "SOL",
                    Descricao = "Solicitação de Garantia - V2500",
                    Data = DateTime.Now,
                    Transmitidos = (qtdeOs + 2).ToString()
                });

                // SOL_LINHA_FINAL		
                rows.AppendLine(layout.RegistroByName(registroFinal).Linha);

                logExecucao.Arquivo = ObterArquivoBase64();
                logExecucao.NomeArquivo = nomeArquivo;

                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Registro = "SOL",
                    Descricao = $"Arquivo: {nomeArquivo}"
                });

                // This call sits after the file has been built, so it runs only when generation
                // succeeded, and it is rolled back together with everything else on failure.
                rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, true, false);

                DbContext.CommitTransaction(transacao);
            }
            catch (Exception)
            {

                DbContext.RollbackTransaction(transacao);
                throw;

            }

            return logExecucao;

        }

        #region Gerar Linha SOL_LINHA_GERAL

        /// <summary>
        /// Fills the general record for one service order. The entry date reuses the emission date,
        /// and the closing, exit and order-completion dates all take DtaFimGarantia. A null cost
        /// center is written as 0, and the bank code is always 0.
        /// </summary>
        private void GerarSolLinhaGeral(OfiOrdemServicoSolicitacaoGarantiaModel item, int? centroCusto)
        {

            string registroNome = "SOL_LINHA_GERAL";
            layout.AddNomeRegistro("RENNOTIA", registroNome);

            layout.RegistroByName(registroNome).FieldByName("CODIGO_EMPRESA").Value = rennotiaParametro.CodigoEmpresa;
            layout.RegistroByName(registroNome).FieldByName("CODIGO_LOCAL").Value = rennotiaParametro.CodigoLocal;
            layout.RegistroByName(registroNome).FieldByName("NRO_OS").Value = item.NroOs;
            layout.RegistroByName(registroNome).FieldByName("DTA_ABERTURA_OS").Value = item.DtaEmissao;
            layout.RegistroByName(registroNome).FieldByName("KM_OS").Value = item.Kilometragem;
            layout.RegistroByName(registroNome).FieldByName("DTA_ENT_VEIC_OS").Value = item.DtaEmissao;
            layout.RegistroByName(registroNome).FieldByName("DTA_ENC_VEIC_OS").Value = item.DtaFimGarantia;
            layout.RegistroByName(registroNome).FieldByName("DTA_SAI_VEIC_OS").Value = item.DtaFimGarantia;
            layout.RegistroByName(registroNome).FieldByName("DTA_ENCERRA_OSCIT").Value = item.DtaFimGarantia;
            layout.RegistroByName(registroNome).FieldByName("CHASSI").Value = item.Chassi;


            layout.RegistroByName(registroNome).FieldByName("CENTRO_CUSTO").Value = centroCusto.GetValueOrDefault();
            layout.RegistroByName(registroNome).FieldByName("COD_BANCO").Value = 0;
            layout.RegistroByName(registroNome).FieldByName("PLACA").Value = item.Placa;
            layout.RegistroByName(registroNome).FieldByName("MODELO").Value = item.Modelo;
            layout.RegistroByName(registroNome).FieldByName("MOTOR").Value = item.Motor;

            // The client lookup runs before item.Cliente is tested, while the client fields are
            // filled only when item.Cliente is not null.
            var cliente = new FatClienteModulo()
                            .ObterFatClienteDocFisicaJuridica(item.Cliente);
            if (item.Cliente != null)
            {
                // For a client marked 'F', the first field gets the raw CPF and the second the
                // value from ObterCpfCgc. Any other marker writes the CNPJ into both fields.
                if (cliente.Fisjur == 'F')
                {
                    layout.RegistroByName(registroNome).FieldByName("CPFCNPJ_CLI_1").Value = cliente.Cpf.ToString();

                    layout.RegistroByName(registroNome).FieldByName("CPFCNPJ_CLI_2").Value = ObterCpfCgc(cliente.Fisjur, cliente.Cpf.ToString());
                }
                else
                {
                    layout.RegistroByName(registroNome).FieldByName("CPFCNPJ_CLI_1").Value = cliente.Cgc;
                    layout.RegistroByName(registroNome).FieldByName("CPFCNPJ_CLI_2").Value = cliente.Cgc;
                }

                layout.RegistroByName(registroNome).FieldByName("NOME_CLI").Value = cliente.Nome;
            }

            rows.AppendLine(layout.RegistroByName(registroNome).Linha);
        }

        #endregion Gerar Linha SOL_LINHA_GERAL
    }
}
