/*
 * Manages card payment reference rules in FIN_REF_PAGTO_CARTAO. Each rule is keyed by empresa,
 * revenda, card type, brand, acquirer, client and an instalment range, and carries a bank,
 * condition and admin fee. Three SelRegistro pickers supply the client, acquirer and brand codes,
 * and a brand value may hold several comma-separated codes that CriarListaBandeira turns into one
 * row per brand. Create and update share one database transaction, and create rejects a brand
 * whose new minimum does not exceed the highest existing maximum. ConsultaReferenciaConnect turns
 * a brand description into its code and picks the rule whose range holds a given instalment count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;

namespace MelveLin.Financeiro.Modulos
{
	/// <summary>
	/// Gets DbContext and the BeginTransaction, CommitTransaction and RollbackTransaction helpers
	/// from BaseModulo, and keeps no state of its own between calls.
	/// </summary>
	public class FinRefPagtoCartaoModulo : BaseModulo
	{
        /// <summary>
        /// Returns the highest QTDE_PARCELAS_CARTAO_MAX for the same key without the range. It
        /// binds BandeiraEscolhida, the single brand being processed, not the Bandeira list string.
        /// The caller reads 0 as "no rule yet for this brand".
        /// </summary>
        private int ObterParcelaMaxCartao(FinRefPagtoCartaoModel finRefPagtoCartao, IDbTransaction? transaction = null)
        {
            string query = @"SELECT 
	                         MAX(QTDE_PARCELAS_CARTAO_MAX)
                        FROM
	                        FIN_REF_PAGTO_CARTAO
                        WHERE 
	                        EMPRESA = :Empresa
                        AND
	                        REVENDA = :Revenda
                        AND
	                        TIPO_CARTAO = :TipoCartao
                        AND
	                        BANDEIRA = :BandeiraEscolhida
                        AND
	                        ADQUIRENTE = :Adquirente
                        AND
	                        CLIENTE = :Cliente";

            return DbContext.ObterScalar<int>(query, finRefPagtoCartao, transaction);
        }
        /// <summary>
        /// Used only to put a readable brand name into the overlap error raised by
        /// CadastrarRefPagtoCartao.
        /// </summary>
        private string ObterDescBandeira(int bandeira, IDbTransaction? transaction = null)
        {
            string query = @"SELECT DES_BANDEIRA FROM FIN_BANDEIRA WHERE BANDEIRA = :bandeira";

            return DbContext.Obter<string>(query, new { bandeira }, transaction);
        }
        /// <summary>
        /// Needs an exact match on DES_BANDEIRA. ConsultaReferenciaConnect uses it to turn a
        /// description into the numeric code that FIN_REF_PAGTO_CARTAO stores.
        /// </summary>
        private int ObterCodBandeira(string descBandeira, IDbTransaction? transaction = null)
        {
            string query = @"SELECT BANDEIRA FROM FIN_BANDEIRA WHERE DES_BANDEIRA = :descBandeira";

            return DbContext.ObterScalar<int>(query, new { descBandeira }, transaction);
        }
        /// <summary>
        /// Checks that the row being edited still exists, matching every key column and both range
        /// bounds against the model's Original values.
        /// </summary>
        private bool PossuiCadastro(FinRefPagtoCartaoUpdateModel finRefPagtoCartao, IDbTransaction? transaction = null)
        {
            string query = @"SELECT 
	                            BANDEIRA
                            FROM 
	                            FIN_REF_PAGTO_CARTAO 
                            WHERE  
	                            EMPRESA = :EmpresaOriginal
                            AND
	                            REVENDA = :RevendaOriginal
                            AND
	                            TIPO_CARTAO = :TipoCartaoOriginal
                            AND
	                            BANDEIRA = :BandeiraOriginal
                            AND
	                            ADQUIRENTE = :AdquirenteOriginal
                            AND
	                            CLIENTE = :ClienteOriginal
                            AND
	                            QTDE_PARCELAS_CARTAO_MIN = :QtdParcelasMinOriginal
                            AND
	                            QTDE_PARCELAS_CARTAO_MAX = :QtdParcelasMaxOriginal";

            // The scalar is the matched row's BANDEIRA code, so the result is true only when a row
            // is found and its brand code is above zero.
            return DbContext.ObterScalar<int>(query, finRefPagtoCartao, transaction) > 0 ? true : false;
        }
        /// <summary>
        /// Turns the brand string into entries whose Cod and Bandeira are the same code: "3,7"
        /// gives two entries (3 and 7), and "5" gives one. int.Parse throws on any piece that is
        /// not a number, such as the empty piece after a trailing comma in "3,". A null string
        /// throws at Contains.
        /// </summary>
        private List<InfoBandeira> CriarListaBandeira(string bandeira)
        {
            List<InfoBandeira> listaBandeira = new List<InfoBandeira>();
            if(bandeira.Contains(','))
            {
                string[] nals = bandeira.Split(',');
                foreach (var valor in nals)
                {
                    listaBandeira.Add(new InfoBandeira()
                    {
                        Cod = int.Parse(valor),
                        Bandeira = valor
                    });
                }
            }
            else
            {
                listaBandeira.Add(new InfoBandeira()
                {
                    Cod = int.Parse(bandeira),
                    Bandeira = bandeira
                });
            }
            return listaBandeira;
        }

        /// <summary>
        /// Offers FAT_CLIENTE rows with CLIFOR 'A' or 'F', ordered by code, as a single numeric
        /// choice. The chosen code fills the rule's CLIENTE.
        /// </summary>
        public SelRegistro SelRegistroReferenciaFornecedorCliente()
		{
            string commandSelRegistro
				= @"SELECT 
										FC.CLIENTE, 
                                        FC.NOME
										FROM 
										FAT_CLIENTE FC
                                    WHERE 
                                        FC.CLIFOR IN ('A','F')
                                    order by 
                                        FC.CLIENTE";


			SelRegistro selRegistro = new SelRegistro();

			selRegistro.fCampoChave = "Código;Nome";
			selRegistro.fCaption = "Selecione um Fornecedor";
			selRegistro.fSeparadorRegistro = ",";
			selRegistro.fChaveTipoString = false;
			selRegistro.Colunas = new string[] { "Código", "Nome" };
			selRegistro.fCommandText = commandSelRegistro;
			selRegistro.fMultiplaEscolha = false;
			selRegistro.fIndice = 0;

			selRegistro.execute();
			return selRegistro;
		}
        /// <summary>
        /// Single-choice acquirer picker. Its query has no ORDER BY, so rows come in whatever order
        /// the database returns.
        /// </summary>
        public SelRegistro SelRegistroAdquirente()
		{
            string commandSelRegistro
				= @"SELECT 
										ADQUIRENTE AS Adquirente, 
										DES_ADQUIRENTE AS DesAdquirente
										FROM 
										FIN_ADQUIRENTE";


			SelRegistro selRegistro = new SelRegistro();

			selRegistro.fCampoChave = "Adquirente;Descrição";
			selRegistro.fCaption = "Selecione um Adquirente";
			selRegistro.fSeparadorRegistro = ",";
			selRegistro.fChaveTipoString = false;
			selRegistro.Colunas = new string[] { "Adquirente", "Descrição" };
			selRegistro.fCommandText = commandSelRegistro;
			selRegistro.fMultiplaEscolha = false;
			selRegistro.fIndice = 0;

			selRegistro.execute();
			return selRegistro;
		}
        /// <summary>
        /// The only picker here that allows several choices. Its record separator is the same comma
        /// that CriarListaBandeira splits on.
        /// </summary>
        public SelRegistro SelRegistroBandeira()
		{
            string commandSelRegistro
				= @"SELECT 
										BANDEIRA AS Bandeira, 
										DES_BANDEIRA AS DesBandeira
										FROM 
										FIN_BANDEIRA";


			SelRegistro selRegistro = new SelRegistro();

			selRegistro.fCampoChave = "Bandeira;Descrição";
			selRegistro.fCaption = "Selecione uma Bandeira";
			selRegistro.fSeparadorRegistro = ",";
			selRegistro.fChaveTipoString = false;
			selRegistro.Colunas = new string[] { "Bandeira", "Descrição" };
			selRegistro.fCommandText = commandSelRegistro;
			selRegistro.fMultiplaEscolha = true;
			selRegistro.fIndice = 0;

			selRegistro.execute();
			return selRegistro;
		}
        /// <summary>
        /// Lists the rules of one empresa and revenda with readable descriptions. Because of the
        /// inner joins, a rule whose client, acquirer or brand has no matching row is left out.
        /// TIPO_CARTAO 'C' shows as CREDITO and any other value as DEBITO. Client 12 named ACME
        /// shows as "12 - ACME".
        /// </summary>
        public List<FinRefPagtoCartaoModel> ObterListaRefPagtoCartao(int empresa, int revenda)
        {
            string query = @"SELECT 
	                        frc.EMPRESA AS Empresa,
	                        frc.REVENDA AS Revenda,
	                        frc.TIPO_CARTAO AS TipoCartao,
	                         CASE WHEN frc.TIPO_CARTAO = 'C' THEN 'CREDITO' ELSE 'DEBITO' END AS TipoCartaoDescricao,
	                        frc.BANDEIRA AS Bandeira,
	                        fb.DES_BANDEIRA AS BandeiraDescricao,
	                        frc.ADQUIRENTE AS Adquirente,
	                        fa.DES_ADQUIRENTE AS AdquirenteDescricao,
	                        frc.CLIENTE AS Cliente,
	                        CONCAT(CONCAT(frc.CLIENTE,' - '),fc.NOME) AS ClienteDescricao,
	                        frc.QTDE_PARCELAS_CARTAO_MIN AS QtdParcelasMin,
	                        frc.QTDE_PARCELAS_CARTAO_MAX AS QtdParcelasMax,
	                        frc.BANCO AS Banco,
	                        frc.CONDICAO AS Condicao,
	                        frc.TAXA_ADMINISTRADORA AS TaxaAdministradora
                        FROM
	                        FIN_REF_PAGTO_CARTAO frc
	                    INNER JOIN FAT_CLIENTE fc
						  ON (fc.cliente = frc.cliente)
						INNER JOIN FIN_ADQUIRENTE fa
						  ON (fa.ADQUIRENTE = frc.ADQUIRENTE)
						INNER JOIN FIN_BANDEIRA fb
						  ON (fb.BANDEIRA = frc.BANDEIRA)
                        WHERE 
	                        EMPRESA = :empresa
                        AND
	                        REVENDA = :revenda";

            return DbContext.ObterLista<FinRefPagtoCartaoModel>(query, new { empresa, revenda });
        }
        /// <summary>
        /// Reloads one rule by all its key columns and both range bounds. It binds Bandeira
        /// directly, so the model must hold a single code here, not a comma list.
        /// </summary>
        public FinRefPagtoCartaoModel ObterRefPagtoCartao(FinRefPagtoCartaoModel finRefPagtoCartao)
        {
            string query = @"SELECT 
	                        EMPRESA AS Empresa,
	                        REVENDA AS Revenda,
	                        TIPO_CARTAO AS TipoCartao,
	                        BANDEIRA AS Bandeira,
	                        ADQUIRENTE AS Adquirente,
	                        CLIENTE AS Cliente,
	                        QTDE_PARCELAS_CARTAO_MIN AS QtdParcelasMin,
	                        QTDE_PARCELAS_CARTAO_MAX AS QtdParcelasMax,
	                        BANCO AS Banco,
	                        CONDICAO AS Condicao,
	                        TAXA_ADMINISTRADORA AS TaxaAdministradora
                        FROM
	                        FIN_REF_PAGTO_CARTAO
                        WHERE 
	                        EMPRESA = :Empresa
                        AND
	                        REVENDA = :Revenda
                        AND
	                        TIPO_CARTAO = :TipoCartao
                        AND
	                        BANDEIRA = :Bandeira
                        AND
	                        ADQUIRENTE = :Adquirente
                        AND
	                        CLIENTE = :Cliente
                        AND
	                        QTDE_PARCELAS_CARTAO_MIN = :QtdParcelasMin
                        AND
	                        QTDE_PARCELAS_CARTAO_MAX = :QtdParcelasMax";

            return DbContext.Obter<FinRefPagtoCartaoModel>(query, finRefPagtoCartao);
        }
        /// <summary>
        /// Inserts one row per brand code in Bandeira. It joins the caller's transaction when one
        /// is passed and opens its own otherwise. Once a brand fails the overlap check, the rows
        /// inserted for earlier brands are rolled back with the transaction. After the call, the
        /// model's BandeiraEscolhida holds the last code processed.
        /// </summary>
        public string CadastrarRefPagtoCartao(FinRefPagtoCartaoModel finRefPagtoCartao, IDbTransaction? transaction = null)
        {
            bool primeiraTransacao;
			transaction = BeginTransaction(out primeiraTransacao, transaction);
            try
            {
                string query = @"INSERT INTO FIN_REF_PAGTO_CARTAO 
						(
							EMPRESA,
							REVENDA,
							TIPO_CARTAO,
							BANDEIRA,
							ADQUIRENTE,
							CLIENTE,
							QTDE_PARCELAS_CARTAO_MIN,
							QTDE_PARCELAS_CARTAO_MAX,
							BANCO,
							CONDICAO,
							TAXA_ADMINISTRADORA
						)
					VALUES 
						(
							:Empresa,
							:Revenda,
							:TipoCartao,
							:BandeiraEscolhida,
							:Adquirente,
							:Cliente,
							:QtdParcelasMin,
							:QtdParcelasMax,
							:Banco,
							:Condicao,
							:TaxaAdministradora
						)";

                List<InfoBandeira> listaBandeira = CriarListaBandeira(finRefPagtoCartao.Bandeira);
                foreach (var bandeira in listaBandeira)
                {
                    // Set before the check and the insert, because both statements bind
                    // BandeiraEscolhida.
                    finRefPagtoCartao.BandeiraEscolhida = bandeira.Cod;

                    // Runs inside the transaction, so it sees rows written earlier in it. With a
                    // duplicate code such as "3,3", the second pass finds the first insert and is
                    // rejected.
                    int maxQtdeParcelas = ObterParcelaMaxCartao(finRefPagtoCartao, transaction);
                    
                    if(maxQtdeParcelas != 0)
                    {
                        // Compares only with the highest existing maximum, not the full range. If
                        // an existing rule covers 4 to 6, a new minimum of 6 is rejected (6 >= 6)
                        // and 7 is accepted. A new range of 1 to 3, lying below the old rule, is
                        // also rejected, because 6 >= 1.
                        if(maxQtdeParcelas >= finRefPagtoCartao.QtdParcelasMin)
                        {
                            // Thrown inside the try, so the catch below rolls back and rethrows it
                            // as a new BeltaroException with the same message.
                            throw new BeltaroException($"Não foi possivel cadastrar a referencia com a bandeira {ObterDescBandeira(finRefPagtoCartao.BandeiraEscolhida, transaction)}, a parcela minima entrou na faixa de outra referencia, parcela minima deve ser superior a {maxQtdeParcelas}.");
                        }
                    }

					DbContext.Execute(query, finRefPagtoCartao, transaction, true);
                }

				CommitTransaction(primeiraTransacao, transaction);

				return "Referencia de pagamento cadastrada";
			}
			catch (Exception ex)
			{
				// The rollback and commit depend on primeiraTransacao, so a transaction passed in
				// by the caller is left for that caller to finish. The error is then rethrown as a
				// BeltaroException carrying only the message.
				RollbackTransaction(primeiraTransacao, transaction);
				throw new BeltaroException(ex.Message);
			}

        }
        /// <summary>
        /// Updates the row identified by the model's Original values, and always opens its own
        /// transaction. Tracing Bandeira "3,7" over an existing row: the first pass finds the row
        /// and updates it to brand 3, and the second pass creates a new rule for brand 7. If no row
        /// matches and only one brand was chosen, nothing is written, yet the method still commits
        /// and reports success.
        /// </summary>
        public string AtualizarRefPagtoCartao(FinRefPagtoCartaoUpdateModel finRefPagtoCartao)
        {
            string query = @"UPDATE 
							FIN_REF_PAGTO_CARTAO
						SET 
							TIPO_CARTAO = :TipoCartao,
							BANDEIRA = :BandeiraEscolhida,
							ADQUIRENTE = :Adquirente,
							CLIENTE = :Cliente,
							QTDE_PARCELAS_CARTAO_MIN = :QtdParcelasMin,
							QTDE_PARCELAS_CARTAO_MAX = :QtdParcelasMax,
							BANCO = :Banco,
							CONDICAO = :Condicao,
							TAXA_ADMINISTRADORA = :TaxaAdministradora
						WHERE  
							EMPRESA = :EmpresaOriginal
						AND
							REVENDA = :RevendaOriginal
						AND
							TIPO_CARTAO = :TipoCartaoOriginal
						AND
							BANDEIRA = :BandeiraOriginal
						AND
							ADQUIRENTE = :AdquirenteOriginal
						AND
							CLIENTE = :ClienteOriginal
						AND
							QTDE_PARCELAS_CARTAO_MIN = :QtdParcelasMinOriginal
						AND
							QTDE_PARCELAS_CARTAO_MAX = :QtdParcelasMaxOriginal";

            List<InfoBandeira> listaBandeira = CriarListaBandeira(finRefPagtoCartao.Bandeira);

            // first stays true until the update runs, so PossuiCadastro is queried again on every
            // pass while no matching row has been found.
            var first = true;
            var possuiCadastro = false;

            bool primeiraTransacao;
            IDbTransaction transaction = BeginTransaction(out primeiraTransacao, null);
            try
            {
            foreach (var bandeira in listaBandeira)
            {
                if (first)
                {
                    possuiCadastro = PossuiCadastro(finRefPagtoCartao, transaction);
                }
                    
                if(possuiCadastro)
                {
                    // The SET clause writes BandeiraEscolhida, so the edited row takes the first
                    // code from the list, even when it differs from BandeiraOriginal.
                    finRefPagtoCartao.BandeiraEscolhida = bandeira.Cod;
                    // The UPDATE runs in the same transaction as the later inserts, so a later
                    // insert that fails rolls this update back.
                    DbContext.Execute(query, finRefPagtoCartao, transaction);
                    first = false;
                    // Cleared so that every later brand falls into the create branch below instead
                    // of updating the same row again.
                    possuiCadastro = false;
                }
                else if(listaBandeira.Count > 1)
                {
                    // Extra brands chosen on update are added as new rules through the create
                    // path, with the same overlap check. This call joins the transaction of the
                    // UPDATE above.
                    CadastrarRefPagtoCartao(new FinRefPagtoCartaoModel()
                    {
                        Empresa = finRefPagtoCartao.Empresa,
                        Revenda = finRefPagtoCartao.Revenda,
                        TipoCartao = finRefPagtoCartao.TipoCartao,
                        Bandeira = bandeira.Bandeira,
                        Adquirente = finRefPagtoCartao.Adquirente,
                        Cliente = finRefPagtoCartao.Cliente,
                        QtdParcelasMin = finRefPagtoCartao.QtdParcelasMin,
                        QtdParcelasMax = finRefPagtoCartao.QtdParcelasMax,
                        Banco = finRefPagtoCartao.Banco,
                        Condicao = finRefPagtoCartao.Condicao,
                        TaxaAdministradora = finRefPagtoCartao.TaxaAdministradora
                    }, transaction);
                }
            }

            CommitTransaction(primeiraTransacao, transaction);

            return "Referencia de pagamento atualizada";
            }
            catch (Exception)
            {
                RollbackTransaction(primeiraTransacao, transaction);
                // Rethrows the original exception unchanged. Errors from the nested create call
                // arrive here already wrapped as BeltaroException.
                throw;
            }
        }
        /// <summary>
        /// Deletes the one rule that matches all key columns and both range bounds, outside any
        /// explicit transaction. The message is returned whether or not a row matched.
        /// </summary>
        public string ExcluirRefPagtoCartao(FinRefPagtoCartaoModel finRefPagtoCartao)
        {
            string query = @"DELETE FROM FIN_REF_PAGTO_CARTAO 
						WHERE 
							EMPRESA = :Empresa
						AND
							REVENDA = :Revenda
						AND
							TIPO_CARTAO = :TipoCartao
						AND
							BANDEIRA = :BandeiraEscolhida
						AND
							ADQUIRENTE = :Adquirente
						AND
							CLIENTE = :Cliente
						AND
							QTDE_PARCELAS_CARTAO_MIN = :QtdParcelasMin
						AND
							QTDE_PARCELAS_CARTAO_MAX = :QtdParcelasMax";

            // Only the first code is used, so extra codes in a comma list are ignored.
            // CriarListaBandeira either throws or returns at least one entry, so index 0 is always
            // present.
            finRefPagtoCartao.BandeiraEscolhida = CriarListaBandeira(finRefPagtoCartao.Bandeira)[0].Cod;
                
            DbContext.Execute(query, finRefPagtoCartao);

            return "Referencia de pagamento excluida";
        }

        /// <summary>
        /// Finds the card reference that a POS Connect payment falls into: same company, current
        /// dealership, card type and brand (looked up by its description), with the instalment
        /// count inside the reference's range. Returns null when no reference matches.
        /// </summary>
        public FinRefPagtoCartaoUpdateModel.FinRefConnectRetornoModel ConsultaReferenciaConnect(FinRefPagtoCartaoUpdateModel.FinRefConnectModel finRefConnect, IDbTransaction? transaction = null)
        {
            // Overwrites the incoming model's Bandeira with the looked-up code, which the query
            // below binds as :Bandeira.
            finRefConnect.Bandeira = ObterCodBandeira(finRefConnect.DescBandeira, transaction);

            // BETWEEN includes both bounds: a rule for 1 to 3 matches 3 instalments but not 4. The
            // LEFT JOIN keeps a rule whose client has no FAT_CLIENTE row, leaving Fornecedor
            // empty. Acquirer and client are not filtered, so rules that differ only in those
            // columns are not told apart. Revenda is bound from RevendaCorrente, not Revenda.
            string query = @"SELECT 
	                        frc.BANCO AS Banco,
	                        frc.CONDICAO AS Condicao,
	                        frc.TAXA_ADMINISTRADORA AS TaxaAdministradora,
	                        fc.NOME AS Fornecedor,
	                        frc.CLIENTE AS Cliente
                        FROM
	                        FIN_REF_PAGTO_CARTAO frc
	                    LEFT JOIN FAT_CLIENTE fc
						  ON (fc.CLIENTE = frc.CLIENTE)
                        WHERE 
	                        frc.EMPRESA = :Empresa
                        AND
	                        frc.REVENDA = :RevendaCorrente
                        AND
	                        frc.TIPO_CARTAO = :TipoCartao
                        AND
	                        frc.BANDEIRA = :Bandeira
                        AND
	                        :QtdParcelas BETWEEN frc.QTDE_PARCELAS_CARTAO_MIN AND frc.QTDE_PARCELAS_CARTAO_MAX";

            return DbContext.Obter<FinRefPagtoCartaoUpdateModel.FinRefConnectRetornoModel>(query, finRefConnect, transaction);
        }
	}
}
