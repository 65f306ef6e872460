/*
 * Validation and lookup helpers for workshop service orders, each built around one or a few
 * parameterised SQL queries run through DbContext. Every method accepts an optional transaction
 * and passes it to its queries, so callers can make the reads and updates part of their own unit
 * of work. The checks cover warranty prices, maintenance contracts, plate format, odometer
 * readings, budget approval and the automatic release of a service call. Approval and odometer
 * decisions are handed to gerAprovacaoModulo and VerificarKm, and brand checks to
 * GerRevendaModulo. KmValida needs two queries in order, because the first finds the emission date
 * that filters the second.
 */
using MelveLin.Seguranca;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Extensions;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Passes every argument straight to gerAprovacaoModulo. The two ref parameters are handed
        /// on as ref, so whatever that module writes to aguardandoAprovacao and mensagem reaches
        /// the caller.
        /// </summary>
        public bool SolicitacaoAprovada(int empresa, int revenda, long contato, int funcao, int usuario, ref bool aguardandoAprovacao, decimal vlrSolicitado, decimal vlrSolicitadoMO, decimal perSolicitado,
                                decimal perSolicitadoMO, bool verificaTipoTela, ref string mensagem, DbTransaction conexao = null)
        {
            return gerAprovacaoModulo.SolicitacaoAprovada(empresa, revenda, contato, funcao, usuario, ref aguardandoAprovacao, vlrSolicitado, vlrSolicitadoMO, perSolicitado, perSolicitadoMO, verificaTipoTela, ref mensagem, conexao);
        }

        public bool LiberadoGWM(int empresa, int revenda, DbTransaction conexao = null)
        {
            var sqlC = "Select UTILIZA_GWM from GMC_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda";

            // Only an exact "S" in UTILIZA_GWM enables GWM. Any other value, a lowercase "s", or a
            // null result from the scalar query gives false.
            var retorno = DbContext.ExecuteScalar<string>(sqlC, new { empresa, revenda }, conexao);
            if (retorno == "S")
                return true;
            return false;
        }

        /// <summary>
        /// Verifica se o chassi informado tem CONTRATO DE MANUTENCAO
        /// </summary>
        public bool TemContratoManutencao(int empresa, int revenda, string chassi, DbTransaction conexao = null)
        {
            // A contract counts when it is linked to the chassis in this company and dealer and is
            // in force on the date bound to :data. Its start must be on or before that date, and
            // its end must be open (null) or on or after it.
            var sql = @"SELECT CM.CONTRATO
                     FROM OFI_CONTRATO_CHASSI CC,
                          OFI_CONTRATO_MANUTENCAO CM
                    WHERE CC.EMPRESA  = CM.EMPRESA
                      AND CC.REVENDA  = CM.REVENDA
                      AND CC.CONTRATO = CM.CONTRATO
                      AND CC.EMPRESA = :empresa
                      AND CC.REVENDA = :revenda
                      AND CC.CHASSI  = :chassi
                      AND CM.DTA_INICIAL <= :data
                      AND (CM.DTA_FINAL IS NULL OR 
                           CM.DTA_FINAL  >= :data ) ";

            // DateTime.Now.Date drops the time of day, so a contract whose DTA_FINAL is today
            // still matches even if that column holds a midnight value.
            var retorno = DbContext.ToListDictionary(sql, new { empresa, revenda, chassi, data = DateTime.Now.Date },
                                                     conexao);
            // A null result or an empty list both mean no contract. Otherwise the first row whose
            // text form is non-empty returns true.
            if (retorno == null) return false;
            foreach (var linha in retorno)
            {
                if (!string.IsNullOrEmpty(linha.ToString()))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 102.00.0 - Verifica se o formato da placa é válido
        /// </summary>
        public bool PlacaValida(string placa)
        {
            // The regex below is not anchored, but it also spans exactly seven characters, so this
            // length test forces the whole plate to match it.
            if (placa.Length != 7)
            {
                return false;
            }
            // Three letters, a digit, then a digit or letter, then two digits. This accepts both
            // "ABC1234" and "ABC1D23", and IgnoreCase also lets "abc1d23" pass.
            return placa.Match("[A-Z]{3}[0-9][0-9A-Z][0-9]{2}", RegexOptions.IgnoreCase).Success;
        }

        public bool KmValida(int empresa, int revenda, string chassi, int km, int nroVirada = -1, DbTransaction conexao = null)
        {
            DateTime? dataAbertura = null;
            // The subquery finds the latest emission date among the orders of the contacts tied to
            // this chassis. The outer query keeps that date only if a non-7 order has it, so the
            // result can be null.
            var sql = @"select max(OS.DTA_EMISSAO) DTA_EMISSAO
                     from OFI_ORDEM_SERVICO OS 
                     where OS.SITUACAO_OS <> 7 
                       and OS.DTA_EMISSAO = (Select max(SS.DTA_EMISSAO) 
                                               from OFI_ORDEM_SERVICO SS, OFI_ATENDIMENTO ATE 
                                              where ATE.CHASSI  = :chassi
                                                and ATE.EMPRESA = SS.EMPRESA 
                                                and ATE.REVENDA = SS.REVENDA 
                                                and ATE.CONTATO = SS.CONTATO 
                                                and OS.EMPRESA  = ATE.EMPRESA 
                                                and OS.REVENDA  = ATE.REVENDA 
                                                and OS.CONTATO  = ATE.CONTATO)";

            var data = DbContext.ExecuteScalar<DateTime?>(sql, new { chassi }, conexao);

            // When no date is found, dataAbertura stays null and is bound as null to :dtaEmissao
            // in the next query.
            if (data != null)
                dataAbertura = data;

            // Every column is wrapped in max(), so the query returns a single row of aggregates
            // for the orders issued on that date. If several orders share the date, each column
            // takes its own maximum, and the values may come from different orders.
            sql = @"select max(OS.REVENDA)      REVENDA, 
                          max(OS.NRO_OS)       NRO_OS, 
                           max(OS.NRO_VIRADA)   NRO_VIRADA, 
                           max(OS.KILOMETRAGEM) KM_ULTIMA_OS 
                      from OFI_ORDEM_SERVICO OS, OFI_ATENDIMENTO ATE 
                     where ATE.CHASSI      = :chassi
                       and OS.EMPRESA      = ATE.EMPRESA 
                       and OS.REVENDA      = ATE.REVENDA 
                       and OS.CONTATO      = ATE.CONTATO 
                       and OS.SITUACAO_OS <> 7 
                       and OS.DTA_EMISSAO  = :dtaEmissao ";

            var retorno = DbContext.ToDictionary(sql, new { chassi, dtaEmissao = dataAbertura }, conexao);

            // The brand check uses the caller's empresa and revenda, not the dealer of the last
            // order held in REVENDA.
            var gerRevendaModulo = new GerRevendaModulo(empresa, revenda, DbContext);

            var revendaOs = Convert.ToInt32(retorno["REVENDA"]);
            var isMarcaRennotia = gerRevendaModulo.Marca.VerificaMarca("RENNOTIA");

            // NRO_VIRADA and KM_ULTIMA_OS are replaced by 0 when null. REVENDA and NRO_OS go
            // through Convert.ToInt32 without a null check. nroVirada is passed unchanged,
            // including its default of -1.
            return VerificarKm(
                revendaOs,
                isMarcaRennotia,
                nroVirada,
                retorno["NRO_VIRADA"] != null ? Convert.ToInt32(retorno["NRO_VIRADA"]) : 0,
                retorno["KM_ULTIMA_OS"] != null ? Convert.ToInt32(retorno["KM_ULTIMA_OS"]) : 0,
                km,
                Convert.ToInt32(retorno["NRO_OS"])
               

                );
        }

        /// <summary>
        /// Busca o preco de garantia do balcao da tabela PEC_ITEM_ESTOQUE.
        /// </summary>
        public double BuscaPrecoGarantiaBalcao(int empresa, int itemEstoque, IDbTransaction dbTransaction = null)
        {
            float precoBalcaoGarantia = 0;
            var comando = @"Select PRECO_GARANTIA_BALCAO from PEC_ITEM_ESTOQUE where Empresa = :empresa and ITEM_ESTOQUE = :itemEstoque";

            // The price is read as text and converted with ToFloat. It is then held in a float and
            // widened to double on return.
            var retorno = DbContext.ExecuteScalar<string>(comando, new { empresa, itemEstoque }, dbTransaction);
            if (!string.IsNullOrEmpty(retorno))
            {
                precoBalcaoGarantia = (float)retorno.ToFloat();
            }
            //A IMPLEMENTACAO ORIGINAL DA G.W.M. ESPERA UM PRECO DIFERENTE DE ZERO PARA QUE REALIZE O CALCULO MESMO PARA
            //REGISTROS QUE ESTEJAM NA CRITICA DA SOLICITACAO COM PRECO ZERADO.
            if (precoBalcaoGarantia < 0.1)
            {
                precoBalcaoGarantia = 0.01F;
            }

            return precoBalcaoGarantia;

        }

        /// <summary>
        /// Marks as used ('UT') every revision-contract service and part row requested by this
        /// contact. With a shared transaction the two updates commit or roll back together; without
        /// one, each runs on its own.
        /// </summary>
        public void AtribuiStatusPecasServicos(int Empresa, int Revenda, long Contato, IDbTransaction dbTransaction = null)
        {
            var comando2 = "update OFI_CONTRATO_REVISAO_SERVICO  set STATUS = 'UT' where EMPRESA = :Empresa and REVENDA = :Revenda and SERVICO_SOL_CONTATO = :Contato";
            DbContext.Execute(comando2, new { Empresa, Revenda, Contato }, dbTransaction);

            comando2 = "update OFI_CONTRATO_REVISAO_PECA set STATUS = 'UT' where EMPRESA = :Empresa and REVENDA = :Revenda and PECA_SOL_CONTATO = :Contato  ";
            DbContext.Execute(comando2, new { Empresa, Revenda, Contato }, dbTransaction);
        }

        /// <summary>
        /// Busca o preco base da garantia da tabela PEC_ITEM_ESTOQUE.
        /// </summary>
        public decimal BuscaPrecoBaseGarantia(int Empresa, int ItemEstoque, DbTransaction dbTransaction = null)
        {
            decimal precoBalcaoGarantia = 0;
            var comando = @"Select PRECO_BASE_GARANTIA from PEC_ITEM_ESTOQUE where Empresa = :Empresa and ITEM_ESTOQUE = :ItemEstoque";

            // Same lookup pattern as BuscaPrecoGarantiaBalcao, but it reads PRECO_BASE_GARANTIA
            // and keeps the value as decimal throughout.
            var retorno = DbContext.ExecuteScalar<string>(comando, new { Empresa, ItemEstoque }, dbTransaction);
            if (!string.IsNullOrEmpty(retorno))
            {
                precoBalcaoGarantia = retorno.ToDecimal();
            }

            //A IMPLEMENTACAO ORIGINAL DA G.W.M. ESPERA UM PRECO DIFERENTE DE ZERO PARA QUE REALIZE O CALCULO MESMO PARA
            //REGISTROS QUE ESTEJAM NA CRITICA DA SOLICITACAO COM PRECO ZERADO.
            if (precoBalcaoGarantia < 0.01M)
            {
                precoBalcaoGarantia = 0.01M;
            }
            return precoBalcaoGarantia;

        }

        public bool VerificaOrcamentoAprovado(int Empresa, int Revenda, long Contato, string bloquearSemOrcamentoExt,
                                          string bloquearSemOrcamentoInt, string bloquearSemOrcamentoGar,
                                          string bloquearSemOrcamentoRev, DbTransaction conexao = null)
        {
            // The left outer join keeps each request of the contact even when it has no linked
            // budget. In that case NRO_ORCAMENTO and APROVADO come back empty for that row.
            var comando = @"select OO.NRO_ORCAMENTO, OO.APROVADO, OS.TIPO_SERVICO_OS                         
                     from OFI_SOLICITACAO OS                                                        
                          left outer join OFI_ORCAMENTO OO on (OO.EMPRESA = OS.EMPRESA              
                                                           and OO.REVENDA = OS.REVENDA              
                                                           and OS.CONTATO = OO.CONTATO              
                                                           and OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO) 
                    where OS.EMPRESA = :Empresa
                      and OS.REVENDA = :Revenda
                      and OS.CONTATO = :Contato";

            var retorno = DbContext.ToListDictionary(comando, new { Empresa, Revenda, Contato }, conexao);
            var gerRevendaModulo = new GerRevendaModulo(Empresa, Revenda, DbContext);
            // No rows means nothing to block, so the method falls through to true.
            if ((retorno != null) && (retorno.Count > 0))
            {
                foreach (var registro in retorno)
                {
                    // A row is checked only when the block flag for its service type is "S". Types
                    // E, I, G and R map to the four flags. For brand "SCA", type C also uses the
                    // warranty flag.
                    if ((registro["TIPO_SERVICO_OS"].ToString() == "E" && bloquearSemOrcamentoExt == "S")
                        || (registro["TIPO_SERVICO_OS"].ToString() == "I" &&
                            bloquearSemOrcamentoInt == "S")
                        || (registro["TIPO_SERVICO_OS"].ToString() == "G" &&
                            bloquearSemOrcamentoGar == "S")
                        || (registro["TIPO_SERVICO_OS"].ToString() == "R" &&
                            bloquearSemOrcamentoRev == "S")
                        ||
                        (gerRevendaModulo.Marca == "SCA" && registro["TIPO_SERVICO_OS"].ToString() == "C" &&
                         bloquearSemOrcamentoGar == "S"))
                    {
                        // A checked row fails when it has no budget number, or when its budget is
                        // marked "N" or has no approval value. For example, a type "I" row with
                        // bloquearSemOrcamentoInt "S" and no NRO_ORCAMENTO returns false at once.
                        if (string.IsNullOrEmpty(registro["NRO_ORCAMENTO"].ToString()) ||
                            registro["APROVADO"].ToString() == "N" || string.IsNullOrEmpty(registro["APROVADO"].ToString()))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public int VendedorUsuario(int Empresa, int Revenda, int Usuario)
        {
            var comando = @"select vendedor from fat_vendedor 
                            where empresa = :Empresa
                              and revenda = :Revenda
                              and usuario = :Usuario ";

            // Runs without a transaction argument. It returns the seller code converted with
            // ToInt, or 0 when the user has no seller row in this dealer.
            var retorno = DbContext.ExecuteScalar<string>(comando, new { Empresa, Revenda, Usuario });
            if (!string.IsNullOrEmpty(retorno))
            {
                return retorno.ToInt();
            }
            return 0;
        }

        public bool ExisteOS(int Empresa, int Revenda, int NroOS, DbTransaction conexao = null)
        {
            // ExecuteScalar on Select * reads only the first column of the first row. The order
            // counts as existing when that value is not null or empty.
            var comando = @"Select * from OFI_ORDEM_SERVICO
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and NRO_OS  = :NroOS";

            var retorno = DbContext.ExecuteScalar<string>(comando, new { Empresa, Revenda, NroOS }, conexao);
            if (!string.IsNullOrEmpty(retorno))
            {
                return true;
            }
            return false;
        }

        public bool LiberaAtendimentoOFI(int Empresa, int Revenda, long Contato, string Chassi,
                                     DbTransaction conexao = null)
        {
            bool prazoGarantiaOk = false;
            bool valorMaximoOk = false;
            int PrazoGarantiaAberturaOs = 0;
            decimal VlrAutorizadoAberturaOs = 0;
            decimal TotalMaoObra;

            var retornoLiberado = false;

            // Without a chassis, nothing is queried and the call is not released.
            if (!string.IsNullOrEmpty(Chassi))
            {
                var comando = @"Select PRAZO_GARANTIA_ABERTURA_OS, 
                             VLR_AUTORIZADO_ABERTURA_OS  
                        from OFI_PARAMETRO               
                       where EMPRESA = :Empresa
                         and REVENDA = :Revenda";

                // Both parameters must parse to positive numbers. A missing or non-numeric value
                // leaves its flag false, and the call is then refused.
                var retorno = DbContext.ToDictionary(comando, new { Empresa, Revenda }, conexao);

                if (int.TryParse(retorno["PRAZO_GARANTIA_ABERTURA_OS"]?.ToString(), out var prazoGarantiaAberturaOs))
                    PrazoGarantiaAberturaOs = prazoGarantiaAberturaOs;

                if (decimal.TryParse(retorno["VLR_AUTORIZADO_ABERTURA_OS"]?.ToString(), out var vlrAutorizadoAberturaOs))
                    VlrAutorizadoAberturaOs = vlrAutorizadoAberturaOs;

                prazoGarantiaOk = prazoGarantiaAberturaOs > 0;
                valorMaximoOk = vlrAutorizadoAberturaOs > 0;

                if (prazoGarantiaOk && valorMaximoOk)
                {
                    //Fiz dessa maneira para nao ficar no Try and Catch chato!
                    var dataVendaVeiculo = DbContext.ExecuteScalar<string>(
                        @"Select DTA_PRIMEIRA_VENDA   
                          from OFI_FICHA_SEGUIMENTO
                         where CHASSI = :Chassi ", new { Chassi }, conexao).ToDateTime();

                    // Counts whole calendar months between the first sale and now, ignoring days.
                    // A sale in month 11 seen in month 2 two years later gives (11-2)+12*(-2) =
                    // -15, so 15 months. Math.Abs also turns a future sale date into a positive
                    // count.
                    var mesesVeiculo = Math.Abs((dataVendaVeiculo.Month - DateTime.Now.Month) +
                                                (12 * (dataVendaVeiculo.Year - DateTime.Now.Year)));

                    // The call is refused when the vehicle is older than the configured warranty
                    // term in months. Equal to the term still passes.
                    if (mesesVeiculo > PrazoGarantiaAberturaOs)
                    {
                        prazoGarantiaOk = false;
                    }

                    var TotalPecas = 0m;
                    TotalMaoObra = 0;

                    // Each requested item adds quantity times unit price minus its discount. A
                    // null sum leaves the total at 0.
                    comando =
                        @"Select sum((QUANTIDADE * VAL_UNITARIO) - VAL_DESCONTO) VALOR
                         from OFI_PECA_SOLICITADA
                        where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and CONTATO = :Contato";

                    var retorno2 = DbContext.ExecuteScalar<string>(comando, new { Empresa, Revenda, Contato }, conexao);

                    if (!string.IsNullOrEmpty(retorno2))
                    {
                        TotalPecas = retorno2.ToDecimal();
                    }

                    comando =
                        @"Select sum((QUANTIDADE * VAL_UNITARIO) - VAL_DESCONTO) VALOR
                         from OFI_PECA_SOLICITADA
                        where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and CONTATO = :Contato";

                    var retorno3 = DbContext.ExecuteScalar<string>(comando, new { Empresa, Revenda, Contato }, conexao);

                    if (!string.IsNullOrEmpty(retorno3))
                    {
                        TotalMaoObra = retorno3.ToDecimal();
                    }

                    // The value rule fails only when the combined total is strictly above the
                    // authorized amount, so a total equal to it still passes.
                    if ((TotalPecas + TotalMaoObra) > VlrAutorizadoAberturaOs)
                    {
                        valorMaximoOk = false;
                    }

                }
                // Release needs both rules to hold: the vehicle is within the term and the
                // requested value is within the limit.
                retornoLiberado = prazoGarantiaOk && valorMaximoOk;
            }

            return retornoLiberado;
        }

        char? AprovacaoPendente(int empresa, int revenda, long contato, int funcao, IDbTransaction conexao = null)
        {
            // coalesce turns a null APROVADO into 'P', so a record that exists but has no decision
            // reads as pending.
            var comando = @"select coalesce(APROVADO, 'P') 
                          from GER_APROVACAO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and FUNCAO  = :funcao ";

            return DbContext.ExecuteScalar<char?>(comando, new { empresa, revenda, contato, funcao }, conexao);
        }
    }
}
