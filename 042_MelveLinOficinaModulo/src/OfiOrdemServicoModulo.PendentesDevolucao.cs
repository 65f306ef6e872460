/*
 * Builds two read-only views for the workshop service order module. The first pairs billing notes
 * of one dealer: status 'C' notes with service lines and status 'F' notes with item lines, sharing
 * contact and order type. For each pair it finds a matching service order and joins the numbers
 * into a text list closed with -1. The second fills the vehicle header of the maintenance screen.
 * It uses the vehicle record found by chassis, the dealer's brand and the dealer's ICM parameter.
 * Query values come from the request object, and dates and the contact are written straight into
 * the SQL text.
 */
using MelveLin.DTO.Interfaces.Contabilidade;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Faturamento;
using MelveLin.Geral;
using RestSharp;
using System.Text.Json;
using MelveLin.DTO.Models.Veiculo;
using System.Net.Http.Headers;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json.Linq;
using RestSharp.Extensions;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Runs one query for note pairs, then one query per usable pair, so the cost grows with
        /// the number of pairs found. Returns an empty string when no order matches; otherwise
        /// returns a list such as "120, 135,  -1".
        /// </summary>
        private string RetornaOSPendentesDeDevolucao(OfiOrdemServicoRequest request)
        {
            // Collects each found order number followed by ", ". The same number can be added
            // twice when two note pairs lead to the same order.
            string retornoOS = "";
            string sqlOSPendentes = "";

            // Pairs a status 'C' note that has service lines (FMC) with a status 'F' note that has
            // item lines (FMC2). Both belong to the same company, dealer, contact and order type
            // E, I, R or G. The first NOT EXISTS drops FMC2 when another billed note names its
            // FATOPERACAO in FATOPERACAO_ORIGINAL. The second drops the pair when the contact
            // already has a billed note with service lines. FMC2.TIPO_OS must equal FMC.TIPO_OS,
            // so both selected type columns hold the same letter.
            string sqlValidaNotasPendentes =
                        $@"select distinct FMC.CONTATO CONTATO_NF_SERVICO,
                                           FMC2.CONTATO CONTATO_NF_PECA,
                                           FMC.TIPO_OS TIPO_OS_PECA,
                                           FMC2.TIPO_OS TIPO_OS_PECA
                                      from FAT_MOVIMENTO_CAPA FMC
                                inner join FAT_MOVIMENTO_SERVICO FMS on (    FMS.EMPRESA = FMC.EMPRESA
                                                                         and FMS.REVENDA = FMC.REVENDA
                                                                         and FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                                         and FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                                         and FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                                         and FMS.CONTADOR = FMC.CONTADOR 
                                                                        ),
                                           FAT_MOVIMENTO_CAPA FMC2
                                inner join FAT_MOVIMENTO_ITEM FMI on (    FMI.EMPRESA = FMC2.EMPRESA
                                                                      and FMI.REVENDA = FMC2.REVENDA 
                                                                      and FMI.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL 
                                                                      and FMI.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO 
                                                                      and FMI.SERIE_NOTA_FISCAL = FMC2.SERIE_NOTA_FISCAL 
                                                                      and FMI.CONTADOR = FMC2.CONTADOR 
                                                                     )
                                     where FMC.EMPRESA  = :CodigoEmpresa
                                       and FMC.REVENDA  = :CodigoRevenda
                                       and FMC.STATUS   = 'C'
                                       and FMC2.EMPRESA  = :CodigoEmpresa
                                       and FMC2.REVENDA  = :CodigoRevenda
                                       and FMC2.STATUS   = 'F'
                                       and FMC2.TIPO_OS  in ('E','I','R','G')
                                       and FMC2.TIPO_OS = FMC.TIPO_OS
                                       and FMC2.CONTATO = FMC.CONTATO
                                       and not EXISTS (select FMC3.NUMERO_NOTA_FISCAL 
                                                         from FAT_MOVIMENTO_CAPA FMC3
                                                        where FMC3.EMPRESA = FMC2.EMPRESA
                                                          and FMC3.REVENDA = FMC2.REVENDA
                                                          and FMC3.STATUS = 'F'
                                                          and FMC3.FATOPERACAO_ORIGINAL = FMC2.FATOPERACAO
                                                      )
                                       and not exists (    select (FMC4.NUMERO_NOTA_FISCAL)
                                                             from FAT_MOVIMENTO_CAPA FMC4
                                                       inner join FAT_MOVIMENTO_SERVICO FMS1 on (    FMS1.EMPRESA = FMC4.EMPRESA
                                                                                                 and FMS1.REVENDA = FMC4.REVENDA
                                                                                                 and FMS1.NUMERO_NOTA_FISCAL = FMC4.NUMERO_NOTA_FISCAL
                                                                                                 and FMS1.TIPO_TRANSACAO = FMC4.TIPO_TRANSACAO
                                                                                                 and FMS1.SERIE_NOTA_FISCAL = FMC4.SERIE_NOTA_FISCAL
                                                                                                 and FMS1.CONTADOR = FMC4.CONTADOR
                                                                                                 and FMC4.STATUS = 'F'
                                                                                                )
                                                            where FMC.EMPRESA = FMC4.EMPRESA
                                                              and FMC.REVENDA = FMC4.REVENDA
                                                              and FMC.CONTATO = FMC4.CONTATO
                                                              and FMC4.STATUS = 'F'
                                                      ) ";

            // The date filter applies only when a start date is given. A final date with no start
            // date is ignored, and the query then spans all dates.
            if (request.DataInicialNFPecasPendentesDevolucao != null)
            {
                if (request.DataFinalNFPecasPendentesDevolucao == null)
                {
                    // With only a start date, both notes must fall on exactly that day.
                    sqlValidaNotasPendentes += $" and FMC.DTA_ENTRADA_SAIDA = {request.DataInicialNFPecasPendentesDevolucao.Value.DataPSql(BancoDeDados)} " +
                                               $" and FMC2.DTA_ENTRADA_SAIDA = {request.DataInicialNFPecasPendentesDevolucao.Value.DataPSql(BancoDeDados)} ";
                }
                else
                {
                    // With both dates, each note must fall inside the inclusive range. The two
                    // notes may fall on different days of that range.
                    sqlValidaNotasPendentes += $" and FMC.DTA_ENTRADA_SAIDA  between " +
                                               $"{request.DataInicialNFPecasPendentesDevolucao.Value.DataPSql(BancoDeDados)}" +
                                               $"                                                              and " +
                                               $"{request.DataFinalNFPecasPendentesDevolucao.Value.DataPSql(BancoDeDados)}" +
                                               $"                               and FMC2.DTA_ENTRADA_SAIDA between " +
                                               $"{request.DataInicialNFPecasPendentesDevolucao.Value.DataPSql(BancoDeDados)}" +
                                               $"                                                              and " +
                                               $"{request.DataFinalNFPecasPendentesDevolucao.Value.DataPSql(BancoDeDados)} ";
                }
            }

            // The request object supplies the :CodigoEmpresa and :CodigoRevenda bind values, for
            // this query and for the later per-pair queries.
            List<IDictionary<string, object>> notas = DbContext.ToListDictionary(sqlValidaNotasPendentes, request);
            foreach (var fmc in notas)
            {
                // Skips a pair when either contact is null or not positive. The continue below
                // also keeps a stale order query from an earlier pair from running again.
                if (fmc["CONTATO_NF_SERVICO"] != null && fmc["CONTATO_NF_SERVICO"].ToString().ToInt() > 0 &&
                    fmc["CONTATO_NF_PECA"] != null && fmc["CONTATO_NF_PECA"].ToString().ToInt() > 0)
                {
                    #region SQL retorno pendencia
                    // The inner joins keep only orders that have at least one part line and at
                    // least one service line. The contact is inserted as the integer from ToInt,
                    // not as a bind value.
                    sqlOSPendentes = $@"     select distinct OOS.NRO_OS
                                                         from OFI_ORDEM_SERVICO OOS
                                                   inner join OFI_PECA_OS OPO    on (OPO.EMPRESA = OOS.EMPRESA and OPO.REVENDA = OOS.REVENDA and OPO.NRO_OS  = OOS.NRO_OS)
                                                   inner join OFI_SERVICO_OS OSO on (OSO.EMPRESA = OOS.EMPRESA and OSO.REVENDA = OOS.REVENDA and OSO.NRO_OS  = OOS.NRO_OS)
                                                   where OOS.EMPRESA  = :CodigoEmpresa
                                                     and OOS.REVENDA  = :CodigoRevenda
                                                     and OOS.CONTATO  = {fmc["CONTATO_NF_PECA"].ToString().ToInt()} ";
                    #endregion

                    // Narrows the orders to those whose flag for the pair's order type equals 9.
                    // For example, type "R" adds SERVICO_REVISAO = 9. The first query admits only
                    // E, I, R and G, so every pair reaching this point gets one of the four
                    // filters.
                    switch (fmc["TIPO_OS_PECA"].ToString())
                    {
                        case "E":
                            sqlOSPendentes += " and OOS.SERVICO_EXTERNO = 9 ";
                            break;

                        case "I":
                            sqlOSPendentes += " and OOS.SERVICO_INTERNO = 9 ";
                            break;

                        case "R":
                            sqlOSPendentes += " and OOS.SERVICO_REVISAO = 9 ";
                            break;

                        case "G":
                            sqlOSPendentes += " and OOS.SERVICO_GARANTIA = 9";
                            break;
                    }
                }
                else
                {
                    continue;
                }

                // Takes a single scalar even when several orders match. Only one order number is
                // added per note pair, and a null or non-positive result adds nothing.
                int? nrOs = DbContext.ObterScalar<int?>(sqlOSPendentes, request);
                if (nrOs != null && nrOs > 0)
                {
                    retornoOS += nrOs + ", ";
                }
            }
            if (!string.IsNullOrEmpty(retornoOS))
            {
                // Closes the trailing ", " with -1 so the text stays a complete comma-separated
                // list. For orders 120 and 135 this gives "120, 135,  -1". An empty result stays
                // empty.
                retornoOS += " -1";
            }
            return retornoOS;
        }

        /// <summary>
        /// Combines the vehicle record found by chassis, the brand of the company and dealer, and
        /// the dealer's parameter row into screen fields. It changes nothing in the request.
        /// </summary>
        public MntOrdemServicoDadosVeiculo MntOrdemServicoDadosVeiculos(TelaManutencaoRequest request)
        {
            var GerRevendaModulo = new GerRevendaModulo();
            var retorno = new MntOrdemServicoDadosVeiculo();

            // Placa, Frota, Modelo and both years below come from this chassis lookup. The model
            // description comes from the request item instead.
            RetornaOfiFichaSeguimento retornoDadosFichaSeguimento = RetornaDadosFichaSeguimento(request.ItemOS.Chassi);
            var marca = GerRevendaModulo.ObterMarca(request.ItemOS.CodigoEmpresa, request.ItemOS.CodigoRevenda);

            retorno.Placa = retornoDadosFichaSeguimento.Placa;
            retorno.Frota = retornoDadosFichaSeguimento.CodFrota;
            retorno.Modelo = retornoDadosFichaSeguimento.Modelo;        
            // The years are converted to text for display.
            retorno.AnoFab = retornoDadosFichaSeguimento.AnoFabricacao.ToString();
            retorno.AnoMod = retornoDadosFichaSeguimento.AnoModelo.ToString();
            retorno.Descricao = request.ItemOS.DescricaoModeloVeiculo;
            // Starts the ICM hint empty, so the hint is filled only when the ICM button is enabled
            // below.
            retorno.HintBtnICM = "";

            // Exact, case-sensitive match. Any other brand leaves BtnZENTEMEX at its default.
            if(marca == "ZENTEMEX")
                retorno.BtnZENTEMEX = true;

            // The button is turned on only when UTILIZA_CONSULTA_ICM is exactly "S" for this
            // company and dealer. Any other value turns it off, including lowercase "s".
            bool utilizaIntegracaoIcm = DbContext.Obter<string>($@"SELECT UTILIZA_CONSULTA_ICM from REN_PARAMETRO 
                                                                    where EMPRESA = :empresa and REVENDA = :revenda", 
                                                                                                 new { empresa=request.ItemOS.CodigoEmpresa,revenda=request.ItemOS.CodigoRevenda }) == "S";

            // Sets BtnICM and its hint together, so the hint text appears only with the button.
            if (utilizaIntegracaoIcm)
            {
                retorno.BtnICM = true;
                retorno.HintBtnICM = "Consulta veículo no ICM";
            }
            return retorno;
                    }

        #region Métodos Privados
        /// <summary>
        /// Returns true only for brand "RENNOTIA" with type "C". Both comparisons are exact and
        /// case-sensitive.
        /// </summary>
        private bool RetornaAbaRennotiaVisivel(string marca, string tipoMarca) 
        {               
            if(marca == "RENNOTIA" && tipoMarca == "C"){ return true; }                
                return false;
        }
            #endregion
        }
    }
