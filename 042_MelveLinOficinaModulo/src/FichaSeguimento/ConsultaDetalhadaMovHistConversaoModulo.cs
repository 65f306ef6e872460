/*
 * Finds OfiFichaConversaoCapaModulo rows for an empresa, revenda, numeroNotaFiscal and
 * serieNotaFiscal. If there are any, it builds a response from the first: its note and order
 * fields, plus the line entries that ListarServicos and ListarPecas return for that row's keys.
 * Both listing methods run the same join of OFI_FICHA_CONVERSAO_CAPA with OFI_FICHA_CONVERSAO_LANC
 * and differ only in filtering IDENTIFICACAO 'S' or 'P'. Each row also carries the sum of
 * VAL_TOTAL over all lines of that kind for its header. Each section's ValorTotal is then read
 * from the first row's sum, or set to 0 when the list is empty.
 */
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaMovHistConversao;
using MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaMovHistConversao;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo.FichaSeguimento
{
    public class ConsultaDetalhadaMovHistConversaoModulo : BaseModulo
    {
        public ConsultaDetalhadaMovHistConversaoModulo(IMelveLinDbContext? dbContext = null) : base(dbContext)
        {
        }

        public ObterDetalhesMovHistConversaoResponse ObterDetalhesMovimentoHistoricoConversao(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal)
        {
            var modelOfiFichaConversaoCapa = new OfiFichaConversaoCapaModulo(DbContext);
            var fichasConversao = modelOfiFichaConversaoCapa.Listar(empresa, revenda, numeroNotaFiscal, serieNotaFiscal);

            // With no matching header the method returns null rather than an empty response, so
            // callers must check for null.
            if (!fichasConversao.IsAny())
                return null;

            // When Listar yields several headers, only the first shapes the response. The listing
            // queries filter lines by the same four keys and join back on the emission date, so
            // they return lines of every header that shares those keys.
            var fichaConversao = fichasConversao.First();
            var response = new ObterDetalhesMovHistConversaoResponse()
            {
                DadosFichaConversao = new()
                {
                    NumeroNotaFiscal = fichaConversao.NumeroNotaFiscal,
                    SerieNotaFiscal = fichaConversao.SerieNotaFiscal,
                    DtaEntradaAberturaOs = fichaConversao.DtaEntradaAberturaOs,
                    DtaEntradaEmissao = fichaConversao.DtaEntradaEmissao,
                    NroOs = fichaConversao.NroOs
                },
                DadosServicos = new()
                {
                    Servicos = ListarServicos(fichaConversao.Empresa, fichaConversao.Revenda, fichaConversao.NumeroNotaFiscal, fichaConversao.SerieNotaFiscal)
                },
                DadosPecas = new()
                {
                    Pecas = ListarPecas(fichaConversao.Empresa, fichaConversao.Revenda, fichaConversao.NumeroNotaFiscal, fichaConversao.SerieNotaFiscal)
                },
            };

            // TotalServicos is the same subquery value on every row of a header, so the first row
            // holds the section sum: lines worth 100 and 50 both carry 150, giving 150. An empty
            // or null list makes FirstOrDefault yield null and the total 0.
            response.DadosServicos.ValorTotal = response.DadosServicos.Servicos?.FirstOrDefault()?.TotalServicos ?? 0;
            // The same rule applies to the 'P' lines, reading TotalPecas from the first row.
            response.DadosPecas.ValorTotal = response.DadosPecas.Pecas?.FirstOrDefault()?.TotalPecas ?? 0;

            return response;
        }

        public IEnumerable<DadosServicoModel> ListarServicos(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal)
        {
            // The correlated subquery sums VAL_TOTAL over every 'S' line of the header that the
            // row joins to, so each row returns its own ValTotal next to that header total. Rows
            // come back in LCTO order.
            var sql =
                @"SELECT OFCL.LCTO Lanc, 
                                 OFCL.CODIGO Codigo, 
                                 OFCL.DESCRICAO Descricao, 
                                 OFCL.QUANTIDADE Quantidade, 
                                 OFCL.VAL_TOTAL ValTotal,
                                 (SELECT SUM(OFCL2.VAL_TOTAL) FROM OFI_FICHA_CONVERSAO_LANC OFCL2
                                    WHERE OFCC.EMPRESA = OFCL2.EMPRESA
                                    AND OFCC.REVENDA = OFCL2.REVENDA
                                    AND OFCC.NUMERO_NOTA_FISCAL = OFCL2.NUMERO_NOTA_FISCAL
                                    AND OFCC.SERIE_NOTA_FISCAL = OFCL2.SERIE_NOTA_FISCAL
                                    AND OFCC.DTA_ENTRADA_EMISSAO = OFCL2.DTA_ENTRADA_EMISSAO
                                    AND OFCL2.IDENTIFICACAO = 'S') TotalServicos
                            FROM OFI_FICHA_CONVERSAO_CAPA OFCC, OFI_FICHA_CONVERSAO_LANC OFCL
                           WHERE OFCC.EMPRESA = OFCL.EMPRESA 
                             AND OFCC.REVENDA = OFCL.REVENDA
                             AND OFCC.NUMERO_NOTA_FISCAL = OFCL.NUMERO_NOTA_FISCAL
                             AND OFCC.SERIE_NOTA_FISCAL = OFCL.SERIE_NOTA_FISCAL
                             AND OFCC.DTA_ENTRADA_EMISSAO = OFCL.DTA_ENTRADA_EMISSAO
                             AND OFCL.IDENTIFICACAO = 'S'
                             AND OFCL.EMPRESA = :empresa
                             AND OFCL.REVENDA = :revenda
                             AND OFCL.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                             AND OFCL.SERIE_NOTA_FISCAL = :serieNotaFiscal
                        ORDER BY OFCL.LCTO";
            // The anonymous object's property names supply the :empresa, :revenda,
            // :numeroNotaFiscal and :serieNotaFiscal placeholders, so the two sides must stay
            // matched.
            return DbContext.ObterLista<DadosServicoModel>(sql, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal
            });
        }

        public IEnumerable<DadosPecaModel> ListarPecas(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal)
        {
            // Mirrors ListarServicos with IDENTIFICACAO 'P' in both the outer filter and the
            // subquery, so each row carries the sum over all 'P' lines of its header.
            var sql =
                @"SELECT OFCL.LCTO Lanc, 
                                 OFCL.CODIGO Codigo, 
                                 OFCL.DESCRICAO Descricao, 
                                 OFCL.QUANTIDADE Quantidade, 
                                 OFCL.VAL_TOTAL ValTotal,
                                 (SELECT SUM(OFCL2.VAL_TOTAL) FROM OFI_FICHA_CONVERSAO_LANC OFCL2 WHERE OFCC.EMPRESA = OFCL2.EMPRESA
                                    AND OFCC.REVENDA = OFCL2.REVENDA and OFCC.NUMERO_NOTA_FISCAL = OFCL2.NUMERO_NOTA_FISCAL
                                    AND OFCC.SERIE_NOTA_FISCAL = OFCL2.SERIE_NOTA_FISCAL and OFCC.DTA_ENTRADA_EMISSAO = OFCL2.DTA_ENTRADA_EMISSAO
                                    AND OFCL2.IDENTIFICACAO = 'P') TOTAL_PECAS
                            FROM OFI_FICHA_CONVERSAO_CAPA OFCC, OFI_FICHA_CONVERSAO_LANC OFCL
                           WHERE OFCC.EMPRESA = OFCL.EMPRESA 
                             AND OFCC.REVENDA = OFCL.REVENDA
                             AND OFCC.NUMERO_NOTA_FISCAL = OFCL.NUMERO_NOTA_FISCAL and OFCC.SERIE_NOTA_FISCAL = OFCL.SERIE_NOTA_FISCAL
                             AND OFCC.DTA_ENTRADA_EMISSAO = OFCL.DTA_ENTRADA_EMISSAO and OFCL.IDENTIFICACAO = 'P'
                             AND OFCL.EMPRESA = :empresa
                             AND OFCL.REVENDA = :revenda
                             AND OFCL.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                             AND OFCL.SERIE_NOTA_FISCAL = :serieNotaFiscal
                        ORDER BY OFCL.LCTO";
            return DbContext.ObterLista<DadosPecaModel>(sql, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal
            });
        }
    }
}
