/*
 * Creates receivable bills in FIN_TITULO and card advance titles through the accounting module.
 * For a bill, a new operation number is taken from GER_OPERACAO and recorded before the
 * transaction opens, and the insert then runs inside that transaction. The public
 * IncluiTituloReceber overload takes an operation the caller already has and opens no transaction.
 * The private overload does both the allocation and the commit or rollback. Failures are rethrown
 * as plain Exception carrying only the message.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Geral;
using System;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses;

namespace MelveLin.Financeiro.Modulos
{
    public class TituloReceberModulo : BaseModulo
    {
        readonly Conexao con;
        /// <summary>
        /// Set once in the constructor and used only for the journal-issued check.
        /// </summary>
        IntegracaoContabilModulo integracaoContabil;

        public TituloReceberModulo()
        {
            con = new Conexao();
            integracaoContabil = new();
        }

        /// <summary>
        /// Entry point that allocates its own operation and transaction through the private
        /// overload.
        /// </summary>
        public void PostTituloReceber(TituloReceberModel tituloReceber)
        {
            IncluiTituloReceber(tituloReceber);
        }

        private void IncluiTituloReceber(TituloReceberModel tituloReceber)
        {
            FuncoesGerais g = new();
            var financeiroModulo = new FinanceiroModulo();
            int operacao = g.BuscaProximoNumero(tituloReceber.Empresa, tituloReceber.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0);            
            financeiroModulo.GravaNovaOperacao(tituloReceber.Empresa, tituloReceber.Revenda, operacao, tituloReceber.Usuario);
            // The operation was recorded before this line, so a rollback removes only the bill.
            con.IniciaTransacao();
            try
            {
                IncluiNovoTituloReceber(tituloReceber, operacao);
                con.FazCommit();
            }
            catch (Exception e)
            {
                con.FazRollback();
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Inserts under an operation supplied by the caller. No transaction is opened here, so
        /// nothing is rolled back on failure.
        /// </summary>
        public void IncluiTituloReceber(TituloReceberModel tituloReceber, int operacao)
        {
            try
            {
                IncluiNovoTituloReceber(tituloReceber, operacao);
            }
            catch(Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Writes one FIN_TITULO row of type CR with PAGAR_RECEBER "R", AUTORIZACAO and ACEITE "S",
        /// IMPRESSAO "N" and status EM. Unlike the payable row, PREVISAO is not set here.
        /// </summary>
        private void IncluiNovoTituloReceber(TituloReceberModel tituloReceber, int operacao)
        {
            // Bills whose accounting date falls in a period with a definitive journal already issued are refused.
            if (integracaoContabil.DiarioEmitido(tituloReceber.Empresa, tituloReceber.Revenda, tituloReceber.DataContabil ?? tituloReceber.DataEmissao))
            {
                throw new Exception("Livro Diário definitivo da contabilidade já emitido");
            }

            CNPComponentes.Insert client = new("FIN_TITULO", con.BancoDeDados);
            try
            {
                client.AddCampo("EMPRESA", tituloReceber.Empresa);
                client.AddCampo("REVENDA", tituloReceber.Revenda);
                client.AddCampo("TITULO", tituloReceber.Titulo);
                client.AddCampo("DUPLICATA", tituloReceber.Duplicata);
                client.AddCampo("CLIENTE", tituloReceber.Cliente);
                client.AddCampo("TIPO", "CR");
                client.AddCampo("TIPO_COBRANCA", tituloReceber.TipoCobranca);            
                // Nullable keys such as CAIXA, BANCO, GRUPO, TRANSACAO, ORIGEM and LOCALIZACAO are
                // added only when set.
                if (tituloReceber.Caixa != null)
                {
                    client.AddCampo("CAIXA", (int)tituloReceber.Caixa);
                }
                client.AddCampo("DEPARTAMENTO", tituloReceber.Departamento);
                if (tituloReceber.Banco != null)
                {
                    client.AddCampo("BANCO", (int)tituloReceber.Banco);
                }
                client.AddCampo("USUARIO", tituloReceber.Usuario);
                client.AddCampo("OPERACAO", operacao);
                if (tituloReceber.Grupo != null)
                {
                    client.AddCampo("GRUPO", (int)tituloReceber.Grupo);
                }
                if (tituloReceber.Transacao != null)
                {
                    client.AddCampo("TRANSACAO", (int)tituloReceber.Transacao);
                }
                if (tituloReceber.Origem != null)
                {
                    client.AddCampo("ORIGEM", (int)tituloReceber.Origem);
                }
                client.AddCampo("DTA_EMISSAO", tituloReceber.DataEmissao);
                client.AddCampo("DTA_VENCIMENTO", tituloReceber.DataVencimento);

                // Falls back to the issue date, matching the date the journal check above used.
                if (tituloReceber.DataContabil.HasValue)
                    client.AddCampo("DTA_CONTABIL", tituloReceber.DataContabil.Value);
                else
                    client.AddCampo("DTA_CONTABIL", tituloReceber.DataEmissao);
                
                client.AddCampo("HISTORICO", tituloReceber.Historico);
                client.AddCampo("VAL_TITULO", tituloReceber.ValorTitulo);
                client.AddCampo("PAGAR_RECEBER", "R");
                client.AddCampo("AUTORIZACAO", "S");
                client.AddCampo("IMPRESSAO", "N");
                client.AddCampo("ACEITE", "S");
                client.AddCampo("STATUS", "EM");
                client.AddCampo("NOSSONUMERO", tituloReceber.NossoNumero);
                client.AddCampo("DV_NOSSO_NUMERO", "");
                client.AddCampo("DTA_ULTIMA_ALTERACAO", DateTime.Now);
                if (tituloReceber.TaxaCobranca != null)
                {
                    client.AddCampo("TAXA_COBRANCA", (double)tituloReceber.TaxaCobranca);
                }
                client.AddCampo("PLANO_CONTRATO", tituloReceber.PlanoProposta);
                if (tituloReceber.Localizacao != null)
                {
                    client.AddCampo("LOCALIZACAO", (int)tituloReceber.Localizacao);
                }

                // Each optional charge column (ISS, instalment, insurance, interest, fine, court
                // notice, registry, SPC, Serasa, lien, bank fee, discount) is written only when
                // its value is present.
                if (tituloReceber.ValorISSRetido != null)
                {
                    client.AddCampo("VAL_ISS_RETIDO", (double)tituloReceber.ValorISSRetido);
                }
                if (tituloReceber.ValorParcela != null)
                {
                    client.AddCampo("VAL_PAGTO_NG", (double)tituloReceber.ValorParcela);
                }
                if (tituloReceber.ValorSeguro != null)
                {
                    client.AddCampo("VAL_SEGURO_NG", (double)tituloReceber.ValorSeguro);
                }
                if (tituloReceber.ValorJuros != null)
                {
                    client.AddCampo("VAL_JUROS_NG", (double)tituloReceber.ValorJuros);
                }
                if (tituloReceber.ValorMulta != null)
                {
                    client.AddCampo("VAL_MULTA_NG", (double)tituloReceber.ValorMulta);
                }
                if (tituloReceber.ValorNotifJudicial != null)
                {
                    client.AddCampo("VAL_N_JUDICIAL_NG", (double)tituloReceber.ValorNotifJudicial);
                }
                if (tituloReceber.ValorTGI != null)
                {
                    client.AddCampo("VAL_T_CARTORIO_NG", (double)tituloReceber.ValorTGI);
                }
                if (tituloReceber.ValorSPC != null)
                {
                    client.AddCampo("VAL_SPC_NG", (double)tituloReceber.ValorSPC);
                }
                if (tituloReceber.ValorSerasa != null)
                {
                    client.AddCampo("VAL_SERASA_NG", (double)tituloReceber.ValorSerasa);
                }
                if (tituloReceber.ValorGravame != null)
                {
                    client.AddCampo("VAL_GRAVAME_NG", (double)tituloReceber.ValorGravame);
                }
                if (tituloReceber.ValorTrfBancaria != null)
                {
                    client.AddCampo("VAL_TXBANCO_NG", (double)tituloReceber.ValorTrfBancaria);
                }
                if (tituloReceber.ValorDesconto != null)
                {
                    client.AddCampo("VAL_DESCONTO_NG", (double)tituloReceber.ValorDesconto);
                }

                con.ManipulasiData(CNPUtils.MontaSQLInsert(client));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Records a new operation, then asks ContabilidadeModulo to create the advance title for
        /// it. Returns the created title together with the operation number.
        /// </summary>
        public AdiantamentoTEFResponse CriaAdiantamentoTEF(CriaAdiantamentoTEFRequest Payload)
        {
            FuncoesGerais g = new();
            int operacao = g.BuscaProximoNumero(Payload.Empresa, Payload.Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0);
            // The operation row is inserted here with SQL and a fixed description, not through
            // GravaNovaOperacao.
            string sql = "INSERT INTO GER_OPERACAO\n                          (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO, DES_OPERACAO, USUARIO) \n                            VALUES\n                          (:Empresa,:Revenda,:Operacao ,:DataOperacao, 'TITULO AD/CR PAGTO', :Usuario)";
            
            DbContext.Execute(sql, new
            {
                Empresa = Payload.Empresa,
                Revenda = Payload.Revenda,
                Operacao = operacao,
                DataOperacao = Payload.DataOperacao ?? DateTime.Now,
                Usuario = Payload.Usuario
            });

            var modulo = new ContabilidadeModulo();
            // The lot number is sent empty, and a null PixStoneBanking becomes false.
            var retorno = modulo.CriaAdiantamentoTEF(new AdiantamentoTefModel
            {
                PEmpresa = Payload.Empresa,
                PRevenda = Payload.Revenda,
                POperacao = operacao,
                PCliente = Payload.Cliente,
                PBanco = Payload.Banco,
                PUsuario = Payload.Usuario,
                PNroLote = string.Empty,
                PParcelas = Payload.Parcelas,
                POrigem = Payload.OrigemAdiantamento,
                PDepartamento = Payload.Departamento,
                PValor = Payload.Valor,
                PHistorico = Payload.Historico,
                PDataOperacao = Payload.DataOperacao ?? DateTime.Now,
                POrigemCartao = Payload.OrigemCartao,
                PixStoneBanking = Payload.PixStoneBanking ?? false,
                PGrupo = Payload.GrupoAdiantamento,
                PTransacao = Payload.TransacaoAdiantamento,
            });

            // A non-zero Status means failure, and its Mensagem becomes the exception text. The
            // GER_OPERACAO row inserted above is not removed.
            if(retorno.Status != 0)
            {
                throw new Exception(retorno.Mensagem);
            }

            return new AdiantamentoTEFResponse
            {
                Titulo = retorno.pTitulo,
                Operacao = operacao
            };
        }
    }


}
