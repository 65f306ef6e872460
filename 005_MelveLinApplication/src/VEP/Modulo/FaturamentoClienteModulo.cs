/*
 * Reads a customer's billed items and the stored invoice XML from the database.
 * ObterFaturamentoCliente queries items in a date window that defaults to a point three months
 * back through now. If that window is empty, ObterUltimoFaturamento finds the newest sale date at
 * or before DataFinal and loads the items from that date on. Both item queries reuse the SELECT
 * from SqlFaturamento, with the optional upper bound from SqlFiltroDataFinal. ObtemXMLFaturamento
 * checks user function 631, resolves CONTADOR through BuscaContadorNF, loads the XML bytes,
 * replaces its declaration and derives a file name from the first Id attribute.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Xml;

namespace MelveLin.Application.VEP.Modulo
{
    public class FaturamentoClienteModulo : BaseModulo
    {
        public FaturamentoClienteResponse ObterFaturamentoCliente(FaturamentoClienteRequest dadosFiltro)
        {
            // The value starts three months before now and is then adjusted by PrimeiroDia and
            // PrimeiraHora; it is the default start whenever DataInicial is null.
            var dataPadrao = DateTime.Now.AddMonths(-3);
            dataPadrao = dataPadrao.PrimeiroDia().PrimeiraHora();

            var dadosFaturamento = new FaturamentoClienteResponse
            {
                DataInicial = dadosFiltro.DataInicial ?? dataPadrao,
                DataFinal = dadosFiltro.DataFinal ?? DateTime.Now
            };

            // The request object is the bind source for :DataInicial, so the resolved start must
            // be written back or a null start would bind null. This mutates the caller's request,
            // so the fallback in ObterUltimoFaturamento always sees a non-null DataInicial.
            // DataFinal is not written back: with no end date the response reports now, but the
            // SQL gets no upper bound.
            dadosFiltro.DataInicial = dadosFaturamento.DataInicial;

            // The SELECT ends inside its WHERE clause, so date conditions are appended with "and".
            var sql = " " + SqlFaturamento() + " and FMC.DTA_ENTRADA_SAIDA >= :DataInicial";

            if (dadosFiltro.DataFinal.HasValue)
            {
                sql += " and FMC.DTA_ENTRADA_SAIDA <= :DataFinal";
            }

            sql += "  order by FMC.DTA_ENTRADA_SAIDA desc";
            dadosFaturamento.ListaFaturamento = DbContext.ObterLista<FaturamentoClienteModel>(sql, dadosFiltro);

            // An empty window is not returned as is; the caller instead gets the customer's most
            // recent billing, which may be older than the window.
            if (dadosFaturamento.ListaFaturamento.Count > 0)
                return dadosFaturamento;

            return ObterUltimoFaturamento(dadosFiltro, dataPadrao);
        }

        private FaturamentoClienteResponse ObterUltimoFaturamento(FaturamentoClienteRequest dadosFiltro, DateTime dataPadrao)
        {
            var dadosFaturamento = new FaturamentoClienteResponse
            {
                DataInicial = dadosFiltro.DataInicial ?? dataPadrao,
                DataFinal = dadosFiltro.DataFinal ?? DateTime.Now
            };

            // Ordered newest first with no lower bound, so the scalar read is the latest sale date
            // for the customer at or before DataFinal. It is null when the customer has no
            // matching rows.
            var dataPesquisa = DbContext.ObterScalar<DateTime?>(
            @"SELECT  FMC.DTA_ENTRADA_SAIDA FROM FAT_MOVIMENTO_CAPA FMC INNER JOIN FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA
                            and FMC.REVENDA = FMI.REVENDA and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                            and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                            and FMC.CONTADOR = FMI.CONTADOR) inner join FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                            inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = FMI.EMPRESA and PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                            inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = FMC.EMPRESA and OA.REVENDA = FMC.REVENDA and OA.CONTATO = FMC.CONTATO)
                            inner join FAT_VENDEDOR FV on (FV.EMPRESA = OA.EMPRESA and FV.REVENDA = OA.REVENDA and FV.VENDEDOR = OA.VENDEDOR)
                            inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA and GD.REVENDA = FMC.REVENDA and GD.DEPARTAMENTO = FMC.DEPARTAMENTO)
                            WHERE FMC.EMPRESA = :Empresa and FMC.REVENDA = :Revenda and FMC.CLIENTE = :Cliente and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO = 'N'
                            and FMC.STATUS = 'F' and GD.IDENTIFICACAO IN ('B', 'T') " + SqlFiltroDataFinal(dadosFiltro.DataFinal) + @" order by FMC.DTA_ENTRADA_SAIDA desc", dadosFiltro);

            if (dataPesquisa != null)
            {
                // Because dataPesquisa is already the newest date within the bound, ">=
                // :dataPesquisa" in practice returns only the rows stamped with that latest
                // moment.
                var sql = " " + SqlFaturamento() + " and FMC.DTA_ENTRADA_SAIDA >= :dataPesquisa " + SqlFiltroDataFinal(dadosFiltro.DataFinal);

                // An anonymous object is used because :dataPesquisa is not a property of the
                // request, and each bind name must match a member name. DataFinal is passed even
                // when null, where the SQL never references it.
                dadosFaturamento.ListaFaturamento = DbContext.ObterLista<FaturamentoClienteModel>(sql, new
                {
                    dadosFiltro.Empresa,
                    dadosFiltro.Revenda,
                    dadosFiltro.Cliente,
                    dataPesquisa,
                    dadosFiltro.DataFinal
                });

                // The reported start moves to the first row's date, which equals dataPesquisa. If
                // no date was found, DataInicial and DataFinal keep the window values and
                // ListaFaturamento is never assigned here.
                if (dadosFaturamento.ListaFaturamento.Count > 0)
                    dadosFaturamento.DataInicial = dadosFaturamento.ListaFaturamento[0].DataEntradaSaida;
            }
            return dadosFaturamento;
        }

        /// <summary>
        /// Returns an extra AND condition bound to :DataFinal, or an empty string so the query has
        /// no upper date bound.
        /// </summary>
        private string SqlFiltroDataFinal(DateTime? dataFinal)
        {
            if (dataFinal.HasValue)
            {
                return " and FMC.DTA_ENTRADA_SAIDA <= :DataFinal";
            }
            return "";
        }

        /// <summary>
        /// Column aliases match the property names that ObterLista fills. ValUnitario is the real
        /// total divided by quantity, rounded to 2 places, and 0 when quantity is zero, for example
        /// 100.00 / 3 gives 33.33. ValVenda treats a null discount as 0. There is no ORDER BY, so
        /// callers append their own conditions and ordering.
        /// </summary>
        private string SqlFaturamento()
        {
            return
                        @"SELECT FMI.QUANTIDADE Quantidade,
                            FMI.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                            FMI.SERIE_NOTA_FISCAL SerieNotaFiscal,
                            FMI.TIPO_TRANSACAO TipoTransacao,
                            PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                            PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                            FMC.DTA_ENTRADA_SAIDA DataEntradaSaida,
                            FMI.VAL_DESCONTO ValDesconto,
                            FMI.VAL_DEVERIA ValDeveria, 
                            ROUND(
                            case 
                                when FMI.QUANTIDADE <> 0 then 
                                    (FMI.VAL_TOTAL_REAL_ITEM / FMI.QUANTIDADE)
                                else 0 
                            end, 2) as ValUnitario,
                            FMI.VAL_FRETE_PF ValFretePf, 
                            FMI.VAL_FRETE ValFrete, 
                            FMI.VAL_CUSTO_REPOSICAO ValCustoReposicao,
                            FMI.VAL_CUSTO_MEDIO ValCustoMedio,
                            (COALESCE(FMI.VAL_PIS, 0) + COALESCE(FMI.VAL_COFINS, 0)) ValImpostos,
                            (FMI.VAL_TOTAL_REAL_ITEM - COALESCE(FMI.VAL_DESCONTO, 0)) ValVenda,
                            FV.NOME Nome,
                            FMC.CLIENTE Cliente
                            FROM FAT_MOVIMENTO_CAPA FMC INNER JOIN FAT_MOVIMENTO_ITEM FMI on (FMC.EMPRESA = FMI.EMPRESA
                            and FMC.REVENDA = FMI.REVENDA and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                            and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                            and FMC.CONTADOR = FMI.CONTADOR) inner join FAT_TIPO_TRANSACAO FTT on (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                            inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = FMI.EMPRESA and PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
                            inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = FMC.EMPRESA and OA.REVENDA = FMC.REVENDA and OA.CONTATO = FMC.CONTATO)
                            inner join FAT_VENDEDOR FV on (FV.EMPRESA = OA.EMPRESA and FV.REVENDA = OA.REVENDA and FV.VENDEDOR = OA.VENDEDOR)
                            inner join GER_DEPARTAMENTO GD on (GD.EMPRESA = FMC.EMPRESA and GD.REVENDA = FMC.REVENDA and GD.DEPARTAMENTO = FMC.DEPARTAMENTO)
                            WHERE FMC.EMPRESA = :Empresa and FMC.REVENDA = :Revenda and FMC.CLIENTE = :Cliente and FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO = 'N'
                            and FMC.STATUS = 'F' and GD.IDENTIFICACAO IN ('B', 'T') ";

        }

        public ResponseXMLNotaFiscalModel ObtemXMLFaturamento(RequestXMLNotaFiscalModel request)
        {
            // Only a UsuarioPossuiFuncao value of "S" continues; any other value falls through to
            // the exception at the end.
            var buscaFuncao = MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo.VerificaFuncao(request.Usuario, 631);

            if (buscaFuncao.UsuarioPossuiFuncao == "S")
            {
                // CONTADOR is resolved from the header table by the same five keys, since
                // FAT_MOVIMENTO_NFE needs it as part of its key.
                var contador = BuscaContadorNF(request);

                var sql = @"SELECT
                               XML_NFE AS XMLNotaFiscal
                             FROM
                               FAT_MOVIMENTO_NFE
                             WHERE
                               EMPRESA = :Empresa
                               AND REVENDA = :Revenda
                               AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                               AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                               AND TIPO_TRANSACAO = :TipoTransacao
                               AND CONTADOR = :Contador";

                var result = DbContext.Obter<ResponseXMLNotaFiscalModel>(sql, new
                {
                    request.Empresa,
                    request.Revenda,
                    request.NumeroNotaFiscal,
                    request.SerieNotaFiscal,
                    request.TipoTransacao,
                    Contador = contador
                });

                // A missing invoice row is reported with status 412.
                if (result == null)
                {
                    throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.", null, 412);
                }

                // On .NET Core, Encoding.Default is UTF-8, so the bytes are decoded as UTF-8.
                var xmlConvertido = System.Text.Encoding.Default.GetString(result.XMLNotaFiscal);

                XmlDocument xdoc = new XmlDocument();
                xdoc.LoadXml(xmlConvertido);

                // Removing the existing declaration ensures the document ends up with exactly one,
                // the one built below.
                foreach (XmlNode node in xdoc)
                {
                    if (node.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        xdoc.RemoveChild(node);
                    }
                }

                // The encoding set here only labels the declaration; the bytes produced below
                // still use Encoding.Default whatever value is declared.
                XmlDeclaration xmldecl = xdoc.CreateXmlDeclaration("1.0", null, null);

                if (!String.IsNullOrEmpty(request.EncodingXml))
                {
                    xmldecl.Encoding = request.EncodingXml;
                }
                else
                {
                    xmldecl.Encoding = "UTF-8";
                }

                XmlElement root = xdoc.DocumentElement;
                // Inserting before the root element makes the declaration the first node in the
                // output.
                xdoc.InsertBefore(xmldecl, root);

                // Uses the original string: it takes the text after the first "Id=" up to the next
                // ">" and strips quotes, so <x Id="abc"> gives abc. If no "Id=" occurs, indexing
                // [1] throws IndexOutOfRangeException.
                result.NomeDoArquivo = xmlConvertido.Split("Id=")[1].Split(">")[0].Replace("\"", string.Empty);

                // The rebuilt document, with the new declaration, replaces the raw bytes in the
                // returned model.
                result.XMLNotaFiscal = System.Text.Encoding.Default.GetBytes(xdoc.OuterXml);

                return result;
            }
            // The message combines the required function number with the description returned by
            // the permission check.
            throw new BeltaroException("Você não tem a função 631 - " + buscaFuncao.DescricaoFuncao + " para consultar esse serviço.", null, 412);
        }


        /// <summary>
        /// Returns the CONTADOR for one invoice header, identified by Empresa, Revenda,
        /// NumeroNotaFiscal, SerieNotaFiscal and TipoTransacao taken from the request.
        /// </summary>
        private int BuscaContadorNF(RequestXMLNotaFiscalModel dados)
        {
            var sql = @"SELECT
                          CONTADOR
                        FROM
                          FAT_MOVIMENTO_CAPA
                        WHERE
                          EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                          AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                          AND TIPO_TRANSACAO = :TipoTransacao";

            return DbContext.ObterScalar<int>(sql, dados);
        }
    }
}
