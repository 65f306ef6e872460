/*
 * Builds a detailed view of one fiscal note, identified by empresa, revenda, transaction type,
 * note number, series and contador. ObterDetalhesNf first loads the note header through
 * FatMovimentoCapaModulo and rejects the request if no header is found. It then fills the response
 * with header fields plus service, part and vehicle lines. Each kind of line comes from its own
 * SQL query, filtered by the same six keys and run on the shared DbContext. The service and part
 * totals are summed in memory after the lines are loaded.
 */
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaNf;
using MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaNf;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Oficina.Modulo.FichaSeguimento
{
    /// <summary>
    /// Read-only query module: every query goes through the DbContext handed to BaseModulo by the
    /// constructor.
    /// </summary>
    public class ConsultaDetalhadaNfModulo : BaseModulo
    {
        public ConsultaDetalhadaNfModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        /// <summary>
        /// The six key values are passed unchanged to the header lookup and to all three line
        /// queries, so every section of the response describes the same note.
        /// </summary>
        public ObterDetalhesNfResponse ObterDetalhesNf(int empresa,
                                                       int revenda,
                                                       string tipoTransacao,
                                                       long numeroNotaFiscal,
                                                       string serieNotaFiscal,
                                                       int contador)
        {
            // The header module is built on base.DbContext, so the header and its lines are read
            // through one context.
            var fatMovimentoModulo = new FatMovimentoCapaModulo(base.DbContext);
            var modelFatMovimento = fatMovimentoModulo.ObterRegistroFatMovimentoCapa(new DTO.Models.Faturamento.FatMovimentoCapaBaseModel() 
            {
                Empresa = empresa,
                Revenda = revenda,
                TipoTransacao = tipoTransacao,
                NumeroNotaFiscal = numeroNotaFiscal,
                SerieNotaFiscal = serieNotaFiscal,
                Contador = contador
            });

            // A missing header stops the call here, before any line query runs, so the caller gets
            // an exception rather than a partly filled response.
            if (modelFatMovimento == null)
                throw new BeltaroParametrosRequestInvalidos("Nota Fiscal inválida!");

            // The line lists are loaded inside the initializer in this order: services, parts,
            // vehicles. Vehicles get no computed total.
            var response = new ObterDetalhesNfResponse()
            {
                DadosNotaFiscal = new DadosNotaFiscalModel()
                {
                    TipoTransacao = modelFatMovimento.TipoTransacao,
                    NumeroNotaFiscal = modelFatMovimento.NumeroNotaFiscal,
                    SerieNotaFiscal = modelFatMovimento.SerieNotaFiscal,
                    Contador = modelFatMovimento.Contador,
                    DtaEntradaSaida = modelFatMovimento.DtaEntradaSaida,
                    DtaDocumento = modelFatMovimento.DtaDocumento,
                    DtaCancelamentoNota = modelFatMovimento.DtaCancelamentoNota
                },

                DadosServicos = new DadosServicosModel()
                {
                    Servicos = ListarServicos(empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contador),

                },

                DadosPecas = new DadosPecasModel()
                {
                    Pecas = ListarPecas(empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contador)
                },

                Veiculos = ListarVeiculos(empresa, revenda, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contador)
            };

            #region Calculando Valor Total do Serviço

            // The null-conditional leaves ValorTotal null if the service list is null, instead of
            // throwing. Otherwise the per-line ValTotal values, already net of discount in the
            // SQL, are added, e.g. 270.00 + 120.00 = 390.00.
            response.DadosServicos.ValorTotal = response.DadosServicos.Servicos?.Sum(x => x.ValTotal);

            #endregion

            #region Calculando Valor total da(s) Peça(s)

            // Parts follow the same rule. Each ValTotal is VAL_TOTAL_NOTA_ITEM minus VAL_DESCONTO
            // from ListarPecas, so the total is the net value of all parts.
            response.DadosPecas.ValorTotal = response.DadosPecas.Pecas?.Sum(x => x.ValTotal);

            #endregion

            return response;
        }

        /// <summary>
        /// Returns the note's service lines ordered by ORDEM. Codigo joins the service model and
        /// the labour code with a hyphen.
        /// </summary>
        public IEnumerable<DadosServicoModel> ListarServicos(
            int empresa,
            int revenda,
            string tipoTransacao,
            long numeroNotaFiscal,
            string serieNotaFiscal,
            int contador
            )
        {
            // The dialect name tells CNPUtils.SQLConcatCampos which concatenation syntax to emit.
            // Any context that is not SQL Server is treated as Oracle.
            var SGBD = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // Inner joins drop any service line whose service or labour row is missing; the mechanic
            // is left-joined, so lines with no mechanic keep a null name. ValTotal is the line total
            // minus its discount, e.g. 300.00 - 30.00 = 270.00.
            var query = $@"SELECT MS.ORDEM Ordem,
                                 {CNPUtils.SQLConcatCampos(SGBD, "SERV.MODELO_SERVICO", "'-'", "SERV.MAODEOBRA")} Codigo,
                                 MO.DES_RESUMIDA Descricao,
                                 MS.QUANTIDADE Quantidade,
                                 MS.VAL_NOTA_UNITARIO ValUnitario,
                                 MS.VAL_DESCONTO ValDesconto,
                                 (MS.VAL_NOTA_TOTAL - MS.VAL_DESCONTO) ValTotal,
                                 MEC.NOME NomeMecanico
                            FROM OFI_SERVICO           SERV,
                                 OFI_MAODEOBRA         MO,
                                 FAT_MOVIMENTO_SERVICO MS
                                 LEFT JOIN OFI_MECANICO MEC
                                   ON MEC.EMPRESA = MS.EMPRESA
                                  AND MEC.REVENDA = MS.REVENDA
                                  AND MEC.MECANICO = MS.MECANICO
                           WHERE MS.EMPRESA = :empresa
                             AND MS.REVENDA = :revenda
                             AND MS.TIPO_TRANSACAO = :tipoTransacao
                             AND MS.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                             AND MS.SERIE_NOTA_FISCAL = :serieNotaFiscal
                             AND MS.CONTADOR = :contador
                             AND SERV.EMPRESA = MS.EMPRESA
                             AND SERV.SERVICO = MS.SERVICO
                             AND MO.EMPRESA = SERV.EMPRESA
                             AND MO.MAODEOBRA = SERV.MAODEOBRA
                        ORDER BY MS.ORDEM";

            // Parameters are bound by name from the anonymous object, so each :name marker in the
            // SQL must match a property name here.
            return DbContext.ObterLista<DadosServicoModel>(sqlCommand: query,
                                                           parameters: new
                                                           {
                                                               empresa,
                                                               revenda,
                                                               tipoTransacao,
                                                               numeroNotaFiscal,
                                                               serieNotaFiscal,
                                                               contador
                                                           });
        }

        /// <summary>
        /// Returns the note's part lines ordered by ORDEM. The inner join to PEC_ITEM_ESTOQUE drops
        /// any line whose stock item row is missing for the same empresa.
        /// </summary>
        public IEnumerable<DadosPecaModel> ListarPecas(
            int empresa,
            int revenda,
            string tipoTransacao,
            long numeroNotaFiscal,
            string serieNotaFiscal,
            int contador
            )
        {
            // ValTotal is net of discount, e.g. item total 150.00 with discount 15.00 gives
            // 135.00. No unit value is selected for parts.
            var query = $@"SELECT MP.ORDEM Ordem, 
                                 PEC.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                 PEC.DES_ITEM_ESTOQUE DesItemEstoque,
                                 MP.QUANTIDADE Quantidade,
                                 MP.VAL_DESCONTO ValDesconto,
                                 (MP.VAL_TOTAL_NOTA_ITEM - MP.VAL_DESCONTO) ValTotal
                            FROM FAT_MOVIMENTO_ITEM MP,
                                 PEC_ITEM_ESTOQUE PEC
                           WHERE MP.EMPRESA = :empresa
                             AND MP.REVENDA = :revenda
                             AND MP.TIPO_TRANSACAO = :tipoTransacao
                             AND MP.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                             AND MP.SERIE_NOTA_FISCAL = :serieNotaFiscal
                             AND MP.CONTADOR = :contador
                             AND PEC.EMPRESA = MP.EMPRESA
                             AND PEC.ITEM_ESTOQUE = MP.ITEM_ESTOQUE
                        ORDER BY MP.ORDEM";

            return DbContext.ObterLista<DadosPecaModel>(sqlCommand: query,
                                                        parameters: new
                                                        {
                                                            empresa,
                                                            revenda,
                                                            tipoTransacao,
                                                            numeroNotaFiscal,
                                                            serieNotaFiscal,
                                                            contador
                                                        });
        }

        /// <summary>
        /// Returns the note's vehicle lines ordered by ORDEM. A line appears only if both its
        /// VEI_VEICULO row and that vehicle's VEI_MODELO row exist.
        /// </summary>
        public IEnumerable<ListarVeiculosModel> ListarVeiculos(
            int empresa,
            int revenda,
            string tipoTransacao,
            long numeroNotaFiscal,
            string serieNotaFiscal,
            int contador
            )
        {
            // Each vehicle line counts as a fixed quantity of 1. Unlike services and parts,
            // ValTotal is VAL_TOTAL as stored, with VAL_DESCONTO returned separately and not
            // subtracted.
            var query = $@"SELECT MV.ORDEM ORDEM, 
                                 MV.VEICULO Veiculo, 
                                 MO.DES_MODELO DesModelo, 
                                 CAST(1 AS NUMERIC) Quantidade,
                                 MV.VAL_DESCONTO ValDesconto,
                                 MV.VAL_TOTAL ValTotal
                            FROM FAT_MOVIMENTO_VEICULO MV, 
                                 VEI_VEICULO VE, 
                                 VEI_MODELO MO
                           WHERE MV.EMPRESA = :empresa
                             AND MV.REVENDA = :revenda
                             AND MV.TIPO_TRANSACAO = :tipoTransacao 
                             AND MV.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                             AND MV.SERIE_NOTA_FISCAL = :serieNotaFiscal 
                             AND MV.CONTADOR = :contador
                             AND MV.EMPRESA = VE.EMPRESA 
                             AND MV.VEICULO = VE.VEICULO
                             AND VE.EMPRESA = MO.EMPRESA 
                             AND VE.MODELO = MO.MODELO
                        ORDER BY MV.ORDEM";

            // Bound by name exactly as in the other two line queries. The :name markers must match
            // these property names.
            return DbContext.ObterLista<ListarVeiculosModel>(sqlCommand: query,
                                                             parameters: new
                                                             {
                                                                 empresa,
                                                                 revenda,
                                                                 tipoTransacao,
                                                                 numeroNotaFiscal,
                                                                 serieNotaFiscal,
                                                                 contador
                                                             });
        }
    }
}
