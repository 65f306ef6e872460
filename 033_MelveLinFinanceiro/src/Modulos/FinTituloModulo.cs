/*
 * Reads and writes financial title rows in FIN_TITULO, each identified by company, branch, title
 * number, installment (DUPLICATA), client and type, and also runs a few related lookups. A large
 * filtered query returns titles together with client, bank, department, last-payment and balance
 * figures. Other methods allocate operation and title numbers, insert titles, change their status,
 * attach DDA data, delete them, and read or set a Stone boleto status. The renegotiation preview
 * adds up the balances of the chosen titles and splits the total into installments with evenly
 * spaced due dates, returning models without writing them. Most writes take an optional
 * IDbTransaction and pass it on, so a caller can group several steps.
 */
using Dapper;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Financeiro.Modulos
{
    public partial class FinTituloModulo : BaseModulo
    {
        /// <summary>
        /// Helper created by each constructor; the context-taking constructor builds it on the same
        /// context it hands to the base class.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        public FinTituloModulo() : base()
        {
            this.funcoesGerais = new FuncoesGerais();
        }

        /// <summary>
        /// Gives one context to both the base class and the helper, so their queries go through the
        /// same connection object.
        /// </summary>
        public FinTituloModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.funcoesGerais = new FuncoesGerais(dbContext);
        }

        /// <summary>
        /// Returns the titles that match the filled-in properties of model, which Dapper binds by
        /// name to the :Name parameters. Empresa and Revenda are always applied. Each other filter
        /// is skipped when its property is null, because every clause has the form (column = :P OR
        /// :P IS NULL). A null Tipo falls back to 'CR', and Valor keeps titles whose value is at or
        /// below it. The status clause is added after the main text, and transaction is passed
        /// through to the query.
        /// </summary>
        public List<ConsultaTituloResult> ConsultaTitulo(ConsultaTituloRequest model, bool emitidoPagoParcialmente = true, IDbTransaction transaction = null)
        {
            #region SQL
            // SaldoTitulo is the title value minus its summed payments and summed returns, each
            // defaulting to 0, and is forced to 0 for status 'CA'. For example, a value of 1000
            // with payments of 300 and 200 and a return of 100 gives 400. DataPagamento, the
            // latest payment date, is filled only for 'PT'; ValorPagamento sums payments for 'PT'
            // or 'PP' and is otherwise 0.00. ValorMulta is VAL_TITULO * PER_MULTA_ATRASO / 100, so
            // 1000 at 2 gives 20. The FTP2 join keeps only the payment row with the highest
            // NRO_PAGAMENTO and supplies the notary, SPC, Serasa and notice costs.
            string sql = @"SELECT DISTINCT 
                            COALESCE(CAST(FPF.CPF AS varchar(15)), CAST(PFJ.CGC AS varchar(15)), '') CpfCnpj, 
                            FCL.FISJUR TipoCliente, 
	                        FCL.NOME NomeCliente, 
                            FCL.CLIENTE AS CodigoCliente,
	                        FCL.FANTASIA NomeFantasiaCliente, 
                            FCL.DDD_TELEFONE DDDTelefoneCliente,
                            FCL.TELEFONE TelefoneCliente,
                            FCL.DDD_CELULAR DDDCelularCliente,
                            FCL.CELULAR CelularCliente,
                            COALESCE(FCL.E_MAIL_TRABALHO, FCL.E_MAIL_CASA, '') EmailCliente,
	                        FTT.EMPRESA Empresa,
                            FTT.REVENDA Revenda,
                            FTT.TIPO AS Tipo,
                            FTT.ORIGEM Origem,
                            FTT.GRUPO AS Grupo,
                            FTT.TRANSACAO AS Transacao,
                            FTT.BANCO AS Banco,
                            FTT.STATUS AS Status,
                            FTT.USUARIO AS Usuario,
                            FTT.OPERACAO AS Operacao,
                            FTT.CAIXA AS Caixa,
                            FTT.REFCRUZADA AS RefCruzada,
                            FTT.VAL_MULTA ValMulta,
                            FTT.VAL_DESCONTO ValDesconto,
                            FTP2.VAL_DESPESAS_CARTORIO ValDespesaCartorio,
                            FTP2.VAL_SPC ValSpc,
                            FTP2.VAL_SERASA ValSerasa,
                            FTP2.VAL_NOTIF_JUDICIAL ValNotificacaoJudicial,
	                        GR.CNPJ CnpjRevenda,
                            FTT.TITULO Titulo, 
                            FTT.DUPLICATA Duplicata,  
                            FTT.DEPARTAMENTO Departamento,
                            FB.DES_BANCO DescricaoBanco,
                            GD.NOME DescricaoDepartamento, 
                            GD.IDENTIFICACAO OrigemDepartamento,     
                            FB.JUROS_REMESSA JurosRemessa, 
                            FB.MULTA_REMESSA MultaRemessa, 
                            FB.JUROS Juros, 
                            FB.MULTA_ATRASO_BLOQUETO MultaAtraso,
                            FTT.TIPO_COBRANCA TipoCobranca,
                            PRO.PROPOSTA PropostaAd,
                            ( FTT.VAL_TITULO * (FTT.PER_MULTA_ATRASO /100)) ValorMulta,
                            FTT.VAL_JUROS_MORA ValorJuros, 
                            FTT.VAL_TITULO ValorTitulo, 
	                        FTT.STATUS Status, 
                            CASE WHEN FTT.STATUS = 'PT' THEN
		                        ( Select max(TP.DTA_PAGAMENTO) 
		                          FROM FIN_TITULO_PAGAMENTO TP 
		                          WHERE TP.EMPRESA   = FTT.EMPRESA
                                    and TP.REVENDA   = FTT.REVENDA
                                    and TP.TITULO    = FTT.TITULO
                                    and TP.DUPLICATA = FTT.DUPLICATA
                                    and TP.CLIENTE   = FTT.CLIENTE
                                    and TP.TIPO = FTT.TIPO )
                                ELSE
	                               NULL
                            END DataPagamento,  
                           FTT.DTA_EMISSAO DataEmissao,
                           FTT.DTA_VENCIMENTO DataVencimento,
                           CASE WHEN ((FTT.STATUS = 'PT') or (FTT.STATUS = 'PP')) THEN
		                        ( Select SUM(VAL_PAGAMENTO) 
		                          FROM FIN_TITULO_PAGAMENTO TP 
		                          WHERE TP.EMPRESA   = FTT.EMPRESA
                                    and TP.REVENDA   = FTT.REVENDA
                                    and TP.TITULO    = FTT.TITULO
                                    and TP.DUPLICATA = FTT.DUPLICATA
                                    and TP.CLIENTE   = FTT.CLIENTE
                                    and TP.TIPO = FTT.TIPO )
                                ELSE
	                               0.00
                             END ValorPagamento, 
	                        FTT.VAL_PAGTO_NG ValorUltimaNegociacao, 	
	                        (Select max(CPR.DTA_PROVIDENCIA)
                                             from CAC_CONTATO CCO, CAC_PROVIDENCIA CPR
                                            where CCO.EMPRESA   = FTT.EMPRESA
                                              and CCO.REVENDA   = FTT.REVENDA
                                              and CCO.TITULO    = FTT.TITULO
                                              and CCO.DUPLICATA = FTT.DUPLICATA
                                              and CCO.CLIENTE   = FTT.CLIENTE
                                              and CCO.TIPO_DUPLICATA = FTT.TIPO
                                              and CPR.EMPRESA   = CCO.EMPRESA
                                              and CPR.REVENDA   = CCO.REVENDA
                                              and CPR.CONTATO   = CCO.CONTATO  ) DataUltimaNegociacao,
                            CASE
	                        WHEN FTT.STATUS = 'CA' THEN 0
	                            ELSE (FTT.VAL_TITULO - (COALESCE((
	                            SELECT
		                            SUM(VAL_PAGAMENTO)
	                        FROM
		                            FIN_TITULO_PAGAMENTO
	                        WHERE
		                            EMPRESA = FTT.EMPRESA
		                            AND REVENDA = FTT.REVENDA
		                            AND TITULO = FTT.TITULO
		                            AND DUPLICATA = FTT.DUPLICATA
		                            AND CLIENTE = FTT.CLIENTE
	                                AND TIPO = FTT.TIPO),
	                                0) + COALESCE((SELECT SUM(VAL_DEVOLUCAO) FROM FIN_DEVOLUCAO WHERE
		                                           EMPRESA = FTT.EMPRESA
		                                           AND REVENDA = FTT.REVENDA
		                                           AND TITULO = FTT.TITULO
		                                           AND DUPLICATA = FTT.DUPLICATA
		                                           AND CLIENTE = FTT.CLIENTE
		                                           AND TIPO = FTT.TIPO),
	                                0)))
	                        END SaldoTitulo,
                            FTT.LINHA_DIGITAVEL_COMP LinhaDigitavelBoleto
                        from 
	                        FIN_TITULO FTT
	                        LEFT JOIN (SELECT * FROM FIN_TITULO_PAGAMENTO FTP1
				                WHERE FTP1.NRO_PAGAMENTO = (SELECT 
								                MAX(FTP2.NRO_PAGAMENTO) 
							                FROM FIN_TITULO_PAGAMENTO FTP2 
							                WHERE FTP2.EMPRESA = FTP1.EMPRESA 
								                AND FTP2.REVENDA = FTP1.REVENDA 
								                AND FTP2.TITULO = FTP1.TITULO
								                AND FTP2.DUPLICATA = FTP1.DUPLICATA
								                AND FTP2.CLIENTE = FTP1.CLIENTE)) FTP2 on( FTT.EMPRESA = FTP2.EMPRESA and
                                                        FTT.REVENDA  = FTP2.REVENDA  and
                                                        FTT.TITULO  = FTP2.TITULO  and
                                                        FTT.DUPLICATA  = FTP2.DUPLICATA  and
                                                        FTT.CLIENTE  = FTP2.CLIENTE)
                            LEFT JOIN (select EMPRESA, CONDICAO,TIPO_RETORNO
		                                                from FAT_CONDICAO_PAGAMENTO) FCP
                                                        on (FCP.EMPRESA  = FTT.EMPRESA 
			                                            and FCP.CONDICAO = FTT.CONDICAO_PAGAMENTO)
							LEFT JOIN GER_REVENDA GR ON GR.EMPRESA = FTT.EMPRESA AND 
	                                                    GR.REVENDA = FTT.REVENDA
	                        LEFT JOIN GER_DEPARTAMENTO GD ON GD.EMPRESA = FTT.EMPRESA AND 
	                                                    GD.REVENDA = FTT.REVENDA AND
								                        GD.DEPARTAMENTO = FTT.DEPARTAMENTO
	                        LEFT JOIN FIN_BANCO FB ON FB.EMPRESA = FTT.EMPRESA AND 
	                                                    FB.REVENDA = FTT.REVENDA AND
								                        FB.BANCO = FTT.BANCO
	                        LEFT JOIN FAT_CLIENTE FCL ON FCL.CLIENTE = FTT.CLIENTE 
                            LEFT OUTER JOIN FAT_PESSOA_JURIDICA PFJ ON PFJ.CLIENTE = FCL.CLIENTE
                            LEFT OUTER JOIN FAT_PESSOA_fisica FPF ON FCL.CLIENTE = FPF.CLIENTE
                            left outer join (select EMPRESA, REVENDA, CONTATO, OPERACAO
	    		            from FAT_MOVIMENTO_CAPA) FMC
                                on (FMC.EMPRESA  = FTT.EMPRESA
                                and FMC.REVENDA  = FTT.REVENDA
                                and FMC.OPERACAO = FTT.OPERACAO)
                            left outer join (select P.EMPRESA, P.REVENDA, P.PROPOSTA, P.CONTATO
                            from VEI_PROPOSTA P
			                inner join CAC_CONTATO C
				                on (C.EMPRESA = P.EMPRESA 
					            and C.REVENDA = P.REVENDA 
					            and C.CONTATO = P.CONTATO)) PRO
                                on ((PRO.EMPRESA = FMC.EMPRESA 
			                    and PRO.REVENDA  = FMC.REVENDA 
			                    and PRO.CONTATO  = FMC.CONTATO) 
				                or (PRO.EMPRESA = FTT.EMPRESA 
				                and PRO.REVENDA  = FTT.REVENDA 
				                and PRO.PROPOSTA = FTT.PROPOSTA_AD))
                        WHERE 
	                        FTT.EMPRESA = :Empresa 
	                        AND FTT.REVENDA = :Revenda 
                            AND FTT.REVENDA = :Revenda
                            AND FTT.TIPO = COALESCE(:Tipo, 'CR')
                            AND(FTT.TITULO = :Titulo OR :Titulo IS NULL)
                            AND(FTT.DUPLICATA = :Duplicata OR :Duplicata IS NULL)
                           AND(FTT.CLIENTE = :Cliente OR :Cliente IS NULL)
                            AND(FTT.DTA_EMISSAO >= :DataInicioEmissao OR :DataInicioEmissao IS NULL)
                            AND(FTT.DTA_EMISSAO <= :DataFimEmissao OR :DataFimEmissao IS NULL)
                            AND(FTT.DTA_VENCIMENTO >= :DataInicioVencimento OR :DataInicioVencimento IS NULL)
                            AND(FTT.DTA_VENCIMENTO <= :DataFimVencimento OR :DataFimVencimento IS NULL)
                            AND(FTT.PAGAR_RECEBER = :PagarReceber 
                            OR :PagarReceber IS NULL)
                            AND(FTT.BANCO = :Banco OR :Banco IS NULL)
                            AND(FTT.VAL_TITULO <= :Valor OR :Valor IS NULL)
                            AND(FTT.OPERACAO = :Operacao OR :Operacao IS NULL)
                            AND(FCP.TIPO_RETORNO = :TipoRetorno OR :TipoRetorno IS NULL)
                            AND(PRO.PROPOSTA = :PropostaAd OR :PropostaAd IS NULL)  ";
            #endregion

            // An explicit status takes priority, and an empty string counts as no status. With no
            // status and emitidoPagoParcialmente true, only 'EM' and 'PP' titles are returned;
            // with false, no status filter is applied at all.
            if (!String.IsNullOrEmpty(model.Status))
            {
                // The base text ends in spaces and every appended clause ends in one, so the SQL
                // pieces stay separated; :Status is bound from model.Status.
                sql += $"AND FTT.STATUS = :Status ";
            }
            else if (emitidoPagoParcialmente)
            {
                sql += "AND FTT.STATUS IN ('EM', 'PP') ";
            }
            return DbContext.ObterLista<ConsultaTituloResult>(sql, model, transaction);
        }

        /// <summary>
        /// Reads the stored status of one Stone boleto by its id. No transaction parameter exists,
        /// so the read runs outside any caller transaction.
        /// </summary>
        public string GetStatusBoletoStone(string IdBoleto)
        {
            string sql = "SELECT STATUS_BOLETO_STONE FROM FIN_BOLETO_STONE WHERE ID_BOLETO_STONE = :IdBoleto";
            return DbContext.Obter<string>(sql, new { IdBoleto });
        }

        public void SetStatusBoletoStone(string IdBoleto, string Status)
        {
            string sql = "UPDATE FIN_BOLETO_STONE SET STATUS_BOLETO_STONE = :StatusBoleto WHERE ID_BOLETO_STONE = :IdBoleto";
            // Status is upper-cased before it is stored, so a null Status throws
            // NullReferenceException before any SQL runs.
            DbContext.Execute(sql, new { StatusBoleto = Status.ToUpper(), IdBoleto });
        }

        /// <summary>
        /// Reads the OPERACAO column of the single title identified by the full six-part key.
        /// </summary>
        public int ObterOperacaoModulo(int Empresa, int Revenda, string Duplicata, long Titulo, string Tipo, int CodigoCliente)
        {
            string sql = @"SELECT OPERACAO FROM FIN_TITULO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND DUPLICATA = :Duplicata AND 
            TITULO = :Titulo AND TIPO = :Tipo AND CLIENTE = :CodigoCliente";
            return DbContext.ObterScalar<int>(sql, new { Empresa, Revenda, Duplicata, Titulo, Tipo, CodigoCliente });
        }

        /// <summary>
        /// Allocates a new operation number, records it in GER_OPERACAO with the current local
        /// time, the fixed description and the given user, and returns it. The number is obtained
        /// before the record is inserted, and both steps use Transacao when one is given.
        /// </summary>
        public int GeraOperacao(int Empresa, int Usuario, int Revenda, IDbTransaction Transacao = null)
        {
            int Operacao;

            // These are local instances built on DbContext and are separate from the funcoesGerais
            // field.
            var funcoesGerais = new FuncoesGerais(DbContext);
            var operModulo = new GerOperacaoModulo(DbContext);

            // With a transaction, the Tran variant receives it, so the number lookup runs in the
            // same transaction as the insert below.
            if (Transacao != null)
            {
                Operacao = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0, Transacao);
            }
            else
            {
                Operacao = funcoesGerais.BuscaProximoNumero(Empresa, Revenda, "GER_OPERACAO", "OPERACAO", 1, "", 0);
            }

            GerOperacaoModel operacao = new GerOperacaoModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Operacao = Operacao,
                DtaOperacao = DateTime.Now,
                DesOperacao = "OPERAÇÃO FINANCEIRA",
                Usuario = Usuario
            };
            // Transacao is passed on even when it is null, so the insert follows the same
            // transactional choice as the number lookup.
            operModulo.CriaRegistroGerOperacao(operacao, Transacao);

            return Operacao;
        }

        /// <summary>
        /// The next title number is the highest existing TITULO plus one for the same company,
        /// branch, client and type, or 1 when there is none. For example, existing titles 5 and 7
        /// give 8. The value is read only, and no row is reserved by this call.
        /// </summary>
        public long GeraProximoTitulo(int Empresa, int Revenda, int Cliente, string Tipo, IDbTransaction Transacao = null)
        {
            var sql = @"SELECT COALESCE(MAX(TITULO), 0) + 1 FROM FIN_TITULO 
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND CLIENTE = :Cliente
                                AND TIPO = :Tipo";

            return DbContext.ExecuteScalar<long>(sql, new { Empresa, Revenda, Cliente, Tipo }, Transacao);

        }

        public void InsereNovoTitulo(FinTituloModel Titulo, IDbTransaction Transacao = null)
        {
            // Parameter names match FinTituloModel property names, which Dapper binds from Titulo.
            // Columns not listed here are not set by this insert.
            var sql = @"INSERT INTO FIN_TITULO
                            (
                                EMPRESA,
                                REVENDA,
                                TITULO,
                                DUPLICATA,
                                CLIENTE,
                                TIPO,
                                TIPO_COBRANCA,
                                DTA_EMISSAO,
                                DTA_VENCIMENTO,
                                DTA_CONTABIL,
                                HISTORICO,
                                VAL_TITULO,
                                PAGAR_RECEBER,
                                AUTORIZACAO,
                                STATUS,
                                CAIXA,
                                DEPARTAMENTO,
                                BANCO,
                                USUARIO,
                                OPERACAO,
                                GRUPO,
                                TRANSACAO,
                                ORIGEM,
                                REFCRUZADA,
                                REVENDA_REFCRUZADA
                            )
                            VALUES
                            (
                                :Empresa,
                                :Revenda,
                                :Titulo,
                                :Duplicata,
                                :Cliente,
                                :Tipo,
                                :TipoCobranca,
                                :DataEmissao,
                                :DataVencimento,
                                :DataContabil,
                                :Historico,
                                :ValorTitulo,
                                :PagarReceber,
                                :Autorizacao,
                                :Status,
                                :Caixa,
                                :Departamento,
                                :Banco,
                                :Usuario,
                                :Operacao,
                                :Grupo,
                                :Transacao,
                                :Origem,
                                :RefCruzada,
                                :RevendaRefCruzada
                                )";

            DbContext.Execute(sql, Titulo, Transacao);
        }

        /// <summary>
        /// Sets STATUS on the one title that matches all six key parts. The affected-row count is
        /// not checked, so a key that matches nothing finishes silently.
        /// </summary>
        public void AtualizaStatusTitulo(FinTituloChaveModel Titulo, string NovoStatus, IDbTransaction Transacao = null)
        {
            var sql = @"UPDATE FIN_TITULO SET STATUS = :NovoStatus
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND TITULO = :Titulo
                            AND CLIENTE = :Cliente
                            AND TIPO = :Tipo
                            AND DUPLICATA = :Duplicata";

            DbContext.Execute(sql, new 
            { 
                Empresa = Titulo.Empresa, 
                Revenda = Titulo.Revenda, 
                Titulo = Titulo.Titulo, 
                Cliente = Titulo.Cliente, 
                Tipo = Titulo.Tipo, 
                Duplicata = Titulo.Duplicata,
                NovoStatus = NovoStatus
            }, Transacao);
        }

        /// <summary>
        /// Transacao has no default here, so every caller must pass one explicitly, even if it is
        /// null.
        /// </summary>
        public void VinculaDadosDDA(FinTituloChaveModel Titulo, VinculaDadosDDAModel dados, IDbTransaction Transacao)
        {
            // This UPDATE filters on REVENDA as well, so only the title in the given branch is
            // updated.
            string Sql = @"UPDATE FIN_TITULO
                                         SET 
                                         ENVIADO = :Enviado,
                                         DDA = :Dda,
                                         DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao,
                                         CODIGO_BARRA_COMP = :CodigoBarra, 
                                         BANCO_REMESSA = :BancoRemessa,
                                         TIPO_LANCAMENTO = :TipoLancamento
                                         WHERE EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
                                        AND TITULO = :Titulo
                                        AND DUPLICATA = :Duplicata 
                                        AND CLIENTE = :Cliente
                                        AND TIPO = :Tipo";


            // The anonymous members take their property names, which are the names the :Empresa,
            // :CodigoBarra and other parameters bind to; :CodigoBarra fills CODIGO_BARRA_COMP.
            DbContext.Execute(Sql, new
            {
                Titulo.Empresa,
                Titulo.Revenda,
                Titulo.Titulo,
                Titulo.Cliente,
                Titulo.Tipo,
                Titulo.Duplicata,
                dados.Enviado,
                dados.Dda,
                dados.DtaUltimaAlteracao,
                dados.CodigoBarra,
                dados.BancoRemessa,
                dados.TipoLancamento
            }, Transacao);
        }

        /// <summary>
        /// Splits SomaTitulos into Parcelas installments whose total equals SomaTitulos exactly. A
        /// Parcelas of zero throws DivideByZeroException at the division.
        /// </summary>
        private decimal[] CriaParcelas(decimal SomaTitulos, int Parcelas)
        {
            // Each installment is the quotient passed through Arredonda(2). For example, 100 / 3
            // gives 33.33 if Arredonda(2) returns two decimal places.
            var valorParcela = (SomaTitulos / Parcelas).Arredonda(2);
            // The first installment absorbs the rounding remainder. Continuing the example, 33.33
            // + (100 - 99.99) = 33.34, so the installments 33.34, 33.33 and 33.33 sum to 100.
            var primeiraParcela = valorParcela + (SomaTitulos - (valorParcela * Parcelas));

            var parcelas = new decimal[Parcelas];
            parcelas[0] = primeiraParcela;
            for (int i = 1; i < parcelas.Length; i++)
            {
                parcelas[i] = valorParcela;
            }
            return parcelas;
        }

        /// <summary>
        /// Builds one due date per installment: the first is numeroDias after today, and each later
        /// one is numeroDias after the one before. With 3 installments and 30 days, this gives
        /// today +30, +60 and +90. A parcelas value of zero makes the assignment to index 0 throw.
        /// </summary>
        private DateTime[] CriaVencimentos(
            int parcelas,
            int numeroDias)
        {
            DateTime[] vencimentos = new DateTime[parcelas];
            DateTime dataInicio = DateTime.Now.Date;

            DateTime primeiroVencimento = dataInicio.AddDays(numeroDias).Date;
            vencimentos[0] = primeiroVencimento;
            for (int i = 1; i < vencimentos.Length; i++)
            {
                // Each date builds on the previous one, so the spacing is cumulative.
                vencimentos[i] = primeiroVencimento.AddDays(numeroDias).Date;
                primeiroVencimento = vencimentos[i];
            }

            return vencimentos;
        }

        /// <summary>
        /// Builds the replacement installments for a renegotiation and returns them without writing
        /// anything to the database.
        /// </summary>
        public List<FinTituloModel> PreVisualizaRenegociacao(FinRenegociacaoFinanceiraRequest Payload)
        {
            var novosTitulos = new List<FinTituloModel>();
            decimal SomaTitulos = 0;

            var DataProcesso = DateTime.Now;

            // A title with a null SaldoTitulo adds 0. The discount is then subtracted and the
            // surcharge added, each treated as 0 when null.
            Payload.TitulosRenegociados.ForEach(titulo => SomaTitulos += titulo.SaldoTitulo ?? 0);
            SomaTitulos -= (Payload.DadosRenegociacao.Desconto ?? 0.00m);
            SomaTitulos += (Payload.DadosRenegociacao.Acrescimo ?? 0.00m);

            // A total of zero or less is rejected. For example, balances of 500 and 300 with a
            // discount of 800 give 0 and throw.
            if (SomaTitulos <= 0.00m)
            {
                throw new BeltaroException("Valor do novo titulo menor ou igual a zero. Verifique o desconto aplicado.");
            }

            // Rounding is applied here, and the first amount carries the remainder, as in
            // CriaParcelas.
            var percelas = CriaParcelas(SomaTitulos, Payload.DadosRenegociacao.Parcelas);

            // The first due date is NumeroDias after the process date, with the time cut off.
            var vencimento = DataProcesso.AddDays(Payload.DadosRenegociacao.NumeroDias).Date;

            // The loop runs DadosRenegociacao.Parcelas times, the same count used to size the
            // amounts array, so percelas[i] is always in range.
            for (int i = 0; i < Payload.DadosRenegociacao.Parcelas; i++)
            {
                // Every installment gets type "P", status "EM", PagarReceber "R", and the same
                // fixed Titulo and Operacao values. Duplicata numbers run "01", "02", and so on;
                // PadLeft only adds a leading zero below 10.
                var tituloNovo = new FinTituloModel()
                {
                    Empresa = Payload.Empresa,
                    Revenda = Payload.Revenda,
                    Cliente = Payload.DadosRenegociacao.ClientePagamento,
                    Tipo = "P",
                    Titulo = 999,
                    Duplicata = (i + 1).ToString().PadLeft(2, '0'),
                    Autorizacao = "S",
                    Banco = Payload.DadosRenegociacao.Banco,
                    Caixa = Payload.DadosRenegociacao.Caixa,
                    PagarReceber = "R",
                    DataContabil = DataProcesso.Date,
                    DataVencimento = vencimento,
                    DataEmissao = DataProcesso.Date,
                    Historico = Payload.DadosRenegociacao.Historico,
                    Operacao = 999,
                    Origem = Payload.DadosRenegociacao.OrigemTitulo,
                    Status = "EM",
                    Usuario = Payload.Usuario,
                    ValorTitulo = percelas[i]
                };
                // The date advances after each installment, so with 30 days three installments
                // fall due at 30, 60 and 90 days after the process date.
                vencimento = vencimento.AddDays(Payload.DadosRenegociacao.NumeroDias).Date;
                novosTitulos.Add(tituloNovo);
            }

            return novosTitulos;
        }

        /// <summary>
        /// Deletes the title matching the six key properties of lista and returns a Portuguese
        /// message: either the number of deleted rows or a note that nothing was deleted.
        /// </summary>
        public string ExcluiRegistroFinTitulo(FinTituloModel lista, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM fin_titulo WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND TITULO = :Titulo
					AND DUPLICATA = :Duplicata
					AND CLIENTE = :Cliente
					AND TIPO = :Tipo";
            try
            {
                // result is the affected-row count returned by Execute; zero means no title
                // matched the key.
                var result = DbContext.Execute(sql, lista, transaction);
                if (result > 0) { return $"{result.ToString()} registro(s) excluído(s) com sucesso"; }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Any database failure is rethrown as BeltaroException, with the full original
                // exception text added to the message.
                throw new BeltaroException("Erro ao excluir registro na tabela 'fin_titulo'." + ex.ToString());
            }
        }

        /// <summary>
        /// Deletes every title of the given operation, whatever its client, title number or
        /// installment. No transaction is used, so the delete runs on its own.
        /// </summary>
        private void DesfazTitulo(int Empresa, int Revenda, int Operacao)
        {
            try
            {
                var sql = @"DELETE FROM FIN_TITULO 
                                WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND OPERACAO = :Operacao";

                DbContext.Execute(sql, new { Empresa, Revenda, Operacao });
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller carries on without knowing
                // whether the delete happened.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Descricao = "Erro ao excluir titulo renegociado.",
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Processo = EnumListaProcessos.Financeiro,
                    Operacao = 1,
                }, ex);
            }
        }

        /// <summary>
        /// Sets each title back to the Status stored in its own model, so the list must carry each
        /// title's status as it should end up.
        /// </summary>
        private void ReverteStatusTitulosRenegociados(List<FinTituloRenegociadoModel> TitulosRenegociados, IDbTransaction transaction = null)
        {
            try
            {
                // Each FinTituloRenegociadoModel is accepted where AtualizaStatusTitulo expects a
                // FinTituloChaveModel. The first failure ends the loop, and updates made before it
                // are kept.
                TitulosRenegociados.ForEach(Titulo => AtualizaStatusTitulo(Titulo, Titulo.Status, transaction));
            }
            catch (Exception ex)
            {
                // Failures are logged without company or branch and are not rethrown, so the
                // caller cannot tell whether every status was restored.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Descricao = "Erro ao reverter status dos titulos renegociados.",
                    Processo = EnumListaProcessos.Financeiro,
                    Operacao = 1,
                }, ex);
            }
        }
    }
}
