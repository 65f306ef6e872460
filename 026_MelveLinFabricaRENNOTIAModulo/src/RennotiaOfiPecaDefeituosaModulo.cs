/*
 * Reads and maintains rows of the OFI_PECA_DEFEITUOSA table through the inherited DbContext, with
 * column aliases matching the RennotiaOfiPecaDefeituosaModel properties so the results map onto
 * that model. Reads filter by company and resale, by the five-column key, or by an optional OS/SG
 * filter joined to PEC_ITEM_ESTOQUE. Before its INSERT, creation runs
 * ValidarOfiPecaDefeituosaModel, which both rejects missing fields and fills MensagemConjunto. It
 * then runs lookups against stock items, service orders, suppliers and tax codes. Update only runs
 * the validation. Most data methods accept an optional IDbTransaction that is handed on to
 * DbContext, and failures surface as BeltaroException.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
	public class RennotiaOfiPecaDefeituosaModulo : BaseModulo
	{
		public RennotiaOfiPecaDefeituosaModulo() : this(null)
		{
		}
		public RennotiaOfiPecaDefeituosaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
		}

        #region CRUD
        /// <summary>
        /// Returns all rows for one company and resale; an empty list rather than an exception when
        /// nothing matches, since no count check follows.
        /// </summary>
        public List<RennotiaOfiPecaDefeituosaModel> ObterListaOfiPecaDefeituosa(int empresa, int revenda, IDbTransaction transaction = null)
		{

			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						NRO_SG NroSg,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						PRC_UNITARIO PrcUnitario,
						VAL_IPI ValIpi,
						SITUACAO Situacao,
						DEFEITO Defeito,
						FORNECEDOR Fornecedor,
						TIPO_GARANTIA TipoGarantia,
						CODIGO_TRIBUTACAO CodigoTributacao,
						DTA_VENDA DtaVenda,
						DTA_CERTIFICADO_GAR DtaCertificadoGar,
						NRO_OS NroOs,
						SITUACAO_ENVIO SituacaoEnvio,
						CONTATO_NOTA_REC ContatoNotaRec,
						CONTATO_NOTA_REM ContatoNotaRem,
						CONJUNTO Conjunto,
						MENSAGEM_CONJUNTO MensagemConjunto,
						VAL_BASE_ICMS_RETIDO ValBaseIcmsRetido,
						VAL_ICMS_RETIDO ValIcmsRetido,
						SOMA_ICMS_RETIDO SomaIcmsRetido,
						DESCRICAO Descricao
					FROM OFI_PECA_DEFEITUOSA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<RennotiaOfiPecaDefeituosaModel>(sql, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Looks up one row by the key Empresa, Revenda, Contato, NroSg and ItemEstoque, whose
		/// values come from the properties of identificadorRegistro with the same names as the
		/// named parameters.
		/// </summary>
		public RennotiaOfiPecaDefeituosaModel ObterRegistroOfiPecaDefeituosa(RennotiaOfiPecaDefeituosaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						NRO_SG NroSg,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						PRC_UNITARIO PrcUnitario,
						VAL_IPI ValIpi,
						SITUACAO Situacao,
						DEFEITO Defeito,
						FORNECEDOR Fornecedor,
						TIPO_GARANTIA TipoGarantia,
						CODIGO_TRIBUTACAO CodigoTributacao,
						DTA_VENDA DtaVenda,
						DTA_CERTIFICADO_GAR DtaCertificadoGar,
						NRO_OS NroOs,
						SITUACAO_ENVIO SituacaoEnvio,
						CONTATO_NOTA_REC ContatoNotaRec,
						CONTATO_NOTA_REM ContatoNotaRem,
						CONJUNTO Conjunto,
						MENSAGEM_CONJUNTO MensagemConjunto,
						VAL_BASE_ICMS_RETIDO ValBaseIcmsRetido,
						VAL_ICMS_RETIDO ValIcmsRetido,
						SOMA_ICMS_RETIDO SomaIcmsRetido,
						DESCRICAO Descricao
					FROM OFI_PECA_DEFEITUOSA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND NRO_SG = :NroSg
					AND ITEM_ESTOQUE = :ItemEstoque";

			return DbContext.Obter<RennotiaOfiPecaDefeituosaModel>(sql, identificadorRegistro, transaction);
		}
		/// <summary>
		/// Runs every check before the INSERT, so a failing check throws and nothing is written;
		/// the returned text only reports whether the INSERT affected rows.
		/// </summary>
		public string CriaRegistroOfiPecaDefeituosa(RennotiaOfiPecaDefeituosaModel registro, IDbTransaction transaction = null)
        {

			// Validation must come first: it also builds MensagemConjunto, which the INSERT below
			// stores in MENSAGEM_CONJUNTO.
			ValidarOfiPecaDefeituosaModel(registro);

			// Only the presence of the stock item for this company is checked; the row read is
			// discarded.
			BuscaItemEstoque(registro.Empresa, registro.ItemEstoque, transaction);

            VerificaNroOs(registro.NroOs);
			VerificaFornecedor(registro.Fornecedor);

			// A missing CodigoTributacao is rejected with the same message and PreconditionFailed
			// status as a code absent from GER_CODIGO_TRIBUTACAO, so callers see a single error
			// for both cases.
			if (registro.CodigoTributacao.HasValue)
			{
                VerificaCodigoTributacao((int)registro.CodigoTributacao,transaction);
            }
            else
            {
				throw new BeltaroException("[Erro 2234] Código de tributação inválido.", null, (int)HttpStatusCode.PreconditionFailed);
			}

			var sql = @"INSERT INTO OFI_PECA_DEFEITUOSA (
					EMPRESA,
					REVENDA,
					CONTATO,
					NRO_SG,
					ITEM_ESTOQUE,
					QUANTIDADE,
					PRC_UNITARIO,
					VAL_IPI,
					SITUACAO,
					DEFEITO,
					FORNECEDOR,
					TIPO_GARANTIA,
					CODIGO_TRIBUTACAO,
					DTA_VENDA,
					DTA_CERTIFICADO_GAR,
					NRO_OS,
					SITUACAO_ENVIO,
					CONTATO_NOTA_REC,
					CONTATO_NOTA_REM,
					CONJUNTO,
					MENSAGEM_CONJUNTO,
					VAL_BASE_ICMS_RETIDO,
					VAL_ICMS_RETIDO,
					SOMA_ICMS_RETIDO,
					DESCRICAO)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:NroSg,
					:ItemEstoque,
					:Quantidade,
					:PrcUnitario,
					:ValIpi,
					:Situacao,
					:Defeito,
					:Fornecedor,
					:TipoGarantia,
					:CodigoTributacao,
					:DtaVenda,
					:DtaCertificadoGar,
					:NroOs,
					:SituacaoEnvio,
					:ContatoNotaRec,
					:ContatoNotaRem,
					:Conjunto,
					:MensagemConjunto,
					:ValBaseIcmsRetido,
					:ValIcmsRetido,
					:SomaIcmsRetido,
					:Descricao)";

			// Execute returns the affected row count; zero yields a message instead of an
			// exception.
			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Validation runs here too, so MensagemConjunto is rebuilt from the new values on every
		/// update. Unlike creation, no stock, supplier, OS or tax-code lookups are done.
		/// </summary>
		public string AlteraRegistroOfiPecaDefeituosa(RennotiaOfiPecaDefeituosaModel registro, RennotiaOfiPecaDefeituosaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			ValidarOfiPecaDefeituosaModel(registro);

			// The SET list includes the key columns themselves, so a record can be moved to a new
			// key; the WHERE side uses the Original* parameters.
			var sql = @"UPDATE OFI_PECA_DEFEITUOSA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						NRO_SG = :NroSg,
						ITEM_ESTOQUE = :ItemEstoque,
						QUANTIDADE = :Quantidade,
						PRC_UNITARIO = :PrcUnitario,
						VAL_IPI = :ValIpi,
						SITUACAO = :Situacao,
						DEFEITO = :Defeito,
						FORNECEDOR = :Fornecedor,
						TIPO_GARANTIA = :TipoGarantia,
						CODIGO_TRIBUTACAO = :CodigoTributacao,
						DTA_VENDA = :DtaVenda,
						DTA_CERTIFICADO_GAR = :DtaCertificadoGar,
						NRO_OS = :NroOs,
						SITUACAO_ENVIO = :SituacaoEnvio,
						CONTATO_NOTA_REC = :ContatoNotaRec,
						CONTATO_NOTA_REM = :ContatoNotaRem,
						CONJUNTO = :Conjunto,
						MENSAGEM_CONJUNTO = :MensagemConjunto,
						VAL_BASE_ICMS_RETIDO = :ValBaseIcmsRetido,
						VAL_ICMS_RETIDO = :ValIcmsRetido,
						SOMA_ICMS_RETIDO = :SomaIcmsRetido,
						DESCRICAO = :Descricao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CONTATO = :OriginalContato
					AND NRO_SG = :OriginalNroSg
					AND ITEM_ESTOQUE = :OriginalItemEstoque";

			try
			{
				// RennotiaOfiPecaDefeituosaUpdateModel combines the new values with the original
				// key so both sets of named parameters resolve from one object.
				if (DbContext.Execute(sql, new RennotiaOfiPecaDefeituosaUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any database error is rethrown as a BeltaroException with PreconditionFailed
				// status, and the inner exception text is appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_PECA_DEFEITUOSA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada."+ex.ToString(), "", null, (int)HttpStatusCode.PreconditionFailed);
			}
		}

		public string ExcluiRegistroOfiPecaDefeituosa(int empresa, int revenda, char situacao, long contato, string nroOs, int itemEstoque, IDbTransaction transaction = null)
		{

			// A row is deleted only when all six columns match, including SITUACAO, so a row whose
			// situation differs from the one passed in is left untouched and the zero-count
			// message is returned.
			var sql = @"DELETE FROM OFI_PECA_DEFEITUOSA WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND SITUACAO = :situacao
					AND CONTATO = :contato
					AND NRO_SG = :nroOs
					AND ITEM_ESTOQUE = :itemEstoque";

			try
			{
				if (situacao != 3)
					throw new BeltaroException("Remessa Antecipada já possui nota fiscal gerada ou emitida.");

				// A model instance is used as the parameter object; only the six properties named
				// in the WHERE clause are set for binding.
				var excluidos = DbContext.Execute(sql, new RennotiaOfiPecaDefeituosaModel { Empresa = empresa, Revenda = revenda, Situacao = situacao, Contato = contato, NroSg = nroOs, ItemEstoque = itemEstoque }, transaction);

				if (excluidos > 0)
					return $"{excluidos} registro(s) excluído(s) com sucesso";

				return $"Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_PECA_DEFEITUOSA'." + ex.ToString());
			}
		}
        #endregion

        #region Métodos extras

		/// <summary>
		/// Returns the first row the DbContext yields for the filter. It throws when no filter is
		/// given or when nothing matches, so callers never receive null.
		/// </summary>
		public RennotiaOfiPecaDefeituosaModel ObterPecaDefeituosa(int empresa, int revenda, int? nroOs, int? nroSg, IDbTransaction transaction = null)
        {
			string strSql = "";

			// The SQL fragments are fixed text; the values themselves go through the :nroOs and
			// :nroSg parameters, so filter input never enters the SQL string.
			if(nroOs != null)
            {
				strSql += " AND OPD.NRO_OS = :nroOs ";
            }
			if(nroSg != null)
            {
				strSql += " AND OPD.NRO_SG = :nroSg ";
            }
			// With both filters null, strSql stays empty and the query would have no OS/SG
			// restriction, so the call is refused instead.
			if(string.IsNullOrWhiteSpace(strSql))
            {
				throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

			// The comma join with PIE.ITEM_ESTOQUE = OPD.ITEM_ESTOQUE adds ItemEstoquePub from the
			// stock table. Rows whose item has no matching stock row for that company value are
			// dropped. Only rows with CONJUNTO = 'S' qualify.
			var sql = @$"Select 
						OPD.EMPRESA Empresa,
						OPD.REVENDA Revenda,
						OPD.CONTATO Contato,
						OPD.NRO_SG NroSg,
						OPD.ITEM_ESTOQUE ItemEstoque,
						OPD.QUANTIDADE Quantidade,
						OPD.PRC_UNITARIO PrcUnitario,
						OPD.VAL_IPI ValIpi,
						OPD.SITUACAO Situacao,
						OPD.DEFEITO Defeito,
						OPD.FORNECEDOR Fornecedor,
						OPD.TIPO_GARANTIA TipoGarantia,
						OPD.CODIGO_TRIBUTACAO CodigoTributacao,
						OPD.DTA_VENDA DtaVenda,
						OPD.DTA_CERTIFICADO_GAR DtaCertificadoGar,
						OPD.NRO_OS NroOs,
						OPD.SITUACAO_ENVIO SituacaoEnvio,
						OPD.CONTATO_NOTA_REC ContatoNotaRec,
						OPD.CONTATO_NOTA_REM ContatoNotaRem,
						OPD.CONJUNTO Conjunto,
						OPD.MENSAGEM_CONJUNTO MensagemConjunto,
						OPD.VAL_BASE_ICMS_RETIDO ValBaseIcmsRetido,
						OPD.VAL_ICMS_RETIDO ValIcmsRetido,
						OPD.SOMA_ICMS_RETIDO SomaIcmsRetido,
						OPD.DESCRICAO Descricao,
						PIE.ITEM_ESTOQUE_PUB ItemEstoquePub
					 FROM OFI_PECA_DEFEITUOSA OPD,
						PEC_ITEM_ESTOQUE PIE
					WHERE OPD.EMPRESA = :empresa 
						AND PIE.EMPRESA = :revenda
						AND PIE.ITEM_ESTOQUE = OPD.ITEM_ESTOQUE
						AND OPD.CONJUNTO = 'S'{strSql}
					ORDER BY OPD.NRO_OS";


			// All four values are always passed, even when strSql does not reference nroOs or
			// nroSg.
			var r = DbContext.Obter<RennotiaOfiPecaDefeituosaModel>(sql, new { empresa, revenda, nroOs, nroSg }, transaction);

			if (r == null)
				throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");

			return r;
		}

		/// <summary>
		/// Throws on the first missing field, in the order listed. As a side effect it sets
		/// model.MensagemConjunto, which is why both save paths call it before writing.
		/// </summary>
		public void ValidarOfiPecaDefeituosaModel(RennotiaOfiPecaDefeituosaModel model)
        {
			if (string.IsNullOrEmpty(model.NroSg))
				throw new BeltaroException($"Campo requerido não informado. {nameof(model.NroSg)}");
			if (model.Quantidade <= 0)
				throw new BeltaroException($"Campo requerido não informado. {nameof(model.Quantidade)}");
			if (string.IsNullOrWhiteSpace(model.Fornecedor))
				throw new BeltaroException($"Campo requerido não informado. {nameof(model.Fornecedor)}");
			if (model.PrcUnitario <= 0)
				throw new BeltaroException($"Campo requerido não informado. {"Valor Original"}");
			if (model.ValIpi == null || model.ValIpi <= 0)
				throw new BeltaroException($"Campo requerido não informado. {"Valor do IPI"}");
			// Nullable<int>.ToString() returns an empty string when there is no value, so this
			// rejects a null NroOs.
			if (string.IsNullOrWhiteSpace(model.NroOs.ToString()))
				throw new BeltaroException($"Campo requerido não informado. {"Notal Fiscal RENNOTIA"}");
			if (model.DtaVenda == null )
				throw new BeltaroException($"Campo requerido não informado. {"Data da Nota Fiscal"}");

			// Picks the message template from Conjunto. For example, NroOs 1234 and NroSg "55"
			// give a text ending "NF 1234 <date> E NOSSA SG 55" in the devolution form, while the
			// other form cites the same NroOs, date and SG.
			if (string.IsNullOrWhiteSpace(model.Conjunto.ToString()))
				model.MensagemConjunto = $"PEÇA ENVIADA EM REMESSA ANTECIPADA CONFORME NOTA FISCAL NR. {model.NroOs} DE {model.DtaVenda?.ToShortDateString()} SG. {model.NroSg}";
			else
				model.MensagemConjunto = $"DEVOLUÇÃO DA RA {model.Conjunto} NF {model.NroOs} {model.DtaVenda?.ToShortDateString()} E NOSSA SG {model.NroSg}";
		}

        /// <summary>
        /// Builds a fresh screen-state model whose flags depend on request.Situacao. It does not
        /// read the database, which is why it can be static.
        /// </summary>
        public static OfiPecaDefeituosaInicializaTelaModel InicializaTela(RennotiaOrdemDeServicoIniTelaRequesModel request)
        {
            var descricao = "";

            var resp = new OfiPecaDefeituosaInicializaTelaModel();

            if (resp.DbEdtChave.ToString() != "")
            {
                // Any situation other than 3 locks every editing control and the maintenance
                // navigator; situation 3 enables them all.
                if (request.Situacao != 3)
                {
                    resp.NavManutencao = false;
					resp.DbEdtChave = false;
                    resp.EdtNroSG = false;
                    resp.EdtConjunto = false;
                    resp.EdtDescricao = false;
                    resp.EdtQtde = false;
                    resp.EdtValor = false;
                    resp.EdtValorIPI = false;
                    resp.EdtNF = false;
                    resp.EdtDtaNotaFiscal = false;
                    resp.EdtNumRemessaAntecipada = false;
                    resp.BtnProcuraItem = false;
                }
                else
                {
                    resp.NavManutencao = true;
					resp.DbEdtChave = true;
					resp.EdtNroSG = true;
                    resp.EdtConjunto = true;
                    resp.EdtDescricao = true;
                    resp.EdtQtde = true;
                    resp.EdtValor = true;
                    resp.EdtValorIPI = true;
                    resp.EdtNF = true;
                    resp.EdtDtaNotaFiscal = true;
                    resp.EdtNumRemessaAntecipada = true;
                    resp.BtnProcuraItem = true;
                }
                // Splits the description on single spaces and checks the second word, position 1.
                // The layout differs by template, so the positions read below differ: 4, 6 and 7
                // for the devolution form, and 10 and 12 otherwise.
                if (SeparaCampos(descricao, 1, ' ') == "DEVOLUÇÃO")
                {
                    resp.EdtNumRemessaAntecipada = SeparaCampos(descricao, 4, ' ').ToBoolean(false);
                    resp.EdtNF = SeparaCampos(descricao, 6, ' ').ToBoolean(false);
                    resp.EdtDtaNotaFiscal = SeparaCampos(descricao, 7, ' ').ToBoolean(false);
                }
                else
                {
                    resp.EdtNF = SeparaCampos(descricao, 10, ' ').ToBoolean(false);
                    resp.EdtDtaNotaFiscal = SeparaCampos(descricao, 12, ' ').ToBoolean(false);
                    resp.EdtNumRemessaAntecipada = string.Empty.ToBoolean(false);
                }

            }


            return resp;
        }

        /// <summary>
        /// Returns the word at a zero-based position. An index outside the split result returns an
        /// empty string instead of throwing. For example, "A B C" with index 1 gives "B", and with
        /// index 5 gives "".
        /// </summary>
        private static string SeparaCampos(string mensagem, int indice, char delimitador)
        {
            string[] campos = mensagem.Split(delimitador);

            if (indice >= 0 && indice < campos.Length)
                return campos[indice];

            return string.Empty;
        }

        /// <summary>
        /// List counterpart of ObterPecaDefeituosa with the same required OS/SG filter, join and
        /// ordering. It throws instead of returning an empty list.
        /// </summary>
        public List<RennotiaOfiPecaDefeituosaModel> ObterListaFabricaRENNOTIA(int empresa, int revenda, int? nroOs, int? nroSg, IDbTransaction transaction = null)
		{

			string strSql = "";

			if (nroOs != null)
			{
				strSql += " AND OPD.NRO_OS = :nroOs ";
			}
			if (nroSg != null)
			{
				strSql += " AND OPD.NRO_SG = :nroSg ";
			}
			// Both fragments are non-empty literals, so this is true only when both filters are
			// null.
			if (string.IsNullOrEmpty(strSql))
			{
				throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
			}

			
			var sql = $@"Select 
						OPD.EMPRESA Empresa,
						OPD.REVENDA Revenda,
						OPD.CONTATO Contato,
						OPD.NRO_SG NroSg,
						OPD.ITEM_ESTOQUE ItemEstoque,
						OPD.QUANTIDADE Quantidade,
						OPD.PRC_UNITARIO PrcUnitario,
						OPD.VAL_IPI ValIpi,
						OPD.SITUACAO Situacao,
						OPD.DEFEITO Defeito,
						OPD.FORNECEDOR Fornecedor,
						OPD.TIPO_GARANTIA TipoGarantia,
						OPD.CODIGO_TRIBUTACAO CodigoTributacao,
						OPD.DTA_VENDA DtaVenda,
						OPD.DTA_CERTIFICADO_GAR DtaCertificadoGar,
						OPD.NRO_OS NroOs,
						OPD.SITUACAO_ENVIO SituacaoEnvio,
						OPD.CONTATO_NOTA_REC ContatoNotaRec,
						OPD.CONTATO_NOTA_REM ContatoNotaRem,
						OPD.CONJUNTO Conjunto,
						OPD.MENSAGEM_CONJUNTO MensagemConjunto,
						OPD.VAL_BASE_ICMS_RETIDO ValBaseIcmsRetido,
						OPD.VAL_ICMS_RETIDO ValIcmsRetido,
						OPD.SOMA_ICMS_RETIDO SomaIcmsRetido,
						OPD.DESCRICAO Descricao,
						PIE.ITEM_ESTOQUE_PUB ItemEstoquePub
					 FROM OFI_PECA_DEFEITUOSA OPD,
						PEC_ITEM_ESTOQUE PIE
					WHERE OPD.EMPRESA = :empresa 
						AND PIE.EMPRESA = :revenda
						AND PIE.ITEM_ESTOQUE = OPD.ITEM_ESTOQUE
						AND OPD.CONJUNTO = 'S'{strSql}
					ORDER BY OPD.NRO_OS";


			// The list is checked for Count, so a DbContext result of null would not reach the
			// message below.
			var r = DbContext.ObterLista<RennotiaOfiPecaDefeituosaModel>(sql, new { empresa, revenda, nroOs, nroSg }, transaction);

			if (r.Count == 0)
				throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");

			return r;
		}

		/// <summary>
		/// Existence check only: the row is read into the defect model just to test for null, and
		/// nothing from it is kept.
		/// </summary>
		private void BuscaItemEstoque(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
			var sql = @"SELECT 
						ITEM_ESTOQUE_PUB
						FROM PEC_ITEM_ESTOQUE
						WHERE EMPRESA = :empresa
						AND ITEM_ESTOQUE = :itemEstoque";


			var r = DbContext.Obter<RennotiaOfiPecaDefeituosaModel>(sql, new { empresa, itemEstoque }, transaction);

			if (r == null)
				throw new BeltaroException("Item Estoque não encontrado no inventário.");
		}

		/// <summary>
		/// Accepts any code present in GER_CODIGO_TRIBUTACAO; the selected value itself is not
		/// used.
		/// </summary>
		private void VerificaCodigoTributacao(int codigoTributacao, IDbTransaction transaction = null)
		{
			var sql = @"SELECT CODIGO_TRIBUTACAO FROM GER_CODIGO_TRIBUTACAO WHERE CODIGO_TRIBUTACAO = :codigoTributacao";

			var r = DbContext.Obter<object>(sql, new { codigoTributacao},transaction);

			if(r == null)
			{
				throw new BeltaroException("[Erro 2234] Código de tributação inválido.", null, (int)HttpStatusCode.PreconditionFailed);
			}
		}

		/// <summary>
		/// Requires the OS number to exist in OFI_ORDEM_SERVICO.
		/// </summary>
		private void VerificaNroOs(int? nroOs, IDbTransaction transaction = null)
		{
			var sql = @"SELECT NRO_OS FROM OFI_ORDEM_SERVICO WHERE NRO_OS = :nroOs";

			var r = DbContext.Obter<object>(sql, new { nroOs }, transaction);

			if (r == null)
			{
				throw new BeltaroException("[Erro 2234] Código de tributação inválido.", null, (int)HttpStatusCode.PreconditionFailed);
			}
		}

		/// <summary>
		/// Accepts the supplier only if OFI_PECA_DEFEITUOSA already has at least one row with that
		/// FORNECEDOR value.
		/// </summary>
		private void VerificaFornecedor(string fornecedor, IDbTransaction transaction = null)
		{
			var sql = @"SELECT FORNECEDOR FROM OFI_PECA_DEFEITUOSA opd WHERE FORNECEDOR = :fornecedor";

			var r = DbContext.Obter<object>(sql, new { fornecedor }, transaction);

			if (r == null)
			{
				throw new BeltaroException("Inserir um Fornecedor Válido.", null, (int)HttpStatusCode.PreconditionFailed);
			}
		}
		#endregion
	}
}
