/*
 * Decides whether a dealer under a distributor may buy, using its customer credit data, and
 * returns a status, a message and a credit value of 0 or -1. ValidaDealer reads the dealer's
 * customer and credit-limit row and uses UtilizaLimiteGrupo to choose the group or the customer
 * limit. It then runs its checks in sequence, each writing to the same result object, so the last
 * failing check sets the message. FuncoesGerais, created at construction, supplies the credit
 * totals. The static Log traces each step to a text file and swallows its own errors.
 */
using System;
using System.IO;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.Parcerias.Modulo
{
    public class DealerModulo : BaseModulo
    {
        /// <summary>
        /// Built in Inicializa from the module's database context; ValidaDealer needs it before any
        /// credit check.
        /// </summary>
        private FuncoesGerais FuncoesGerais { get; set; }

        protected override void Inicializa(IMelveLinDbContext dbContext = null)
        {
            FuncoesGerais = new FuncoesGerais(dbContext);
        }

        public DealerModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            // Falls back to the base DbContext when none is passed, so FuncoesGerais uses the same
            // context as this module's queries.
            Inicializa(dbContext ?? DbContext);
        }

        public ValidaDealerMensagemModel ValidaDealer(string distribuidor, string dealerCode)
        {
            var situcaoCliente = 0;
            decimal? totalValor = 0;
            decimal? valorCreditoMaxUtilizado = 0;
            Log("Distribuidor :" + distribuidor + " DealerCode :" + dealerCode);

            // The customer group join is a LEFT JOIN, so the group limit and date are null for
            // customers without a group.
            var sqlValidateDealer = $@"
                                    SELECT CCRC.EMPRESA as Empresa, 
		                            CCRC.REVENDA as Revenda, 
		                            CCRC.CLIENTE as Cliente, 		
		                            fgc.LIMITE_CREDITO as LimiteCreditoGrupo,
		                            fgc.DATA_LIMITE_CREDITO_GRUPO as DataLimiteCreditoGrupo,		
		                            fc.DATA_LIMITE_CREDITO as DataLimiteCredito,
		                            fc.LIMITE_CREDITO as LimiteCredito,			 		 
		                            fc.SITUACAO_IRREGULAR as SituacaoIrregular, 
		                            fc.SITUACAO_CREDITO as SituacaoCredito,
		                            fc.BLOQUEIO_CREDITO as BloqueioCredito,
		                            fc.CONCEITO as Conceito		
                                    FROM CUM_CUMPAS_REVENDA_CLIENTE CCRC
                                    INNER JOIN CUM_PARAMETRO cp ON (CP.EMPRESA = CCRC.EMPRESA AND CP.REVENDA = CCRC.REVENDA)
                                    INNER JOIN FAT_CLIENTE fc ON (fc.CLIENTE = ccrc.CLIENTE)
                                    LEFT JOIN FAT_GRUPO_CLIENTE fgc on (fgc.GRUPO_CLIENTE = fc.GRUPO_CLIENTE)
                                    WHERE CP.CUMPAS_DISTRIBUIDOR = '{distribuidor?.Replace("'", "''")}'
                                    AND CCRC.DEALER_CODE = '{dealerCode?.Replace("'", "''")}' ";

            Log("SQL Validate: " + sqlValidateDealer);

            var responseValidate = DbContext.Obter<ValidaDealerParametrosModel>(sqlValidateDealer);

            if (responseValidate != null)
            {
                Log("[Linha: 59] Dealer: " + JsonConvert.SerializeObject(responseValidate).ToString());
            }
            else
            {
                Log("[Linha: 63] Dealer null");
            }

            var mensagemvalidate = new ValidaDealerMensagemModel();

            mensagemvalidate.Status = "Valid Dealer";
            mensagemvalidate.Mensagem = "Dealer ok";
            mensagemvalidate.CreditLimitValue = 0;

            if (responseValidate != null)
            {
                // When both limit dates are null, every credit check is skipped and the dealer
                // keeps the default "Valid Dealer" result.
                if (responseValidate.DataLimiteCreditoGrupo != null || responseValidate.DataLimiteCredito != null)
                {
                    var utilizaLimiteGrupo = UtilizaLimiteGrupo(responseValidate.Empresa, responseValidate.Revenda);

                    Log("[Linha: 77] UtilizaLimiteGrupo? : " + utilizaLimiteGrupo);

                    // The group date and limit are taken together only when both are set and the
                    // branch parameter is exactly "S". Example: group date set, group limit null
                    // and parameter "S" still give the customer's date and limit.
                    var dataLimite = responseValidate.DataLimiteCreditoGrupo != null && responseValidate.LimiteCreditoGrupo != null && utilizaLimiteGrupo == "S" ? responseValidate.DataLimiteCreditoGrupo : responseValidate.DataLimiteCredito;
                    var limiteCredito = responseValidate.DataLimiteCreditoGrupo != null && responseValidate.LimiteCreditoGrupo != null && utilizaLimiteGrupo == "S" ? responseValidate.LimiteCreditoGrupo : responseValidate.LimiteCredito;

                    // In C#, a comparison with a null nullable value is false, and && binds
                    // tighter than ||; so either an expired date or a negative limit triggers this
                    // branch.
                    if (dataLimite < DateTime.Now && dataLimite != null || limiteCredito < 0 && limiteCredito != null)
                    {
                        mensagemvalidate.Status = "Invalid Dealer";
                        mensagemvalidate.Mensagem = "Credit limit date expired";
                        mensagemvalidate.CreditLimitValue = -1;
                    }
                    else if (limiteCredito == null || limiteCredito == 0)
                    {
                        mensagemvalidate.Status = "Invalid Dealer";
                        mensagemvalidate.Mensagem = "No credit limit";
                        mensagemvalidate.CreditLimitValue = -1;
                    }

                    // Verifica credito maximo utilizado
                    FuncoesGerais.VerificaCreditoClienteB(responseValidate.Empresa,
                        responseValidate.Revenda, 0, 1, 0, responseValidate.Cliente, 1, "", DateTime.Now, ref totalValor, ref valorCreditoMaxUtilizado);

                    Log("[Linha: 109] Situação crédito: " + situcaoCliente);

                    // totalValor and valorCreditoMaxUtilizado are filled by reference in the call
                    // above. Example: limit 1000, total 700 and maximum used 400 sum to 1100, so
                    // "Credit limit exceed" replaces any earlier message. A null limit makes the
                    // test false and leads to the else branch.
                    if (totalValor + valorCreditoMaxUtilizado > limiteCredito)
                    {
                        mensagemvalidate.Status = "Invalid Dealer";
                        mensagemvalidate.Mensagem = "Credit limit exceed";
                        mensagemvalidate.CreditLimitValue = -1;
                    }
                    else
                    {
                        // Verifica situação credito para venda
                        situcaoCliente = FuncoesGerais.VerificaCreditoClienteB(responseValidate.Empresa,
                        responseValidate.Revenda, 0, 4, 0, responseValidate.Cliente, 1, "", DateTime.Now, ref totalValor, ref valorCreditoMaxUtilizado);

                        // The checks below are independent, and later ones overwrite earlier ones:
                        // a debtor who is also irregular reports "Irregular situation". An earlier
                        // expired or no-limit result stays only if none of them match.
                        if (situcaoCliente == 4) // devedor
                        {
                            mensagemvalidate.Status = "Invalid Dealer";
                            mensagemvalidate.Mensagem = "Debtor customer";
                            mensagemvalidate.CreditLimitValue = -1;
                        }

                        if (responseValidate.BloqueioCredito == "3" || responseValidate.BloqueioCredito == "5") // venda suspensa ou cpf irregular
                        {
                            mensagemvalidate.Status = "Invalid Dealer";
                            mensagemvalidate.Mensagem = "Suspended sale";
                            mensagemvalidate.CreditLimitValue = -1;
                        }

                        // ?.ToString() yields null for a null property, and null never equals "S".
                        if (responseValidate.SituacaoIrregular?.ToString() == "S") // situacao irregular
                        {
                            mensagemvalidate.Status = "Invalid Dealer";
                            mensagemvalidate.Mensagem = "Irregular situation";
                            mensagemvalidate.CreditLimitValue = -1;
                        }

                        if (responseValidate.SituacaoCredito?.ToString() == "0") // credito nao aprovado
                        {
                            mensagemvalidate.Status = "Invalid Dealer";
                            mensagemvalidate.Mensagem = "Unapproved credit";
                            mensagemvalidate.CreditLimitValue = -1;
                        }

                        if (responseValidate.Conceito?.ToString() == "6") // cliente catalogado
                        {
                            mensagemvalidate.Status = "Invalid Dealer";
                            mensagemvalidate.Mensagem = "Unapproved credit";
                            mensagemvalidate.CreditLimitValue = -1;
                        }
                    }
                }
            }
            else
            {
                // Also reached when the dealer link exists but its customer or branch parameter
                // row is missing, since those are inner joins.
                mensagemvalidate.Status = "Invalid Dealer";
                mensagemvalidate.Mensagem = "Dealer or Distributor not found";
                mensagemvalidate.CreditLimitValue = -1;
            }

            return mensagemvalidate;
        }
        /// <summary>
        /// Returns the branch setting as read; ValidaDealer treats only "S" as using the group
        /// limit.
        /// </summary>
        public string UtilizaLimiteGrupo(int emrpesa, int revenda)
        {
            var sqlValidateDealer = $@" SELECT fp.UTILIZAR_LIMITE_GRUPO 
                                    FROM FIN_PARAMETRO fp                                    
                                    WHERE fp.EMPRESA = '{emrpesa}'
                                    AND fp.REVENDA = '{revenda}' ";

            var response = DbContext.Obter<string>(sqlValidateDealer);

            return response;
        }

        /// <summary>
        /// Appends one entry to the named file in a fixed directory, creating the file first if it
        /// is missing. Any exception, including one rethrown by AppendLog, becomes a false return,
        /// which ValidaDealer ignores.
        /// </summary>
        public static bool Log(string mensagem, string nomeArquivo = "ValidaDealer_log.txt")
        {
            try
            {
                var DiretorioLog = "C:\\Temp\\";
                // Path.GetDirectoryName drops the trailing separator, leaving the directory to
                // combine with the file name.
                string path = Path.Combine(Path.GetDirectoryName(DiretorioLog), nomeArquivo);

                if (!File.Exists(path))
                {
                    File.Create(path).Close();
                }

                using (StreamWriter w = File.AppendText(path))
                {
                    AppendLog(mensagem, w);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Writes a blank line, a header with the current time and date, the indented message and a
        /// dashed separator; the catch rethrows, so errors reach Log.
        /// </summary>
        public static void AppendLog(string logMessage, TextWriter txtWriter)
        {
            try
            {
                txtWriter.Write("\r\nLog Entrada : ");
                txtWriter.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                txtWriter.WriteLine(" {0}", logMessage);
                txtWriter.WriteLine("------------------------------------");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
