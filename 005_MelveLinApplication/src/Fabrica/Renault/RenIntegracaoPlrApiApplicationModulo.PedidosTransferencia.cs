/*
 * Turns sales invoice rows into a nested invoice payload, and brings purchase orders and branch
 * stock transfers in from an API response or from semicolon-separated upload files. Invoice rows
 * are grouped per invoice, with header, seller and client taken from the first row of each group
 * and payment codes translated through DicCondicaoPagamento. Orders are keyed by a PA or PT prefix
 * and skipped when already stored. New orders are written header first, then items, inside one
 * transaction that also updates each dealer item's ordered quantity. Transfers are split per
 * origin and destination dealer pair, and all of them are written in a single transaction. Upload
 * files are read whole, only their first line is checked, and every line, the first included,
 * becomes an item.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;

using Microsoft.AspNetCore.Http;

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        #region Metodos Api

        /// <summary>
        /// Gera o arquivo para ser carregado na Renault
        /// </summary>
        private IEnumerable<PlrApiCargaNotasEnvio> MapPlrApiCargaNotasEnvio(List<PlrApiCargaNotasModel> toMap)
        {
            // Distinct uses the anonymous type's value equality, so rows sharing number, series,
            // company, dealer, transaction type and Contador collapse into one invoice, while rows
            // differing only in Contador become separate invoices.
            var notas = toMap.Select(m => new { m.NumeroNotaFiscal, m.Empresa, m.Revenda, m.SerieNotaFiscal, m.TipoTransacao, m.Contador}).Distinct();
            // One counter is captured by every lambda below and feeds all Id values. Both Selects
            // are deferred, so numbers are handed out in enumeration order: the first invoice
            // takes 1, its seller 2 and its client 3, and its items and products get the following
            // numbers, item then product, only when Itens is enumerated. Enumerating the result
            // again keeps counting from where it stopped.
            var contador = 1;
            return notas.Select(NotaFiscal =>
            {
                // Matches on the same six fields as the grouping key and is deferred, so toMap is
                // rescanned each time itensNota is enumerated.
                var itensNota = toMap.Where(m => m.NumeroNotaFiscal == NotaFiscal.NumeroNotaFiscal
                && m.SerieNotaFiscal == NotaFiscal.SerieNotaFiscal
                && m.Empresa == NotaFiscal.Empresa
                && m.Revenda == NotaFiscal.Revenda
                && m.TipoTransacao == NotaFiscal.TipoTransacao
                && m.Contador == NotaFiscal.Contador);

                // Header, seller, client and address fields come from the first row of the group
                // only; differing values on other rows of the same invoice are ignored.
                var notaReferencia = itensNota.First();
                // Looks for a return (DEV) whose referenced invoice number matches this invoice.
                // The first match wins, and the number, company and dealer are compared, not series.
                // With no match, the return number and cancellation date stay null.
                var notaDevCancelada = toMap.Find(n => n.TipoTransacao == "DEV" && n.CodRefNotaFiscal == NotaFiscal.NumeroNotaFiscal
                    && n.Empresa == NotaFiscal.Empresa && n.Revenda == NotaFiscal.Revenda);

                // Tipo joins the distinct non-null CodFiscalOperacao values of the group with
                // commas, e.g. rows with 10, 10, null and 20 give "10,20". A FisJur of "F" in
                // either case picks Cpf and Fisica, any other value picks Cnpj and Juridica, and a
                // null FisJur throws on ToUpper. The address number and both phone fields are
                // fixed at 0 or null.
                return new PlrApiCargaNotasEnvio
                {
                    Id = (contador++).ToString(),
                    CodigoGrupo = notaReferencia.IdConcessionaria,
                    CodigoEmpresa = notaReferencia.FilialId,
                    Numero = notaReferencia.NumeroNotaFiscal,
                    Serie = notaReferencia.SerieNotaFiscal,
                    DataVenda = notaReferencia.DataEntradaSaida,
                    CondicaoPagamento = MapCondicaoPagamento(notaReferencia.TipoFat),
                    TipoFaturamento = MapTipoFaturamento(notaReferencia.TipoFat),
                    DataCancelamentoDevolucao = notaDevCancelada?.DataCancelamentoNota,
                    StatusLinha = notaReferencia.StatusNf,
                    Tipo = string.Join(",", itensNota.Where(p => p.CodFiscalOperacao != null).Select(p => p.CodFiscalOperacao.Value).Distinct()),
                    NumeroDevolucao = notaDevCancelada?.NumeroNotaFiscal,
                    CepEndereco = notaReferencia.Cep.ToString(),
                    RuaEndereco = notaReferencia.Logradouro,
                    NumeroEndereco = 0,
                    ComplementoEndereco = notaReferencia.Complemento,
                    Itens = itensNota.Select(itemNota => new PlrApiCargaNotasEnvioItem
                    {
                        Id = (contador++).ToString(),
                        GrupoClassificacao = itemNota.DescricaoLinha,
                        PercentualDesconto = itemNota.PerDesconto,
                        MargemLucro = itemNota.Margem,
                        ValorTotalVendido = itemNota.ValorVenda,
                        QuantidadeVendida = itemNota.Quantidade,
                        Cmv = itemNota.CustoMedioVenda,
                        Produto = new PlrApiCargaNotasEnvioProduto
                        {
                            Id = (contador++).ToString(),
                            CodigoFabricante = itemNota.CodFornec,
                            CodigoItemFabricante = itemNota.ItemEstoquePub,
                            Nome = itemNota.DesItemEstoque,
                        }
                    }),
                    Vendedor = new PlrApiCargaNotasEnvioVendedor
                    {
                        Id = (contador++).ToString(),
                        Codigo = notaReferencia.CodigoVendedor.ToString(),
                        Nome = notaReferencia.NomeVendedor,
                    },
                    Cliente = new PlrApiCargaNotasEnvioCliente
                    {
                        Id = (contador++).ToString(),
                        CpfCnpj = notaReferencia.FisJur.ToUpper() == "F" ? notaReferencia.Cpf : notaReferencia.Cnpj,
                        Nome = notaReferencia.Nome,
                        Classificacao = notaReferencia.Categoria,
                        DataPrimeiraCompra = notaReferencia.PrimeiraCompra,
                        Municipio = notaReferencia.Municipio,
                        Uf = notaReferencia.Uf,
                        EmailContato = notaReferencia.Email,
                        NomeContato = notaReferencia.Contato,
                        Telefone = null,
                        TelefoneContato = null,
                        CelularContato = notaReferencia.Celular,
                        CodigoMunicipio = notaReferencia.CodMunicipio.ToString(),
                        Tipo = notaReferencia.FisJur.ToUpper() == "F" ? PlrApiCargaNotasEnvioClientePessoaTipo.Fisica : PlrApiCargaNotasEnvioClientePessoaTipo.Juridica
                    }
                };
            });
        }

        #region ProcessoPedidos

        /// <summary>
        /// Translates a payment type code through DicCondicaoPagamento: null or empty gives an
        /// empty string, a known key gives its condicaoPagamento, and an unknown code is passed
        /// through unchanged.
        /// </summary>
        private string MapCondicaoPagamento(string tipoPagamentoBeltaro)
        {
            if (string.IsNullOrEmpty(tipoPagamentoBeltaro))
            {
                return string.Empty;
            }

            if (DicCondicaoPagamento.ContainsKey(tipoPagamentoBeltaro))
            {
                return DicCondicaoPagamento[tipoPagamentoBeltaro].condicaoPagamento;
            }

            return tipoPagamentoBeltaro;
        }

        /// <summary>
        /// Same lookup as MapCondicaoPagamento but returns derivativoFaturamento, so one TipoFat
        /// value feeds both payment fields of the invoice from the same dictionary entry.
        /// </summary>
        private string MapTipoFaturamento(string tipoPagamentoBeltaro)
        {
            if (string.IsNullOrEmpty(tipoPagamentoBeltaro))
            {
                return string.Empty;
            }

            if (DicCondicaoPagamento.ContainsKey(tipoPagamentoBeltaro))
            {
                return DicCondicaoPagamento[tipoPagamentoBeltaro].derivativoFaturamento;
            }

            return tipoPagamentoBeltaro;
        }


        /// <summary>
        /// Inclui pedido
        /// </summary>
        private string ProcessoGravarPedido(PlrApiPedidoExportarResponse pedido, PlrApiExportarPedidosRequest pFiltro, RenParametroModel renParametros, OrigemPedidoPlr origem)
        {
            // Stays empty when origem is neither Arquivo nor API, in which case the lookup below
            // runs with an empty id.
            string plrPedidoId = string.Empty;

            // PA => Plr Api
            // PT => Plr Api Txt
            if (origem == OrigemPedidoPlr.Arquivo)
            {
                var proximoNumPedido = pedido.CodigoPedido;
                // File orders arrive with CodigoPedido set to "" by MapPedidosDoArquivo, so they
                // normally draw the next PEC_PEDIDO number here; e.g. a next number of 57 gives
                // "PT57", while an API order with code 1234 gives "PA1234".
                if (string.IsNullOrWhiteSpace(pedido.CodigoPedido) || pedido.CodigoPedido == "0")
                {
                    proximoNumPedido = funcoesGerais.BuscaProximoNumero(pFiltro.Empresa, pFiltro.Revenda, "PEC_PEDIDO", "PLR_API_RENAULT", 1, "", 0).ToString();
                }

                plrPedidoId = $"PT{proximoNumPedido}";
            }
            else if (origem == OrigemPedidoPlr.API)
            {
                plrPedidoId = $"PA{pedido.CodigoPedido}";
            }

            // The prefixed id is the lookup key, so an API order resent with the same code finds
            // the order stored on the first call.
            var pedidoDb = pecPedidoModulo.ObterPedido(pFiltro.Empresa, pFiltro.Revenda, plrPedidoId );

            // Se pedido já foi gravado, é por que houve um reenvio
            if (!string.IsNullOrEmpty(pedidoDb?.Pedido))
            {
                // Returning the stored id without writing keeps a resend from creating duplicate
                // header or item rows.
                return pedidoDb.Pedido;
            }
            

            // Header and items share one transaction so an order is stored whole or not at all; a
            // missing stock item or a failed insert on any item also undoes the header.
            var transaction = base.DbContext.IniciaTransacao();
            try
            {
                GravarPedido(pFiltro, plrPedidoId, renParametros, transaction);

                // Itens do pedido
                foreach (var item in pedido.Items)
                {
                    GravarPedidoItem(item, pFiltro, plrPedidoId, transaction);
                }

                base.DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // Rethrowing after rollback passes the original error, including the 412
                // exceptions raised by the helpers, up to the caller.
                base.DbContext.RollbackTransaction();
                throw;
            }

            return plrPedidoId;
        }

        private void GravarPedido(PlrApiExportarPedidosRequest pFiltro, string pedidoId, RenParametroModel renParametros, IDbTransaction transaction)
        {
            // Each parameter read with .Value throws InvalidOperationException when unset, which
            // aborts the order through the caller's rollback. The insert reports failure only
            // through its returned text, checked below against one exact message.
            var retorno = pecPedidoModulo.CriaRegistroPecPedido(new PecPedidoModel
            {
                Empresa = pFiltro.Empresa, //Empresa que criou o pedido (view empresa)
                Revenda = pFiltro.Revenda, // Revenda (concessionaria ou posto): parametro ao enviar
                Pedido = pedidoId, //Número do registro de pedido
                ObservacaoPadrao = renParametros.PedidoObsPadrao.Value, // Campo "Obs pedido" (parametro pedido)
                Tipo = renParametros.PedidoTipo.Value, // Código de Ordem de compra (parametro pedido)
                Condicao = renParametros.PedidoCondPgto.Value, //Condição de pagamento (Tabela cadastro de condição de pgto)
                Cliente = renParametros.FornecedorPlrApi.Value, //Fornecedor: parametro
                Situacao = '0', //"Código de situação (0 - Aberto, C - Cancelado, F - Faturado, V - Vinculado, N - NFE Recebida, P- Importação XML)
                ViaTransporte = renParametros.PedidoViaTrans.Value, //Define tipo de frete (parametro)
                NumTransmissao = 1,// Número de tentativa de transmissão (apartir de um) 
                Comprador = renParametros.PedidoComprador, //Comprador que efetuou pedido -parametro 
                Vendedor = renParametros.PedidoVendedor,// Vendedor que efetuou pedido - parametro
                Pgto48hs = 'N', //(S/N): Campo nao tem mais utilizado - Sempre N
                Transmitir = 'N',// (S/N): Campo nao tem mais utilizado - Sempre N
                DtaEmissao = funcoesGerais.DataHoraBD()// Data de emissão do pedido
            }, transaction);

            // Validação GravarPecPedido
            if (retorno == "Nenhum registro foi gravado")
            {
                throw new BeltaroException("Erro ao gravar pedido no processo da PLR Api Renault", null, StatusCodes.Status412PreconditionFailed, "", retorno);
            }
        }

        private void GravarPedidoItem(PlrApiPedidoItemExportarResponse item, PlrApiExportarPedidosRequest pFiltro, string novoPedidoId, IDbTransaction transaction)
        {
            var pecItemEstoqueModulo = new PecItemEstoqueModulo();
            // The product is resolved by Sku within the company, inside the open transaction; a
            // null result or a non-positive ItemEstoque is treated as not registered.
            var itemEstoque = pecItemEstoqueModulo.GetPecItemEstoque(pFiltro.Empresa, item.Sku, transaction);

            // O item deste pedido não existe no cadastro de item estoque.
            if (itemEstoque == null || itemEstoque.ItemEstoque <= 0)
            {
                // Throwing here aborts the whole order, since ProcessoGravarPedido rolls back on
                // any exception.
                throw new BeltaroException($"Erro ao gravar pedido no processo da PLR Api Renault. Item {item.CodigoFabricante} não cadastrado.", new StackTrace(), StatusCodes.Status412PreconditionFailed, "", null);
            }

            var pecItemPedidoModulo = new PecItemPedidoModulo();
            // New items start open with nothing received, in transport or linked; PrecoUnitario is
            // the request's unit value, which for file orders is the cents field divided by 100.
            var itemPedidoToCreate = new PecItemPedidoModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Pedido = novoPedidoId,
                ItemEstoque = itemEstoque.ItemEstoque,
                QtdePedida = item.Quantidade,
                QtdeBaixada = 0,
                Situacao = '0',
                PrecoUnitario = item.Valor,
                QtdeBoTransporte = 0,
                QtdeVinculada = 0
            };

            var retorno = pecItemPedidoModulo.CriaRegistroPecItemPedido(itemPedidoToCreate, transaction);

            // Validação CriaRegistroPecItemPedido
            if (retorno == "Nenhum registro foi gravado")
            {
                throw new BeltaroException($"Erro ao gravar item do pedido no processo da PLR Api Renault. Item {item.CodigoFabricante}.", new StackTrace(), StatusCodes.Status412PreconditionFailed, "", null);
            }

            var pecItemRevendaModulo = new PecItemRevendaModulo();
            // Runs only after the item insert succeeded and in the same transaction, so the
            // dealer's ordered quantity changes only if the whole order commits.
            pecItemRevendaModulo.AlteraQtdePedidaPecItemRevenda(
                pFiltro.Empresa,
                pFiltro.Revenda,
                itemEstoque.ItemEstoque,
                item.Quantidade,
                true,
                transaction);
        }

        #endregion ProcessoPedidos

        #region PedidosDoArquivo

        private PlrApiPedidoExportarResponse MapPedidosDoArquivo(IFormFile file)
        {
            var linhas = new List<string>();
            // Every line, blank ones included, is read into memory first, because the first line
            // has to be validated before anything is mapped.
            using (var reader = new StreamReader(file.OpenReadStream()))
            {
                while (!reader.EndOfStream)
                {
                    linhas.Add(reader.ReadLine());
                }
            }

            // A zero-byte file yields no lines and is rejected here; ValidarPedidosDoArquivo
            // indexes the first line and needs at least one.
            if (linhas.Count <= 0)
            {
                throw new BeltaroException("O arquivo enviado não possui nenhum conteúdo.", null, StatusCodes.Status412PreconditionFailed);
            }

            // Only the first line is validated; later lines are converted without checks.
            ValidarPedidosDoArquivo(linhas);

            var cabecalho = linhas[0].Split(';');

            // Group and company come from the first line only. CodigoPedido is left empty so that
            // ProcessoGravarPedido assigns a sequence number.
            return new PlrApiPedidoExportarResponse
            {
                CodigoGrupoEmpresa = Convert.ToInt32(cabecalho[0]),
                CodigoEmpresa = Convert.ToInt32(cabecalho[1]),
                CodigoPedido = "",
                Items = linhas.Select(linha =>
                {
                    // Every line, the first included, becomes an item, with fields 2 to 5 read as
                    // manufacturer code, Sku, quantity and value. The Select is deferred, so a
                    // malformed later line throws FormatException only when Items is enumerated,
                    // which happens inside the order transaction.
                    var item = linha.Split(';');
                    // The value is whole cents: "1990" becomes 19.90, because the integer is cast
                    // to decimal before dividing; integer division would drop the cents.
                    return new PlrApiPedidoItemExportarResponse
                    {
                        CodigoFabricante = Convert.ToInt32(item[2]),
                        Sku = item[3],
                        Quantidade = Convert.ToInt32(item[4]),
                        Valor = (decimal)Convert.ToInt32(item[5]) / 100,
                    };
                })
            };
        }

        /// <summary>
        /// Checks the first line against the order layout: exactly six fields, numeric group,
        /// company, manufacturer code, quantity and value, and a non-blank Sku in field 3.
        /// int.TryParse rejects values outside Int32 range and decimals such as "19.90", matching
        /// the cents convention.
        /// </summary>
        private void ValidarPedidosDoArquivo(List<string> linhas)
        {
            var cabecalho = linhas[0].Split(';');

            if (cabecalho.Length != 6)
            {
                throw new BeltaroException("O arquivo enviado é inválido.", null, StatusCodes.Status412PreconditionFailed);
            }

            var camposNumericos = new int[] { 0, 1, 2, 4, 5 };

            foreach (var numericoIndex in camposNumericos)
            {
                if (!int.TryParse(cabecalho[numericoIndex], out var _))
                {
                    throw new BeltaroException("O arquivo enviado é inválido.", null, StatusCodes.Status412PreconditionFailed);
                }
            }

            if (string.IsNullOrWhiteSpace(cabecalho[3]))
            {
                throw new BeltaroException("O arquivo enviado é inválido.", null, StatusCodes.Status412PreconditionFailed);
            }
        }

        #endregion PedidosDoArquivo

        #region MyRegion

        /// <summary>
        /// All transfers in the list share one transaction, so a failure in any transfer rolls back
        /// every one written before it.
        /// </summary>
        private void ProcessoTransferenciaFilial(int usuario, List<PlrApiTransferenciaFilialResponse> transferencias)
        {
            var transaction = base.DbContext.IniciaTransacao();
            try
            {
                foreach (var transferencia in transferencias)
                {
                    // Items are split first by origin dealer, then by destination within that
                    // origin, and GerarTransferencia runs once per pair; e.g. items 1→2, 1→3 and
                    // 1→2 give two calls, 1→2 with two items and 1→3 with one.
                    var revendaDeMuvstokNúmeros = transferencia.Itens.Select(i => i.CodigoRevendaOrigem).Distinct();
                    foreach (var revendaDeMuvstokNúmero in revendaDeMuvstokNúmeros)
                    {
                        var revendaParaMuvstokNúmeros = transferencia.Itens
                            .Where(i => i.CodigoRevendaOrigem == revendaDeMuvstokNúmero)
                            .Select(i => i.CodigoRevendaDestino).Distinct();

                        foreach (var revendaParaMuvstokNúmero in revendaParaMuvstokNúmeros)
                        {
                            //Gera Muvstok por itens que possuem mesma revenda de MuvStok e mesma revenda para MuvStok
                            var itens = transferencia.Itens.Where(i => i.CodigoRevendaOrigem == revendaDeMuvstokNúmero
                                && i.CodigoRevendaDestino == revendaParaMuvstokNúmero);
                            // A transfer without Data uses the database's current time; file
                            // transfers always carry that time, set by
                            // MapTransferenciaFilialDoArquivo.
                            var data = transferencia.Data != null ? transferencia.Data.GetValueOrDefault() : funcoesGerais.DataHoraBD();
                            GerarTransferencia(transferencia.CodigoGrupoEmpresa, revendaDeMuvstokNúmero, revendaParaMuvstokNúmero, usuario, itens, data, transaction);
                        }
                    }
                }
                base.DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                base.DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        #endregion MyRegion
        #region TransferenciaFilialDoArquivo

        /// <summary>
        /// Same reading and empty-file rule as MapPedidosDoArquivo, with the transfer layout: field
        /// 0 group, 1 origin dealer, 2 destination dealer, 3 manufacturer code, 4 Sku, 5 quantity.
        /// </summary>
        private PlrApiTransferenciaFilialResponse MapTransferenciaFilialDoArquivo(IFormFile file)
        {
            var linhas = new List<string>();
            using (var reader = new StreamReader(file.OpenReadStream()))
            {
                while (!reader.EndOfStream)
                {
                    linhas.Add(reader.ReadLine());
                }
            }

            if (linhas.Count <= 0)
            {
                throw new BeltaroException("O arquivo enviado não possui nenhum conteúdo.", null, StatusCodes.Status412PreconditionFailed);
            }

            ValidarTransferenciaFilialDoArquivo(linhas);

            var cabecalho = linhas[0].Split(';');

            // Only the group comes from the header, and the date is always the database time. The
            // deferred Select turns every line, the first included, into an item, so an
            // unvalidated later line fails only when Itens is enumerated.
            return new PlrApiTransferenciaFilialResponse
            {
                CodigoGrupoEmpresa = Convert.ToInt32(cabecalho[0]),
                Data = funcoesGerais.DataHoraBD(),
                Itens = linhas.Select(linha =>
                {
                    var item = linha.Split(';');
                    return new PlrApiTransferenciaFilialItemResponse
                    {
                        CodigoRevendaOrigem = Convert.ToInt32(item[1]),
                        CodigoRevendaDestino = Convert.ToInt32(item[2]),
                        CodigoFabricante = Convert.ToInt32(item[3]),
                        Sku = item[4],
                        Quantidade = Convert.ToInt32(item[5]),
                    };
                })
            };
        }

        /// <summary>
        /// Mirrors ValidarPedidosDoArquivo with the Sku moved to field 4, so field 3 must be
        /// numeric here; only the first line is checked.
        /// </summary>
        private void ValidarTransferenciaFilialDoArquivo(List<string> linhas)
        {
            var cabecalho = linhas[0].Split(';');

            if (cabecalho.Length != 6)
            {
                throw new BeltaroException("O arquivo enviado é inválido.", null, StatusCodes.Status412PreconditionFailed);
            }

            var camposNumericos = new int[] { 0, 1, 2, 3, 5 };

            foreach (var numericoIndex in camposNumericos)
            {
                if (!int.TryParse(cabecalho[numericoIndex], out var _))
                {
                    throw new BeltaroException("O arquivo enviado é inválido.", null, StatusCodes.Status412PreconditionFailed);
                }
            }

            if (string.IsNullOrWhiteSpace(cabecalho[4]))
            {
                throw new BeltaroException("O arquivo enviado é inválido.", null, StatusCodes.Status412PreconditionFailed);
            }
        }
        #endregion TransferenciaFilialDoArquivo

        #endregion Metodos Api
    }
}
